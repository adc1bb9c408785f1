/*
 * Spins the rigidbody about its forward axis. Awake sets an angular velocity of 1 rad/s along
 * forward, and each physics step adds 0.02 rad/s more, regardless of mass.
 */
using UnityEngine;

public class PlaneAcrobatic : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		gameObject.GetComponent<Rigidbody>().angularVelocity = transform.forward;
	}
	
	void FixedUpdate()
	{
		gameObject.GetComponent<Rigidbody>().AddTorque(transform.forward * 0.02f, ForceMode.VelocityChange);
	}
}
