/*
 * Shows health as a bar scaled along x, coloured from a gradient, and optionally kept facing world
 * back. Health runs from 0 to 100, and SetHealth is the only path that rescales the bar.
 */
using UnityEngine;

public class HealthBarController : MonoBehaviour
{
	public Gradient colors;
	[Range(0f, 100f)]
	public float health = 100f;
	public bool faceCamera = true;

	private Vector3 offset;
	private Transform mesh;
	private Transform adjuster;
	private Renderer barRenderer;

	void Awake()
	{
		this.mesh = transform.FindChild("Mesh");
		this.adjuster = mesh.FindChild("Adjuster");
		this.barRenderer = adjuster.FindChild("Bar").GetComponent<Renderer>();
	}

	void Start()
	{
		SetHealth(health);
	}

	void Update()
	{
		this.barRenderer.material.color = colors.Evaluate(health / 100f);

		// HealthBar - rotate and look at Camera
		if (faceCamera)
		{
			// This is a fixed world rotation, not a look toward the camera's position.
			this.transform.rotation = Quaternion.LookRotation(Vector3.back);
		}
	}

	public void SetHealth(float value)
	{
		// NaN or infinite values are ignored so that the bar scale stays finite.
		if (float.IsNaN(value) || float.IsInfinity(value))
			return;

		this.health = value;
		// A value of 50 gives half width. Values are not clamped, so values outside 0–100 stretch
		// or flip the bar.
		this.adjuster.localScale = new Vector3(health / 100f, 1, 1);
	}

	public void SetOffset(Vector3 offset)
	{
		this.offset = offset;
		transform.localPosition = offset;
	}

}
