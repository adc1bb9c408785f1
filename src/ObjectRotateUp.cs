using UnityEngine;

public class ObjectRotateUp : MonoBehaviour
{
	public float rotateSpeed = 30.0f;
	
	// Update is called once per frame
	void Update ()
	{
		// Uses world up, so the spin axis stays vertical even on a tilted object.
		transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime, Space.World);
	}
}
