/*
 * Animates a radar antenna. The dish sways around its forward axis at a random per-instance speed,
 * while its Wave child blinks on and off and keeps facing the camera.
 */
using UnityEngine;

public class RadarAntennaController : MonoBehaviour
{
	Transform dish;
	Transform wave;
	float time;
	
	float multiplier;
	float waveTime;
	// Use this for initialization
	void Start ()
	{
		// The first blink comes after a random 1–2 seconds so antennas fall out of sync; later
		// blinks come every 2 seconds.
		waveTime = Random.Range(1.0f, 2.0f);
		multiplier = Random.Range(0.2f, 0.8f);
		dish = transform.FindChild("Mesh/Dish");
		wave = dish.FindChild("Wave");
		
		// A lower render queue draws the wave before objects in its original queue; this change
		// affects only this renderer's instance material.
		wave.GetComponent<Renderer>().material.renderQueue--;
	}
	
	// Update is called once per frame
	void Update ()
	{
		time += Time.deltaTime * multiplier;
		// Rotating by a cosine step each frame makes the angle sway back and forth rather than
		// spin.
		dish.Rotate(Vector3.forward, Mathf.Cos(time) * 0.05f);
		
		waveTime -= Time.deltaTime;
		if(waveTime <= 0.0f)
		{
			wave.GetComponent<Renderer>().enabled = !wave.GetComponent<Renderer>().enabled;
			waveTime = 2.0f;
		}
		
		// Uses the dish's up axis, so the wave stays aligned with the tilting dish while facing
		// the camera.
		wave.LookAt(Camera.main.transform.position, dish.up);
	}
	

}
