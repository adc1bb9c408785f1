/*
 * Runs the moon-landing ending. The camera starts 500 units above its placed position, with the UI
 * camera hidden, and eases down until the rocket passes its z. It then queues a "Mission Success"
 * popup, waits 1.3 seconds, and shows the UI camera with the launch count in its text before going
 * idle.
 */
using UnityEngine;

public class CameraMoonLanding : MonoBehaviour {
	Global global;
	Transform rocket;
	/// <summary>
	/// Starts as Flying, the enum's first value.
	/// </summary>
	State state;
	Vector3 to;
	float animTime;
	GameObject uiCamera;
	
	void Start() {
		global = GameObject.Find("Global").GetComponent<Global>();
		rocket = GameObject.Find("Rocket").transform;
		uiCamera = GameObject.Find("Ui Camera");
		uiCamera.SetActive(false);

		to = transform.position;
		transform.position += Vector3.up * 500;
	}

	void Update() {
		switch(state) {
		case State.Flying:
			if(rocket.position.z > transform.position.z) {
				// The blend factor grows only 0.002 per second, but it is applied from the current
				// position every frame, so the descent starts slowly and speeds up.
				animTime += Time.deltaTime * 0.002f;
				transform.position = Vector3.Lerp(transform.position, to, animTime);
			} else {
				state = State.MissionSuccess;
				animTime = 0;
			}
			break;
		case State.MissionSuccess:
			// animTime was zeroed on entering this state, so the popup is queued only on the
			// state's first frame.
			if(animTime == 0) {
				var popup = Camera.main.transform.FindChild("InfoPopUp").GetComponent<ComboHit>();
				popup.QueuedPopUp("Mission\nSuccess!");
			}
			animTime += Time.deltaTime;
			if(animTime >= 1.3f) {
				state = State.ShowUi;
			}
			break;
		case State.ShowUi:
			uiCamera.SetActive(true);
			var text = uiCamera.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
			text.text = string.Format("It took you {0} launches\nto get to the moon.\nNot many people\nhas reached that far!\n\nLike us on social media\nand get the latest news\nabout our upcoming titles\n\nThanks for playing!", global.UserData.LaunchNumber);
			state = State.Idle;
			break;
		}
	}

	enum State { Flying, MissionSuccess, ShowUi, Idle }
}
