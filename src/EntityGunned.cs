/*
 * Fires a set of guns in turn at whatever their targeting finds. Awake adds a configured Gun to
 * each gun object and makes it ignore this body's colliders. Update waits out the shot delay. It
 * then keeps firing while any gun points within targetInAngle degrees of the remembered target, or
 * else fires the first gun whose targeting reports it is aimed.
 */
using UnityEngine;

public class EntityGunned : MonoBehaviour
{
	// Gun pool control...
	public GunTargetingBase targeting;
	public GameObject bulletPrefab;
	public GameObject shellPrefab;
	public GameObject[] guns;

	public AudioClip sound;

	public int bulletsInPoolPerGun = 10;
	public float shootingForce = 1000;
	public int shootingRange = 100;
	public float delayBetweenShots = 0.5f;
	public float bulletLifetime = 1.0f;

	public int targetInAngle = 15;

	public float barrelBackwardSpeed = 0.1f;
	public float barrelForwardSpeed = 0.3f;

	private float delay;
	private int activeGun;
	private Transform target;

	private void Awake()
	{
		Collider[] meshCollider = transform.GetComponentsInChildren<Collider>();

		// Init guns;
		for(int i = 0; i < guns.Length; i ++)
		{
			Gun gun = guns[i].AddComponent<Gun>();
			gun.targeting = targeting;
			gun.bulletPrefab = bulletPrefab;
			gun.shellPrefab = shellPrefab;
			gun.bulletLifetime = bulletLifetime;
			gun.shootingForce = shootingForce;
			gun.shootingRange = shootingRange;
			gun.backwardSpeed = barrelBackwardSpeed;
			gun.forwardSpeed = barrelForwardSpeed;

			gun.IgnoreColliders(meshCollider);

			gun.sound = sound;
			gun.bulletsPoolCount = bulletsInPoolPerGun;
		}
	}

	private void Update()
	{	
		delay -= Time.deltaTime;
		if(delay > 0) 
			return;

		if(target != null)
		{
			bool shoot = false;

			for(int i = 0; i < guns.Length; i ++)
			{			
				Gun gun = guns[i].GetComponent<Gun>();
				if(gun.targeting.GetAngleToTarget(target) < targetInAngle)
				{
					shoot = true;
					break;
				}
			}

			if(shoot)
			{
				PerformShoot();
			}
		}
		else
		{
			// Look for gun aimed to target...
			for(int i = 0; i < guns.Length; i ++)
			{			
				Gun gun = guns[i].GetComponent<Gun>();
				if(gun.targeting.Aimed())
				{
					activeGun = i;
					PerformShoot();
					break;			
				}
			}
		}
	}

	/// <summary>
	/// Fires the current gun, restarts the delay, remembers that gun's target and moves round-robin
	/// to the next gun, wrapping to 0; a null target sends Update back to searching.
	/// </summary>
	void PerformShoot()
	{
		Gun gun = guns[activeGun].GetComponent<Gun>();
		gun.Shoot();
		delay = delayBetweenShots;
		target = gun.targeting.GetTarget();
		
		if((++ activeGun) == guns.Length)
			activeGun = 0;
	}
}
