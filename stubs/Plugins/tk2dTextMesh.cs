// Stand-in for 2D Toolkit's tk2dTextMesh: keeps the text and colour it is given; the mesh bounds
// of a string are estimated from its lines and characters.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float characterWidth = 0.5f;
	public float lineHeight = 1;

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = str.Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Mathf.Max(longest, line.Length);
		return new Bounds(Vector3.zero, new Vector3(longest * characterWidth, lines.Length * lineHeight, 0));
	}
}
