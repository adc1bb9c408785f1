/*
 * On start, makes this object's camera render into the same target texture as cameraSource.
 */
using UnityEngine;

public class CameraAttachTargetTexture : MonoBehaviour {
	public Camera cameraSource;

	void Start () {
		GetComponent<Camera>().targetTexture = cameraSource.targetTexture;
	}
}
