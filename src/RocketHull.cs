/*
 * Handles pickups touching the rocket hull, telling them apart by the collider's name. Awake finds
 * the Player-tagged rocket; Start finds Global and, if present, the results screen. Each pickup
 * plays a sound, removes itself from the scene and updates the matching rocket value and UI. Ammo,
 * nitro and fuel are taken only when the rocket reports them available; otherwise the pickup stays
 * in place.
 */
using UnityEngine;

public class RocketHull : MonoBehaviour {
	private Global global;
	private GameObject gRocket;
	private Rocket rocket;
	private FlightResults flightResults;

	private void Awake() {
		gRocket = GameObject.FindGameObjectWithTag("Player");
		rocket = gRocket.GetComponent<Rocket>();
	}

	private void Start() {
		global = GameObject.Find("Global").GetComponent<Global>();
		
		if (GameObject.Find("Ui/Results") != null) {
			flightResults = GameObject.Find("Ui/Results").GetComponent<FlightResults>();
		}
	}

	private void OnTriggerEnter(Collider other) {
		// Repair kit
		if (other.name == "RepairKey") {
			global.AudioMgr.PlaySound("Repair");
			// Adds 10 health capped at 100, so 95 becomes 100.
			rocket.health = Mathf.Min(rocket.health + 10, 100);
			other.BroadcastMessage("RemoveFromScene", gRocket, SendMessageOptions.DontRequireReceiver);

			rocket.UpgradeHealthUi();
		}

		// Coin
		else if (other.name == "Coin") {
			global.AudioMgr.PlaySound("Coin");
			// flightResults is set only when "Ui/Results" exists; without it the coin isn't counted.
			if (flightResults != null) {
				flightResults.AddCoin();
			}

			// Pooled coins go back to their pool; others are told to remove themselves.
			var poolItem = other.GetComponent<PoolItem>();
			if (poolItem != null) {
				poolItem.ReturnToPool();
			} else {
				other.BroadcastMessage("RemoveFromScene", gRocket, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Ammo
		else if (other.name == "AmmoBox" && rocket.IsAmmoAvailable()) {
			global.AudioMgr.PlaySound("Repair");
			other.BroadcastMessage("RemoveFromScene", gRocket, SendMessageOptions.DontRequireReceiver);
			float remaining = 10;
			// The 10 units go into the ammo canisters in list order, each passing its overflow to
			// the next; the loop stops once nothing is left, and any rest after the last canister
			// is dropped.
			for (int i = 0; i < rocket.ammo.Count && remaining != 0; i++) {
				remaining = rocket.ammo[i].GetComponent<RocketPartCanister>().Fill(remaining);
			}
			rocket.UpgradeAmmoUi();
		}
		

		// Nitro
		else if (other.name == "Nitro" && rocket.IsNitroAvailable()) {
			global.AudioMgr.PlaySound("Ufo000Shield004");
			other.BroadcastMessage("RemoveFromScene", gRocket, SendMessageOptions.DontRequireReceiver);
			float remaining = 10;
			for (int i = 0; i < rocket.generator.Count && remaining != 0; i++) {
				remaining = rocket.generator[i].GetComponent<RocketPartCanister>().Fill(remaining);
			}
			rocket.UpgradeNitroUi();
		}

		// Fuel
		else if (other.name == "Fuel" && rocket.IsFuelAvailable()) {
			global.AudioMgr.PlaySound("FuelFillUp");
			other.BroadcastMessage("RemoveFromScene", gRocket, SendMessageOptions.DontRequireReceiver);
			// Fuel pickups carry 1 unit, spread over the fuel tanks the same way.
			float remaining = 1;
			for (int i = 0; i < rocket.fuelTank.Count && remaining != 0; i++) {
				remaining = rocket.fuelTank[i].GetComponent<RocketPartCanister>().Fill(remaining);
			}
			rocket.UpgradeFuelUi();
		}
	}
}
