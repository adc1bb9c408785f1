/*
 * Toggles sound effects on the shared audio manager and labels the button's Text child "Sound ON"
 * or "Sound OFF". Start sets the first label from the current setting.
 */
using UnityEngine;

public class ButtonSettingsSound : ButtonBase {
	Global global;

	void Start() {
		global = GameObject.Find("Global").GetComponent<Global>();
		RefreshButtonText();
	}
	
	void RefreshButtonText() {
		var text = "Sound " + (global.AudioMgr.EnableSound ? "ON" : "OFF");
		transform.FindChild("Text").GetComponent<tk2dTextMesh>().text = text;
	}
	
	protected override void ExecuteButtonAction() {
		global.AudioMgr.EnableSound = !global.AudioMgr.EnableSound;
		RefreshButtonText();
	}
}
