/*
 * Follows the player rocket with the main camera, pulling back along z as speed rises. It leads
 * vertically by a clamped share of velocity and shakes while boosters are on or the rocket is
 * shooting. Passing half the world height starts music, and passing 99% of it loads the moon
 * landing scene. After RocketExploded sets its flag, LateUpdate slows game time over one second
 * and then eases it back, while the zoom pulls out to the maximum view distance. Other objects
 * read the camera's height through GetFadeFactor and GetDistanceInRelationToWorld.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    GameObject player;
    GameObject fade;
    GameObject worldCam;
    GameObject lightCam;

    Color fadeColor;
    Color backgroundColor;
    float posOffsetY;

    /// <summary>
    /// Camera z coordinate, written directly in LateUpdate. Its targets are negative, so a larger
    /// magnitude puts the camera farther along -z.
    /// </summary>
    float zoom = -100;

    bool rocketExploded;
    Vector3 explosionPoint;

	void Awake() {
        player = GameObject.FindWithTag("Player");
		fade = GameObject.Find("Fade");
		worldCam = transform.FindChild("CameraWorld").gameObject;
		lightCam = transform.FindChild("CameraLight").gameObject;
        backgroundColor = GetComponent<Camera>().backgroundColor;
	}

    void Start() {
        global = GameObject.Find("Global").GetComponent<Global>();
    	rocketExploded = false;

		// Slow motion moves between the normal value and a quarter of it, shaped by
		// afterExplosionCurve. Time scale and physics step shrink together, so the number of
		// physics steps per real second stays the same.
		timeScale = new TwoValuesCurved(Time.timeScale, Time.timeScale * 0.25f, afterExplosionCurve);
        fixedDt = new TwoValuesCurved(Time.fixedDeltaTime, Time.fixedDeltaTime * 0.25f, afterExplosionCurve);
    }

	public AnimationCurve afterExplosionCurve;
	TwoValuesCurved fixedDt;
	TwoValuesCurved timeScale;

	float timePassed;
	AfterExplosionState afterExplosionState;
	enum AfterExplosionState { SlowingDown, SpeedingUp, SlowMotionFinished }

	bool shake;

    Global global;

    void LateUpdate() {
		if(transform.position.y > BuildScene.worldHeight * 0.99f)
			global.LoadLevel("MoonLanding");

		shake = player.GetComponent<Rocket>().areBoostersEnabled() || player.GetComponent<Rocket>().IsShooting();

		if(transform.position.y > BuildScene.worldHeight * 0.5f) {
			global.AudioMgr.PlayMusic("Music001");
		}

		if(rocketExploded) {
			zoom = Mathf.Lerp(zoom, -110, Time.deltaTime * 0.5f);

			switch(afterExplosionState) {
			case AfterExplosionState.SlowingDown:
				// timePassed climbs from 0 to 1 over one second of deltaTime, which is itself
				// shrunk by the falling timeScale; then the state flips to SpeedingUp.
				timePassed = Mathf.Min(timePassed + Time.deltaTime, 1);
				Time.fixedDeltaTime = fixedDt.GetValueAt(timePassed);
				Time.timeScale = timeScale.GetValueAt(timePassed);
				
				if(timePassed == 1) {
					afterExplosionState = AfterExplosionState.SpeedingUp;
				}
				break;
			case AfterExplosionState.SpeedingUp:
				// Getting back to 0 takes 1/0.15, about 6.7 seconds of scaled time. After that,
				// time settings are no longer touched.
				timePassed = Mathf.Max(0, timePassed - Time.deltaTime * 0.15f);
				Time.fixedDeltaTime = fixedDt.GetValueAt(timePassed);
				Time.timeScale = timeScale.GetValueAt(timePassed);

				if(timePassed == 0) {
					afterExplosionState = AfterExplosionState.SlowMotionFinished;
				}
				break;
			}
		}

		float minView = player.GetComponent<Rocket>().viewScope.min;
		float maxView = player.GetComponent<Rocket>().GetMaxViewDistance();
		if(!rocketExploded) {
			// The target is -1.8 × speed, kept between -maxView and -minView. For example, minView
			// 20, maxView 50 and speed 30 give -54, which is clamped to -50.
			zoom = Mathf.Lerp(zoom, Mathf.Min(-minView, Mathf.Max(-maxView, -1.8f * player.GetComponent<Rigidbody>().velocity.magnitude)), 0.02f);
		} else {
			zoom = Mathf.Lerp(zoom, -maxView, 0.02f);
		}

		float yVelocity = player.GetComponent<Rigidbody>().velocity.y;
		// The lead cap grows with the controller's upgradeWindow, from 5 at 0 to 40 at
		// Rocket.MaxLevel. The clamped vertical velocity then becomes the smoothed y offset.
		float maxYOffsetVelocity = Mathf.Lerp(5,40,player.GetComponent<Rocket>().controller.upgradeWindow / (float)Rocket.MaxLevel);
		yVelocity = Mathf.Max(-maxYOffsetVelocity, Mathf.Min(yVelocity, maxYOffsetVelocity));

		posOffsetY = Mathf.Lerp(posOffsetY, yVelocity,0.02f);

		transform.position = new Vector3(player.transform.position.x, player.transform.position.y + posOffsetY, zoom);
		if(shake) {
			transform.position += Random.onUnitSphere * 0.15f;
			transform.rotation = Quaternion.AngleAxis(Random.Range(-0.3f,0.3f), Vector3.back);
		}

		// This clamp runs after the shake, so the camera never sits below y 25, even while
		// jittering.
		if(transform.position.y <= 25)
			transform.position = new Vector3(transform.position.x, 25, transform.position.z);
	}
	
    /// <summary>
    /// Returns 1 at the ground and falls linearly to a floor of 0.05 from 85% of world height
    /// upward; at 42.5% it returns 0.5.
    /// </summary>
    public float GetFadeFactor() {
    	float t = Mathf.Min(transform.position.y / (BuildScene.worldHeight * 0.85f), 1);
    	return Mathf.Max(0.05f, 1 - t);
    }

    void RocketExploded() {
    	rocketExploded = true;

    	explosionPoint = player.transform.position;
    }

    public float GetDistanceInRelationToWorld() {
        return transform.position.y / BuildScene.worldHeight;
    }
}
