/*
 * Moves the aim cross object to the world point it is given.
 */
using UnityEngine;

public class AimCrossController : MonoBehaviour
{
	public void Set(Vector3 point)
	{
		transform.position = point;
	}
}
