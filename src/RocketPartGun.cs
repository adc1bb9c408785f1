/*
 * Gun part that fires pooled bullets and shell casings and animates barrel recoil. Start caches
 * the barrel, spawn point, blast, aim cross and light, and records the ready and backed barrel
 * positions. It also links the Ammo canister if present and builds a Pool of gun shells and of the
 * bullet prefab for the current gun upgrade. Shoot acts only when the barrel is Ready; Update then
 * moves it back and forward again, and raises the aim cross when the barrel points at a Targetable
 * object.
 */
using UnityEngine;

public class RocketPartGun : RocketPartBase {
	/* Private Variables */

	private enum State : int {
		Ready,
		Backward,
		Forward
	}

	/* Public Variables */

	public Pool pool;
	public int backwardSpeed = 20;
	public int forwardSpeed = 15;
	private State state = State.Ready;
	private Vector3 vBarrelReady;
	private Vector3 vBarrelBacked;
	private float barrelMove;
	private Transform tBarrel;
	private Transform tBarrelBacked;
	private Transform tSpawnPoint;
	private Transform tBlast;
	private Transform tAimCross;
	private Transform tLight;
	private RocketPartCanister ammo;
	private Rocket rocket;
	private float bulletMass;
	private static int BulletsCount = 20;
	private Global global;

	/* Methods */

	private void Start() {
		global = GameObject.Find("Global").GetComponent<Global>();
		tBarrel = transform.Find("Barrel");
		tBarrelBacked = transform.Find("BarrelBacked");
		tSpawnPoint = transform.FindChild("Barrel/SpawnPoint");
		tBlast = transform.FindChild("Barrel/Blast");
		tAimCross = gRocket.transform.Find("AimCross");
		tLight = gRocket.transform.FindChild("Lights/Gun");

		vBarrelReady = tBarrel.localPosition;
		vBarrelBacked = tBarrelBacked.localPosition;

		// Only its position is needed, so the marker object is removed after being read.
		Destroy(transform.FindChild("BarrelBacked").gameObject);

		if (gRocket.transform.Find("Meshes/Ammo") != null) {
			ammo = gRocket.transform.Find("Meshes/Ammo").GetComponent<RocketPartCanister>();
		}
		
		rocket = gRocket.transform.GetComponent<Rocket>();

		// The gun upgrade level is padded to three digits, so level 2 loads Prefabs/002/Bullet.
		GameObject prefab = gRocket.transform.Find(string.Format("Prefabs/{0:000}/Bullet", rocket.GetComponentInChildren<RocketController>().upgradeGun)).gameObject;
		prefab.layer = LayerMask.NameToLayer("Bullets");
		bulletMass = prefab.GetComponent<Rigidbody>().mass;
		if (prefab.GetComponent<GunBullet> () == null) {
			prefab.AddComponent<GunBullet> ();
		}

		GameObject shell = (GameObject)Resources.Load("Prefabs/GunShell");
		pool = gameObject.AddComponent<Pool>();

		// Room for 20 bullets and 40 shells, since each shot uses one of each and shells live
		// twice as long.
		pool.entries = new Pool.Entry[] {
			new Pool.Entry(prefab, BulletsCount),
			new Pool.Entry(shell, BulletsCount * 2)
		};

		tBlast.gameObject.SetActive(false);
		tBlast.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
		tBarrel.gameObject.layer = LayerMask.NameToLayer("Rocket");
	}

	public bool Shoot() {
		// Returns false while the barrel is still recoiling, so the fire rate is set by the recoil
		// speeds.
		if (state != State.Ready) {
			return false;
		}
		
		state = State.Backward;

		// Without ammo, or with the canister detached or empty, the recoil still runs but only a
		// click plays.
		if (ammo != null && ammo.transform.parent != null && !ammo.IsEmpty()) {
			tBlast.gameObject.SetActive(true);
			
			float bulletLifeTime  = 0.75f;

			GameObject gBullet = pool.Fetch("Bullet", bulletLifeTime);
			gBullet.SetActive(true);
			gBullet.transform.parent = null;
			gBullet.transform.position = tSpawnPoint.position;
			gBullet.transform.rotation = tSpawnPoint.rotation;
			// Bullet speed is the rocket's current speed along its up axis plus bulletMass × 1000
			// along the barrel.
			gBullet.GetComponent<Rigidbody>().velocity = gRocket.transform.up * gRocket.GetComponent<Rigidbody>().velocity.magnitude + gBullet.transform.up * bulletMass * 1000;

			tLight.gameObject.SetActive(true);

			GameObject gShell = pool.Fetch("GunShell", bulletLifeTime * 2);
			gShell.transform.parent = null;
			gShell.transform.position = transform.position;
			float randomise = Random.Range(0f, 1f);
			gShell.GetComponent<Rigidbody>().velocity = (-transform.right + new Vector3(randomise, randomise, randomise)) * 20;

			ammo.Burn(1);
			global.AudioMgr.PlaySound("Laser001");
		} else {
			global.AudioMgr.PlaySound("Click");
		}

		return true;
	}

	private void Update() {
		RaycastHit hit;

		// Runs only while targetAimed is false; once set here, this method no longer moves the aim
		// cross.
		if (!rocket.isDead && !rocket.targetAimed && Physics.Raycast(tSpawnPoint.position, tSpawnPoint.up, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Targetable"))) {
			rocket.targetAimed = true;
			tAimCross.gameObject.SetActive(true);
			tAimCross.gameObject.GetComponent<AimCrossController>().Set(hit.point);
		}

		if (state == State.Backward) {
			// Backward
			barrelMove = Mathf.Min(barrelMove + Time.deltaTime * backwardSpeed, 1);
			tBarrel.localPosition = Vector3.Lerp(vBarrelReady, vBarrelBacked, barrelMove);

			if (barrelMove == 1) {
				state = State.Forward;
				tLight.gameObject.SetActive(false);
				tBlast.gameObject.SetActive(false);
			}
		} else if (state == State.Forward) {
			// Forward
			barrelMove = Mathf.Max(0, barrelMove - Time.deltaTime * forwardSpeed);
			tBarrel.localPosition = Vector3.Lerp(vBarrelReady, vBarrelBacked, barrelMove);
			
			if (barrelMove == 0) {
				state = State.Ready;
			}
		}
	}
	
	public bool IsShooting() {
		// True only during the backward phase of a shot that had ammo.
		return state == State.Backward && ammo != null && ammo.transform.parent != null && !ammo.IsEmpty();
	}
}
