/*
 * A booster that runs on the rocket's Generator canisters, which Nitro pickups refill. Prepare
 * must be called first to load the flame material and sounds and add an AudioSource. Enable starts
 * it only while some generator holds fuel. While enabled, Update drains the first non-empty
 * generator and disables the booster once all are empty. Disable plays the shutdown sound and
 * fades the flame out over that sound's length.
 */
using UnityEngine;

public class RocketPartBooster : RocketPartBase {
	/* Public Variables */
	
	public float strength = 10;
	public float acceleration = 1;
	public AudioClip engineSound;
	public AudioClip engineShutdownSound;

	/* Private Variables */

	private new AudioSource audio;
	private GameObject flame;
	private Color origColor;
	private Color shutdownColor;
	private bool enabled;
	private float shutdownDelay;

	/* Methods */
	
	public void Prepare(float maxSpeed) {
		strength = maxSpeed;

		// Prepare flame
		flame = transform.FindChild("BoosterFlame").gameObject;
		flame.GetComponent<Renderer>().material = (Material)Resources.Load("Materials/RocketBoosterFlame", typeof(Material));
		flame.layer = LayerMask.NameToLayer("TransparentFX");
		flame.SetActive(false);
		origColor = flame.GetComponent<Renderer>().material.color;
		// Same color with zero alpha, the end point of the fade-out.
		shutdownColor = new Color(origColor.r, origColor.g, origColor.b, 0);

		// Prepare sound
		engineSound = (AudioClip)Resources.Load("Audio/Sounds/Booster007", typeof(AudioClip));
		engineShutdownSound = (AudioClip)Resources.Load("Audio/Sounds/Booster007Shutdown", typeof(AudioClip));
		audio = gameObject.AddComponent<AudioSource>();
		audio.volume = 0.2f;
		audio.loop = true;
	}

	private void Update() {
		if (shutdownDelay > 0) {
			shutdownDelay = Mathf.Max(0, shutdownDelay - Time.deltaTime);
			// shutdownDelay runs from the clip length down to 0, so the flame goes from full color
			// to transparent and is hidden at 0.
			flame.GetComponent<Renderer>().material.color = Color.Lerp(shutdownColor, origColor, shutdownDelay / engineShutdownSound.length);

			if (shutdownDelay == 0) {
				flame.SetActive(false);
			}
		}

		if (isEnabled()) {
			Transform meshTransform = gRocket.transform.Find("Meshes");
			for (int i = 0; i < meshTransform.childCount; i++) {
				var child = meshTransform.GetChild(i).gameObject;
				if (child.name == "Generator") {
					var partCanister = child.transform.GetComponent<RocketPartCanister>();
					if (partCanister.IsEmpty()) {
						continue;
					}

					// Burns 2 units per second from one generator only, then stops searching.
					partCanister.Burn(Time.deltaTime * 2);
					rocket.UpgradeNitroUi();
					break;
				}
			}

			// No more fuel
			if (!HasGeneratorTanksGotFuel()) {
				Disable();
			}
		}
	}

	public bool isEnabled() {
		return enabled;
	}

	public bool HasGeneratorTanksGotFuel() {
		Transform meshTransform = gRocket.transform.Find("Meshes");
		for (int i = 0; i < meshTransform.childCount; i++) {
			var child = meshTransform.GetChild(i).gameObject;
			if (child.name == "Generator") {
				var partCanister = child.transform.GetComponent<RocketPartCanister>();
				if (!partCanister.IsEmpty()) {
					return true;
				}
			}
		}

		return false;
	}

	public void Enable() {
		// No Fuel...
		if (!HasGeneratorTanksGotFuel()) {
			return;
		}

		enabled = true;
		// Cancels any fade-out still running from an earlier Disable.
		shutdownDelay = 0;
		flame.SetActive(true);
		flame.GetComponent<Renderer>().material.color = origColor;
		
		audio.clip = engineSound;
		audio.loop = true;
		audio.Play();
	}

	public void Disable() {
		enabled = false;
		shutdownDelay = engineShutdownSound.length;

		audio.clip = engineShutdownSound;
		audio.loop = false;
		audio.Play();
	}

	public override void Damage(float damage) {
		base.Damage(damage);

		// Only shuts down a running booster, so a destroyed part that was already off stays
		// silent.
		if (health == 0 && enabled) {
			Disable();
		}
	}
}
