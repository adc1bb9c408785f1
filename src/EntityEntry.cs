/*
 * Serializable record pairing a prefab with a begin and end value and a depth flag.
 */
using UnityEngine;

[System.Serializable]
public class EntityEntry
{
	public float begin;
	public float end = 100.0f;

	public bool depth;

	public GameObject prefab;
}
