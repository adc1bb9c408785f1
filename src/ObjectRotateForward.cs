using UnityEngine;

public class ObjectRotateForward : MonoBehaviour
{
	public float rotateSpeed = 30.0f;
	
	// Update is called once per frame
	void Update ()
	{
		// Spins around local Z at rotateSpeed degrees per second.
		transform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime);
	}
}
