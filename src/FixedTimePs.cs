/*
 * Steps a particle system by hand at the fixed time step, restarting it from time zero and turning
 * emission off once start delay plus duration has passed.
 */
using UnityEngine;

public class FixedTimePs : MonoBehaviour
{
	ParticleSystem ps;
	bool playing;

	private void Awake()
	{
		ps = GetComponent<ParticleSystem>();
	}

	public void Restart()
	{
		ps.Simulate(0, true, true);
		playing = true;
	}

	public void Stop()
	{
		playing = false;
		ps.Stop();
	}

	private void FixedUpdate()
	{
		if(playing)
		{
			ps.enableEmission = ps.time < (ps.startDelay + ps.duration);
			ps.Simulate(Time.fixedDeltaTime, true, false);
		}
	}
}
