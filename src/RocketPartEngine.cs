/*
 * Engine part that burns fuel from the rocket's FuelTank canisters and drives engine sound, light
 * and exhaust particles from a 0–100 throttle. Prepare must run before Update: it sets the burn
 * rate and full throttle, scales fumes and light by engine upgrade level, and finds the
 * Game/Audio/Engine source when present. Start sums tank capacities for the fuel gauge. Burn
 * drains the first non-empty tank, restarting stopped effects; with all tanks empty it stops them
 * and queues an out-of-fuel popup.
 */
using UnityEngine;

public class RocketPartEngine : RocketPartBase {
	/* Private Variables */
	
	private float burnValue;
	private ParticleSystem[] fumes;
	private Light light;
	private float origIntensity;
	private float[] origEmmisionRate;
	private AudioSource engineSound;
	private float maxUiValue;

	[Range(0, 100)]
	private int throttle = 0;

	/* Methods */
	
	public void Prepare(float amount) {
		burnValue = amount;
		throttle = 100;
		fumes = transform.FindChild("Fumes").GetComponentsInChildren<ParticleSystem>();
		origEmmisionRate = new float[fumes.Length];

		// Upgrade fraction from 0 to 1; at 0 the fumes start at 40% speed and size and the light
		// at 20% intensity.
		float controlUpgrade = rocket.controller.upgradeEngine / (float)Rocket.MaxLevel;

		for (int i = 0; i < fumes.Length; i++) {
			float origSpeed = fumes[i].startSpeed;
			float origSize = fumes[i].startSize;

			fumes[i].startSpeed = Mathf.Lerp(origSpeed * 0.4f, origSpeed, controlUpgrade);
			fumes[i].startSize = Mathf.Lerp(origSize * 0.4f, origSize, controlUpgrade);

			origEmmisionRate[i] = fumes[i].emissionRate;
		}

		light = GetComponentInChildren<Light>();
		origIntensity = Mathf.Lerp(light.intensity * 0.2f, light.intensity, controlUpgrade);

		if (GameObject.Find("Game/Audio/Engine") != null) {
			engineSound = GameObject.Find("Game/Audio/Engine").GetComponent<AudioSource>();
			engineSound.volume = 0.5f;
		}
	}

	private void Start() {
		Transform meshTransform = gRocket.transform.Find("Meshes");
		for (int i = 0; i < meshTransform.childCount; i++) {
			var child = meshTransform.GetChild(i).gameObject;
			if (child.name == "FuelTank") {
				var partCanister = child.transform.GetComponent<RocketPartCanister>();
				maxUiValue += partCanister.canister.second;
			}
		}
	}

	private void Update() {
		// Emission and light never drop below half, even at low throttle: a throttle of 30 still
		// gives 0.5.
		float throttleMin = Mathf.Max(0.5f ,GetThrottle() / 100f);

		// Reduce fumes emmision
		for (int i = 0; i < fumes.Length; i++) {
			fumes[i].emissionRate = origEmmisionRate[i] * throttleMin;
		}

		light.intensity = origIntensity * throttleMin * Random.Range(1, 0.75f);
	}

	public int GetThrottle() {
		return throttle;
	}

	public void AdjustThrottle(int t) {
		if (transform.parent == null) {
			// Engine got detached
			return;
		}

		// Throttle is clamped to 0–100, so 90 plus 20 gives 100; reaching 0 stops the effects.
		throttle = Mathf.Min(Mathf.Max(0, throttle + t), 100);

		if (throttle == 0) {
			Stop();
		} else {
			// Start
			Transform meshTransform = gRocket.transform.Find("Meshes");
			for (int i = 0; i < meshTransform.childCount; i++) {
				var child = meshTransform.GetChild(i).gameObject;
				if (child.name == "FuelTank") {
					var partCanister = child.transform.GetComponent<RocketPartCanister>();
					// Effects restart only if some tank has fuel; the volume follows throttle up
					// to 0.5.
					if (!partCanister.IsEmpty()) {
						engineSound.volume = GetThrottle() / 100f * 0.5f;
					
						for (int j = 0; j < fumes.Length; j++) {
							if (!fumes[j].isPlaying) {
								fumes[j].Play();
							}
						}

						break;
					}
				}
			}
		}
	}

	public bool Burn(float dt) {
		if (throttle == 0) {
			return false;
		}

		Transform meshTransform = gRocket.transform.Find("Meshes");
		
		for (int i = 0; i < meshTransform.childCount; i++) {
			var child = meshTransform.GetChild(i).gameObject;
			if (child.name == "FuelTank") {
				var partCanister = child.transform.GetComponent<RocketPartCanister>();
				
				if (partCanister.IsEmpty()) {
					continue;
				}
				
				// Drains burnValue per second scaled by throttle from one tank: burnValue 2, dt
				// 0.02 and throttle 50 burn 0.02.
				partCanister.Burn(burnValue * dt * (throttle / 100f));

				if (!engineSound.isPlaying) {
					engineSound.Play();
					light.enabled = true;
					Resume();
				}

				UpgradeUi();

				return true;
			}
		}

		// The light acts as the running flag, so the popup is queued once until the engine starts
		// again.
		if (light.enabled) {
			Stop();
			var infoPopUp = GameObject.Find("Ui/InfoPopUp").GetComponent<ComboHit>();
			infoPopUp.QueuedPopUp("Out of fuel!");
		}

		return false;
	}

	public void UpgradeUi() {
		var tileUi = GameObject.Find("Ui/Info");

		if (tileUi == null) {
			return;
		}

		float fuelRemaining = 0;
		Transform meshTransform = gRocket.transform.Find("Meshes");
		
		for (int i = 0; i < meshTransform.childCount; i++) {
			var child = meshTransform.GetChild(i).gameObject;

			if (child.name == "FuelTank") {
				var partCanister = child.transform.GetComponent<RocketPartCanister>();
				fuelRemaining += partCanister.canister.first;
			}
		}

		// Percentage of the total capacity summed in Start.
		tileUi.GetComponent<RocketUiInfo>().SetFuel(fuelRemaining / maxUiValue * 100);
	}

	public override void Damage(float damage) {
		base.Damage(damage);

		if (health == 0) {
			Stop();
		}
	}

	public void Stop() {
		engineSound.Stop();
		light.enabled = false;

		for (int i = 0; i < fumes.Length; i++) {
			fumes[i].Stop();
		}
	}

	public void Resume() {
		// Keeps the chosen throttle and restarts the fumes when fuel is present.
		AdjustThrottle(0);
	}
}
