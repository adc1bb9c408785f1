/*
 * A pooled missile pushed forward every physics step. After startDelay it turns toward its target,
 * and it explodes when it hits something or reaches lifeTime. Gun.Shoot calls Reset on each fetch.
 * Explosions draw smoke from the scene's Pool tagged "Pool" and play a random explosion clip.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(PoolItem))]
public class GunHomingMissile : MonoBehaviour
{
	public float forwardSpeed = 100;
	public float rotationSpeed = 5;
	public float startDelay = 1;
	public float lifeTime = 10;
	private float delay;
	private Transform target = null;
	private Quaternion toRotation;
	private Pool pool;
	private PoolItem poolItem;

	#region Unity Methods
	void Awake()
	{
		poolItem = GetComponent<PoolItem>();
		pool = GameObject.FindGameObjectWithTag("Pool").GetComponent<Pool>();
	}

	void FixedUpdate()
	{
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * forwardSpeed);
	}

	void Update()
	{
		// delay is time since the last Reset, so each reuse starts its own delay and lifetime.
		delay += Time.deltaTime;

		if (delay >= startDelay && target != null)
		{
			var newDirection = target.position - transform.position;
			var newRotation = Quaternion.LookRotation(newDirection);

			// Turning is slerped by deltaTime × rotationSpeed, so higher rotationSpeed means
			// tighter turns.
			transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * rotationSpeed);
		}

		// Once delay reaches lifeTime, the missile explodes where it is, just as it would on
		// impact.
		if (delay >= lifeTime)
		{
			Explode(transform.position);
			poolItem.ReturnToPool();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		Explode(collision.contacts[0].point);
		poolItem.ReturnToPool();
	}
	#endregion

	#region Methods

	/// <summary>
	/// Clearing velocity stops leftover motion from the previous use from carrying over.
	/// </summary>
	public void Reset(Transform target)
	{
		this.delay = 0;
		this.target = target;

		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		GetComponentInChildren<FixedTimePs>().Restart();
	}

	private void Explode(Vector3 pos)
	{
		// The int overload excludes the upper bound, so 4 or 5 smoke puffs spawn.
		var count = UnityEngine.Random.Range(4, 6);

		for (int i = 0; i < count; ++i)
		{
			// This yields Smoke000 or Smoke001, which must be entries in the tagged pool.
			var go = pool.Fetch(string.Format("Smoke{0:000}", UnityEngine.Random.Range(0, 2)));
			go.transform.position = pos;

			// Each puff moves along the missile's direction plus a random offset inside the unit
			// sphere, at a scale of 40.
			var v = (GetComponent<Rigidbody>().velocity.normalized + UnityEngine.Random.insideUnitSphere) * 40;

			go.GetComponent<Rigidbody>().velocity = v;
		}

		// Play random explosion sound
		var explSnd = Resources.Load<AudioClip>(string.Format("Audio/Sounds/Explosion{0:000}", UnityEngine.Random.Range(0, 4)));
		AudioSource.PlayClipAtPoint(explSnd, pos);
	}
	#endregion
}
