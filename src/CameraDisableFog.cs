/*
 * Turns global fog off only while this camera renders, then restores the previous fog setting.
 */
using UnityEngine;

public class CameraDisableFog : MonoBehaviour {
	bool revertFogState;

	void OnPreRender() {
		revertFogState = RenderSettings.fog;
		RenderSettings.fog = false;
	}

	void OnPostRender() {
		RenderSettings.fog = revertFogState;
	}
}
