/*
 * Shows a rocket on the upgrade screen and prices its parts. Setup refreshes the mesh, seats it on
 * the platform and removes the gameplay-only children and the root Rigidbody. GetPrice maps a part
 * name and upgrade level onto that part's price curve.
 */
using UnityEngine;

public class RocketControllerUpgrade : RocketController {
	private Transform tMainCamera;
	private Transform tRocket;
	private Rocket rocket;

	/* Public Variables */

	public TwoValuesCurved priceHull;
	public TwoValuesCurved priceWindow;
	public TwoValuesCurved priceEngine;
	public TwoValuesCurved priceFuelTank;
	public TwoValuesCurved priceGenerator;
	public TwoValuesCurved priceWing;
	public TwoValuesCurved priceBooster;
	public TwoValuesCurved priceAmmo;
	public TwoValuesCurved priceGun;

	/* Methods */
	
	public override void Setup(Rocket rocket) {
		tMainCamera = Camera.main.transform;
		tRocket = rocket.transform;
		this.rocket = rocket;

		rocket.RefreshMesh();
		PositionMesh();

		Destroy(transform.parent.FindChild("AiTarget").gameObject);
		Destroy(transform.parent.FindChild("ItemCollider").gameObject);
		Destroy(transform.parent.FindChild("Fumes").gameObject);
		DestroyObject(transform.root.GetComponent<Rigidbody>());
	}

	public float GetPrice(string part, int upgrade) {
		// Levels map linearly onto the curve: level 1 gives 0, level 3 gives 0.4 and level 6 gives
		// 1.
		var value = (upgrade - 1) / 5f;

		// Base on the Part it's different price curve for each upgrade level
		switch(part) {
		case "Hull":
			return priceHull.GetValueAt(value);
		case "Window":
			return priceWindow.GetValueAt(value);
		case "Engine":
			return priceEngine.GetValueAt(value);
		case "FuelTank":
			return priceFuelTank.GetValueAt(value);
		case "Generator":
			return priceGenerator.GetValueAt(value);
		case "Wing":
			return priceWing.GetValueAt(value);
		case "Booster":
			return priceBooster.GetValueAt(value);
		case "Ammo":
			return priceAmmo.GetValueAt(value);
		case "Gun":
			return priceGun.GetValueAt(value);
		default:
			// Part names not listed above cost nothing.
			return 0;
		}
	}

	public void PositionMesh() {
		// Lifts the meshes above PlatformBase by half the hull height plus the engine height, so
		// call it again after those heights change.
		rocket.tMeshes.transform.localPosition = rocket.transform.FindChild("PlatformBase").localPosition + Vector3.up * (rocket.GetHullHeight() / 2 + rocket.GetEngineHeight());
	}

	private void Update() {
	}

	private void FixedUpdate() {
	}
}
