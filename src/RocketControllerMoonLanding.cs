/*
 * Sets a rocket up for the moon landing: builds its mesh, adds an active ObjectRotateUp at speed
 * 30, marks it lifted off and forwards each physics step to it.
 */
using UnityEngine;

public class RocketControllerMoonLanding : RocketController {
	private Transform tMainCamera;
	private Transform tRocket;
	private Rocket rocket;
	
	/* Methods */
	
	public override void Setup(Rocket rocket) {
		rocket.CreateMesh();

		tMainCamera = Camera.main.transform;
		tRocket = rocket.transform;
		this.rocket = rocket;

		rocket.gameObject.AddComponent<ObjectRotateUp>().rotateSpeed = 30;

		rocket.liftOff = true;
	}

	private void FixedUpdate() {
		rocket.FixedUpdateRef();
	}
}
