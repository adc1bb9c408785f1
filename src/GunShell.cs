/*
 * Adds extra gravity every physics step, gravityMultiplier times the normal pull scaled by mass,
 * so shells fall faster.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class GunShell : MonoBehaviour
{
	public float gravityMultiplier = 5;
	private Vector3 force;

	#region Unity Methods
	void Start()
	{
		force = Physics.gravity * gravityMultiplier * GetComponent<Rigidbody>().mass;
	}

	void FixedUpdate()
	{
		GetComponent<Rigidbody>().AddForce(force);
	}
	#endregion
}
