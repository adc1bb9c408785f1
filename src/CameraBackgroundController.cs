/*
 * Each frame, moves the background up by 1300 units per full world height the main camera has
 * climbed; at half height, for example, it sits at 650.
 */
using UnityEngine;

public class CameraBackgroundController : MonoBehaviour {
	public GameObject background;
	CameraController mainCamera;

	void Awake() {
		mainCamera = Camera.main.GetComponent<CameraController>();
	}

	void Update() {
		float distance = mainCamera.GetDistanceInRelationToWorld();
		transform.position = Vector3.up * distance * 1300;
	}
}
