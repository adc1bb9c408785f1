// Stand-in for the mobile Joystick asset: the stick's position and whether a finger is on it,
// state that the host sets.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Vector2 position;
	public bool fingerDown;

	public bool IsFingerDown()
	{
		return fingerDown;
	}
}
