/*
 * Recursive searches by name over a transform hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnityHelper : MonoBehaviour {

	/// <summary>
	/// Searches depth-first and checks children before the node itself. The first match in child
	/// order wins, and the node is returned only when no descendant matches.
	/// </summary>
	public static Transform FindTransform(Transform node, string transformName)
	{
		for (int i = 0; i < node.childCount; ++i) 
		{
			if (node.GetChild(i).name == transformName)
			{
				return node.GetChild(i);
			}
			else
			{
				Transform result = FindTransform(node.GetChild(i), transformName);
				if (result != null)
				{
					return result;
				}
			}
		}

		if (node.name == transformName)
		{
			return node;
		}

		return null;
	}

	/// <summary>
	/// Collects the node and every descendant with the given name, parent before children. Returns
	/// null rather than an empty array when nothing matches.
	/// </summary>
	public static Transform[] FindTransforms(Transform node, string transformName)
	{
		List<Transform> results = new List<Transform>();
		if (node.name == transformName)
		{
			results.Add(node);
		}
		
		for (int i = 0; i < node.childCount; ++i) 
		{
			Transform[] partialResults = FindTransforms(node.GetChild(i), transformName);
			if (partialResults != null)
			{
				results.AddRange(partialResults);
			}
		}

		if (results.Count > 0)
		{
			return results.ToArray();
		}

		return null;
	}
}
