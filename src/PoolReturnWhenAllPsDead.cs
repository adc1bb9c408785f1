/*
 * Returns a pooled effect to its pool once its particle systems have had time to finish. Awake
 * finds the longest startDelay plus duration plus startLifetime among all child systems. Update
 * accumulates time and returns the item after that span. OnReturnToPool resets the timer and stops
 * emission.
 */
using UnityEngine;

[RequireComponent(typeof(PoolItem))]
public class PoolReturnWhenAllPsDead : MonoBehaviour, PoolItem.Listener
{
	ParticleSystem[] ps;
	PoolItem poolItem;
	
	float longestLife;
	float dt;
	
	void Awake()
	{
		ps = transform.GetComponentsInChildren<ParticleSystem>();
		poolItem = transform.GetComponent<PoolItem>();

		for(int i = 0; i < ps.Length; i++)
		{
			ParticleSystem particleSystem = ps[i];
			// Example: a delay of 0.5, duration of 2 and lifetime of 1 give 3.5 seconds.
			float currLife = particleSystem.startDelay + particleSystem.duration + particleSystem.startLifetime;
			longestLife = currLife > longestLife ? currLife : longestLife;
		}
	}
	
	void Start()
	{
		poolItem.SetListener(this);
	}
	
	void Update () 
	{
		dt += Time.deltaTime;
		if(dt > longestLife)
		{
			// Reset before returning, so a reused instance starts its count from zero.
			dt = 0.0f;
			poolItem.ReturnToPool();
		}
	}
	
	public void OnReturnToPool()
	{
		dt = 0.0f;
		// Stop(true) also stops child systems.
		gameObject.GetComponent<ParticleSystem>().Stop(true);
	}
}
