/*
 * Drives the rocket during play from device tilt, an on-screen joystick, touches and the keyboard.
 * Setup must run first: it builds the mesh, caches the Joystick and transforms, and attaches a
 * disabled ObjectRotateUp. Each frame Update does nothing before lift-off and counts down any
 * immobilization, re-igniting when it ends. It then steers, switches boosters and shoots.
 * FixedUpdate forwards every physics step to the rocket.
 */
using UnityEngine;

public class RocketControllerGamePlay : RocketController {
	private Joystick joystick;
	private Transform tMainCamera;
	private Transform tRocket;
	private Rocket rocket;

	/* Methods */
	
	public override void Setup(Rocket rocket) {
		rocket.CreateMesh();

		// Null when the scene has no object named Joystick; Update then falls back to the keyboard
		// axis.
		joystick = GameObject.Find("Joystick") != null ? GameObject.Find("Joystick").GetComponent<Joystick>() : null;

		tMainCamera = Camera.main.transform;
		tRocket = rocket.transform;
		this.rocket = rocket;

		// Mark Rocket for a case of a destruction
		rocket.gameObject.AddComponent<ObjectRotateUp>().rotateSpeed = 30;
		rocket.GetComponent<ObjectRotateUp>().enabled = false;
	}

	private void Update() {
		if (!rocket.liftOff) {
			return;
		}

		// The countdown clamps at zero, so a frame that overshoots (0.01 left, deltaTime 0.02)
		// ends immobilization, re-ignites and steers in that same frame.
		if (rocket.immobilizeTime > 0) {
			rocket.immobilizeTime = Mathf.Max(0, rocket.immobilizeTime - Time.deltaTime);

			// Rocket's still immobilized
			if (rocket.immobilizeTime != 0) {
				return;
			}

			rocket.ReIgnite();
		}

		float accelerometerX = Input.acceleration.x;
		// Tilt is clamped to ±0.5 and doubled into ±1, so 0.3 steers at 0.6 and anything past 0.5
		// at full steer.
		accelerometerX = 2 * (accelerometerX < 0 ? Mathf.Max(-0.5f, accelerometerX) : Mathf.Min(0.5f, accelerometerX));

		tRocket.Rotate(Vector3.forward, -accelerometerX * rocket.GetSteer() * Time.deltaTime);

		// Tilt is always applied; joystick or keyboard steering adds to it, and the joystick wins
		// while a finger is down.
		if (joystick != null && joystick.IsFingerDown()) {
			tRocket.Rotate(Vector3.forward, -joystick.position.x * rocket.GetSteer() * Time.deltaTime);
		} else if (Input.anyKey) {
			tRocket.Rotate(Vector3.forward, -Input.GetAxis("Horizontal") * rocket.GetSteer() * Time.deltaTime);
		}

		if (rocket.areBoostersEnabled()) {
			// Disable the boosters next frame
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				// iOS
				if (Input.touchCount == 0) {
					rocket.turnBoostersOff();
				}
			} else if (!Input.GetKey(KeyCode.UpArrow)) {	
				// Keyboard
				rocket.turnBoostersOff();
			}
		}

		// Left-half touches turn boosters on and right-half touches shoot; an id still at its
		// starting value means no touch landed in that region.
		if (Input.touchCount > 0) {
			int touchShootId = 2989;
			int touchBoostId = 2989;
			
			var screenHalf = new Rect(0, 0, Screen.width / 2f, Screen.height);
			var screenFull = new Rect(Screen.width / 2f, 0, Screen.width, Screen.height);
			
			for (int i = 0; i < Input.touchCount; i++) {
				if (screenHalf.Contains(Input.touches[i].position)) {
					touchBoostId = i;
				}
				if (screenFull.Contains(Input.touches[i].position)) {
					touchShootId = i;
				}
			}

			if (touchShootId != 2989) {
				rocket.Shoot();
			}

			if (touchBoostId != 2989) {
				rocket.turnBoostersOn();
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				// iOS: no touch is left on the boost half
				rocket.turnBoostersOff();
			}
		} else if (Input.anyKey) {
			if (Input.GetKey(KeyCode.Space)) {
				rocket.Shoot();
			}

			if (Input.GetKey(KeyCode.UpArrow)) {
				rocket.turnBoostersOn();
			}
		}
	}

	private void FixedUpdate() {
		rocket.FixedUpdateRef();
	}
}
