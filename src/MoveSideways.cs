/*
 * After any collision, turns the object back from its rotation at impact to its starting rotation
 * over 3 seconds.
 */
using UnityEngine;

public class MoveSideways : MonoBehaviour {
	Quaternion origRotation;
	Quaternion collisionRotation;
	
	float time;
	
	// Use this for initialization
	void Start ()
	{
		origRotation = transform.rotation;
	}
	
	void Update()
	{
		if(time > 0)
		{
			// t goes from 0 to 1 as time drains. Example: time 1.5 gives t 0.5. A new collision
			// restarts from the current rotation.
			transform.rotation = Quaternion.Slerp(collisionRotation, origRotation, 1.0f - time / 3.0f);
			time -= Time.deltaTime;
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		time = 3.0f;
		collisionRotation = transform.rotation;
	}
}
