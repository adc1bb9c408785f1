/*
 * Fires pooled bullets from the barrel's spawn point and plays a recoil animation in which the
 * barrel slides back and then returns. Awake records the barrel's rest and backed positions. Start
 * builds a Pool of bullets, plus twice as many shells if a shell prefab is set. Shoot only works
 * in the Ready state with a bullet free. It sets bullet and shell motion, aims homing missiles
 * through the targeting component, and starts the recoil that Update drives.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
	public GunTargetingBase targeting;
	public GameObject bulletPrefab;
	public GameObject shellPrefab;
	public AudioClip sound;
	public float shootingForce = 1000;
	public int shootingRange = 100;
	public float bulletLifetime = 1;
	public float backwardSpeed = 0.1f;
	public float forwardSpeed = 0.3f;
	public int bulletsPoolCount = 10;

	/// <summary>
	/// Ready → Backward → Forward → Ready. Shoot refuses to fire until the cycle returns to Ready.
	/// </summary>
	private State state = State.Ready;
	private Pool pool;
	private Vector3 vBarrelReady, vBarrelBacked;
	private float barrelMove = 0.0f;
	private Transform tBarrel, tSpawnPoint;
	private float bulletMass;
	private Collider[] colliders;

	private Global global;

	private enum State { Ready, Backward, Forward }

	#region Unity Startup Methods
	void Awake()
	{
		this.tBarrel = transform.Find("Barrel");
		this.vBarrelReady = tBarrel.localPosition;

		var barrelBacked = transform.Find("BarrelBacked");
		this.vBarrelBacked = barrelBacked.localPosition;
		// The BarrelBacked child only marks the recoil end point, so only its local position is
		// kept.
		Destroy(barrelBacked.gameObject);

		this.tSpawnPoint = transform.FindChild("Barrel/SpawnPoint");
	}

	void Start()
	{
		this.global = GameObject.Find("Global").GetComponent<Global>();

		bulletMass = bulletPrefab.GetComponent<Rigidbody>().mass;

		// The pool is created in Start, so Shoot cannot be called before this component has
		// started.
		pool = gameObject.AddComponent<Pool>();

		if (shellPrefab != null)
			pool.entries = new Pool.Entry[] { new Pool.Entry(bulletPrefab, bulletsPoolCount), new Pool.Entry(shellPrefab, bulletsPoolCount * 2) };
		else
			pool.entries = new Pool.Entry[] { new Pool.Entry(bulletPrefab, bulletsPoolCount) };
	}
	#endregion

	#region Unity Methods
	/// <summary>
	/// This must be set before Shoot, which loops over these colliders so bullets pass through
	/// them.
	/// </summary>
	public void IgnoreColliders(Collider[] ignoredByBullets)
	{
		this.colliders = ignoredByBullets;
	}
	#endregion
	#region Methods
	// Returns whether a bullet was fired
	public bool Shoot()
	{
		if (state != State.Ready || !pool.IsItemAvailable(bulletPrefab.name))
			return false;

		state = State.Backward;

		// A lifetime of 0 means the bullet has no timed return and goes back only through its own
		// code, such as a collision.
		var bulletGo = (bulletLifetime == 0 ? pool.Fetch(bulletPrefab.name) : pool.Fetch(bulletPrefab.name, bulletLifetime));

		for (int i = 0; i < colliders.Length; ++i)
		{
			Physics.IgnoreCollision(bulletGo.GetComponent<Collider>(), colliders[i], true);
		}

		bulletGo.transform.parent = null;
		bulletGo.transform.position = tSpawnPoint.position;
		bulletGo.transform.rotation = tSpawnPoint.rotation;

		// The bullet inherits the parent body's speed along the gun's forward axis. It then adds
		// bulletMass × shootingForce along its own forward axis. With a mass of 0.01 and force
		// 1000, that adds 10 units/s.
		bulletGo.GetComponent<Rigidbody>().velocity = (transform.forward * transform.parent.GetComponent<Rigidbody>().velocity.magnitude) +
				(bulletGo.transform.forward * bulletMass * shootingForce);

		if (shellPrefab != null)
		{
			// Shells live twice as long as bullets.
			var shellGo = pool.Fetch(shellPrefab.name, bulletLifetime * 2);
			shellGo.transform.parent = null;
			shellGo.transform.position = transform.position;

			float random = Random.Range(0, 1.0f);
			// The shell is thrown to the gun's left, with the same random amount (0..1) added to
			// each axis, at 20 times that vector.
			shellGo.GetComponent<Rigidbody>().velocity = (-transform.right
					+ new Vector3(random, random, random)) * 20;
		}

		GunHomingMissile homingMissile = bulletGo.GetComponent<GunHomingMissile>();

		if (homingMissile != null)
		{
			// This gives a reused missile its new target and clears its leftover motion.
			homingMissile.Reset(targeting.GetTarget());
		}

		if (this.sound != null)
			AudioSource.PlayClipAtPoint(this.sound, transform.position);
		else
			this.global.AudioMgr.PlaySound("Laser001");

		return true;
	}

	#endregion
	#region Unity Methods
	void Update()
	{
		if (state == State.Backward)
		{
			// backwardSpeed and forwardSpeed are durations in seconds. With the defaults, the
			// barrel reaches the back in 0.1 s and returns in 0.3 s.
			barrelMove = Mathf.Min(barrelMove + Time.deltaTime / backwardSpeed, 1);
			tBarrel.localPosition = Vector3.Lerp(vBarrelReady, vBarrelBacked, barrelMove);
			if (barrelMove == 1)
				state = State.Forward;
		}
		else if (state == State.Forward)
		{
			barrelMove = Mathf.Max(0, barrelMove - Time.deltaTime / forwardSpeed);
			tBarrel.localPosition = Vector3.Lerp(vBarrelReady, vBarrelBacked, barrelMove);
			if (barrelMove == 0)
				state = State.Ready;
		}
	}
	#endregion
}
