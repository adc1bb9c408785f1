/*
 * Prepares a rocket for the main menu: builds its mesh, doubles the start speed of the engine's
 * smoke and fire particles and attaches a ParticleSystemFreeze to each, with the smoke one set to
 * a random value and performed at once; Update and FixedUpdate do nothing.
 */
using UnityEngine;

public class RocketControllerMainMenu : RocketController {
	private Transform tMainCamera;
	private Transform tRocket;
	private Rocket rocket;
	
	/* Methods */
	
	public override void Setup(Rocket rocket) {
		rocket.CreateMesh();

		tMainCamera = Camera.main.transform;
		tRocket = rocket.transform;
		this.rocket = rocket;

		tRocket.FindChild("Meshes/Engine/Fumes/Smoke").GetComponent<ParticleSystem>().startSpeed *= 2;
		var p = tRocket.FindChild("Meshes/Engine/Fumes/Smoke").gameObject.AddComponent<ParticleSystemFreeze>();
		p.RandomValue = true;
		p.Perform(true);

		tRocket.FindChild("Meshes/Engine/Fumes/Fire").GetComponent<ParticleSystem>().startSpeed *= 2;
		tRocket.FindChild("Meshes/Engine/Fumes/Fire").gameObject.AddComponent<ParticleSystemFreeze>();
	}

	private void Update() {
	}

	private void FixedUpdate() {
	}
}
