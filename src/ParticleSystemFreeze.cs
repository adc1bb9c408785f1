/*
 * On start, fast-forwards the particle system by pauseTime seconds so it appears mid-effect, then
 * plays it only when emit is set. With randomValue, pauseTime is drawn from randomFromTo on each
 * Perform.
 */
using UnityEngine;

public class ParticleSystemFreeze : MonoBehaviour
{
	public bool emit;
	
	public bool randomValue;
	public TwoValues randomFromTo = new TwoValues();
	
	public float pauseTime = 1.0f;
	public bool RandomValue
	{
		set
		{
			randomValue = value;
			// The integer Range excludes its maximum, so the upper bound falls in
			// 1000..maxRandomValue-1. Setting false resets the range to a default TwoValues.
			randomFromTo = value ? new TwoValues(0.0f, UnityEngine.Random.Range(1000, maxRandomValue)) : new TwoValues();
		}
	}
	public static int maxRandomValue = 10000;
	
	// Use this for initialization
	void Start () 
	{
		Perform(true);
	}
	
	public void Perform(bool enabled)
	{
		if(!enabled)
		{
			// Perform(false) only stops the system, with no simulation.
			GetComponent<ParticleSystem>().Stop();
			return;
		}
		
		if(randomValue)
		{
			pauseTime = UnityEngine.Random.Range(randomFromTo.first, randomFromTo.second);
		}
		
		// Restarts and simulates children as well, so the whole effect is advanced together.
		GetComponent<ParticleSystem>().Simulate(pauseTime, true, true);
		if(emit)
			GetComponent<ParticleSystem>().Play();

	}
}
