using UnityEngine;

/// <summary>
/// Points spread evenly on a sphere round the rocket, for enemy craft to fly toward.
/// </summary>
public class AiTargetSphere : MonoBehaviour
{
	public int pointCount = 8;
	public float radius = 20.0f;

	public Vector3 GetAiPoint(int index)
	{
		// Golden-angle spiral: point i sits at height y and turns by about 137.5 degrees from the
		// one before.
		float y = 1.0f - (index + 0.5f) * 2.0f / pointCount;
		float r = Mathf.Sqrt(1.0f - y * y);
		float angle = index * 2.39996f;
		return transform.position + new Vector3(Mathf.Cos(angle) * r, y, Mathf.Sin(angle) * r) * radius;
	}
}
