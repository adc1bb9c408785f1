using UnityEngine;

/// <summary>
/// Holds the scale every item takes.
/// </summary>
public class ItemHelper : MonoBehaviour
{
	public Vector3 itemScale = Vector3.one;
}
