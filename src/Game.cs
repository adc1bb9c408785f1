/*
 * Drives the scene's look and launch sequence. Awake picks a random time of day and sets the
 * ambient, background and fog base values from it. Start tints the shared cloud and smoke
 * materials and queues the intro and countdown pop-ups. Update then scales fog and ambient light
 * by camera height and plays a fading lightning flash after ThunderStruck. The nested
 * PopUpListener turns countdown texts into sounds and the rocket's lift-off.
 */
using UnityEngine;

public class Game : MonoBehaviour {

	public AnimationCurve ambientLightCurve;
	[Range(6f, 19f)]
	public float time;
	public Gradient dayTimeColor;

	// Local Variables
	private Camera mainCamera;
	private CameraController mainCameraController;
	private Light directionalLight;
	private GameObject background;
	private Color origAmbientColor;
	private float origFogDensity;
	private float origIntensity;
	private Global global;
	private float boltTime;
	private Rocket rocket;

	private void Awake()
	{
		this.mainCamera = Camera.main;
		this.mainCameraController = mainCamera.GetComponent<CameraController>();
		// These lookups need objects tagged MainLight and Background in the scene, and Camera.main
		// needs a camera tagged MainCamera.
		this.directionalLight = GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>();
		this.background = GameObject.FindGameObjectWithTag("Background");

		// This replaces any inspector value with a random hour in the slider's 6 to 19 range.
		// (time - 6) / 13 maps it to 0..1 on the gradient, so 12.5 samples the middle.
		this.time = Random.Range(6f, 19f);
		origAmbientColor = dayTimeColor.Evaluate((time - 6f) / 13f);
		// sharedMaterial is the material asset itself, so every renderer using it takes this
		// colour.
		this.background.GetComponent<Renderer>().sharedMaterial.color = origAmbientColor;

		// This is the fog density at ground level; Update scales it down with height.
		this.origFogDensity = Random.Range(0.0001f, 0.001f);
		RenderSettings.ambientLight = origAmbientColor;

		this.origIntensity = directionalLight.intensity;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private void Start()
	{
		this.global = GameObject.Find("Global").GetComponent<Global>();
		this.rocket = GameObject.FindGameObjectWithTag("Player").GetComponent<Rocket>();

		// Scaling by 1.3 lightens the colour; Color multiplication scales alpha too.
		Color desaturatedAmbientLight = RenderSettings.ambientLight * 1.3f;
		// Resources.Load returns the shared material assets, so this recolours every cloud and
		// smoke object that uses them.
		Resources.Load<Material>("Materials/Cloud001").color = desaturatedAmbientLight;
		Resources.Load<Material>("Materials/Cloud002").color = desaturatedAmbientLight;
		Resources.Load<Material>("Materials/Cloud003").color = desaturatedAmbientLight;
		Resources.Load<Material>("Materials/Smoke000").color = desaturatedAmbientLight;
		Resources.Load<Material>("Materials/Smoke001").color = desaturatedAmbientLight;
		Resources.Load<Material>("Materials/Smoke002").color = desaturatedAmbientLight;
		Resources.Load<Material>("Materials/EngineSmoke000").color = desaturatedAmbientLight;

		ComboHit popUp = GameObject.Find("Ui/InfoPopUp").GetComponent<ComboHit>();

		if (global.UserData.LaunchNumber == 1)
		{
			// Duration is raised to 3 while this group is queued and set back to 1.2 afterwards.
			// The same pattern repeats for each hint group.
			popUp.Duration = 3;
			popUp.QueuedPopUp("Your Mission", 1);
			popUp.QueuedPopUp("Reach\nthe Moon", 0.25f);
			popUp.QueuedPopUp("To steer\nthe rocket", 0.25f);
			popUp.QueuedPopUp("Tilt\nyour device", 0.25f);
			popUp.QueuedPopUp("Are you\nReady?", 1);
			popUp.Duration = 1.2f;
		}

		if (global.UserData.ShowHintBoosters())
		{
			popUp.Duration = 3;
			popUp.QueuedPopUp("Booster\nAdded", 0.1f);
			popUp.QueuedPopUp("Left side\nof the screen", 0.1f);
			popUp.QueuedPopUp("Activates it", 0.1f);
			popUp.Duration = 1.2f;
		}

		if (global.UserData.ShowHintGuns())
		{
			popUp.Duration = 3;
			popUp.QueuedPopUp("Gun\nAdded", 0.1f);
			popUp.QueuedPopUp("Right side\nof the screen", 0.1f);
			popUp.QueuedPopUp("Activates it", 0.1f);
			popUp.Duration = 1.2f;
		}

		// These strings must match the cases in PopUpListener.OnPop, which beeps on the numbers
		// and launches the rocket on "Lift off!".
		popUp.QueuedPopUp(string.Format("Launch {0}", global.UserData.LaunchNumber), 0.4f);
		popUp.QueuedPopUp("3", 0);
		popUp.QueuedPopUp("2", 0);
		popUp.QueuedPopUp("1", 0);
		popUp.QueuedPopUp("Lift off!", 0);

		popUp.SetListener(new PopUpListener(global, rocket));
	}

	void Update()
	{
		var ambientFactor = GetAmbientLightFactor();

		// Fog colour and ambient light follow the height curve. Fog density falls linearly
		// instead.
		RenderSettings.fogColor = origAmbientColor * ambientFactor;
		RenderSettings.fogDensity = origFogDensity * GetLinearAmbientLightFactor();
		RenderSettings.ambientLight = origAmbientColor * GetAmbientLightFactor();

		// boltTime is zero except after ThunderStruck. Mathf.Max stops it exactly at zero, which
		// ends this branch.
		if (boltTime != 0)
		{
			boltTime = Mathf.Max(0, boltTime - Time.deltaTime);
			// factor runs from 1 down to 0, so light intensity starts at double and background
			// brightness at 1.5 times, then both fade back.
			float factor = boltTime / EntityThunderCloud.BoltTime;

			directionalLight.intensity = Mathf.Lerp(origIntensity, origIntensity * 2, factor);
			Color c = origAmbientColor;
			background.GetComponent<Renderer>().sharedMaterial.color = Color.Lerp(c, c * 1.5f, factor);
		}
		else
		{
			// This restores the background every frame once no flash is running.
			background.GetComponent<Renderer>().sharedMaterial.color = origAmbientColor;
		}
	}

	public float GetAmbientLightFactor()
	{
		// Height is taken as a fraction of 85% of the world height. With worldHeight 1000 and
		// camera y 425, that gives 0.5, and the curve is sampled at 0.5. The 0.01 floor keeps the
		// sample above zero at the top.
		var currentFactor = Mathf.Clamp01(mainCamera.transform.position.y / (BuildScene.worldHeight * 0.85f));

		return ambientLightCurve.Evaluate(Mathf.Max(0.01f, 1 - currentFactor));
	}

	public float GetLinearAmbientLightFactor()
	{
		var currentFactor = Mathf.Clamp01(mainCamera.transform.position.y / (BuildScene.worldHeight / 2f));
		// Density goes from full at the ground to a tenth at half the world height and stays there
		// above that.
		return Mathf.Lerp(1f, 0.1f, currentFactor);
	}

	public void ThunderStruck()
	{
		// This restarts the flash at full strength, even if one is already fading.
		boltTime = EntityThunderCloud.BoltTime;
	}

	private class PopUpListener : ComboHit.Listener
	{
		private Global global;
		private Rocket rocket;

		public PopUpListener(Global global, Rocket rocket)
		{
			this.global = global;
			this.rocket = rocket;
		}

		/// <summary>
		/// The texts are matched by string. "1" plays both the beep and the engine start.
		/// </summary>
		public void OnPop(string text)
		{
			switch (text)
			{
				case "3":
				case "2":
				case "1":
					global.AudioMgr.PlaySound("Beep");
					if (string.Equals("1", text))
						global.AudioMgr.PlaySound("EngineStart");
					break;
				case "Lift off!":
					rocket.LiftOff();
					break;
			}
		}

		public void OnOut(string text)
		{
		}

		public void OnQueuedPopUpFinished()
		{
		}
	}
}
