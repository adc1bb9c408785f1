/*
 * Toggles music on the shared audio manager and labels the button's Text child "Music ON" or
 * "Music OFF". Start sets the first label from the current setting.
 */
using UnityEngine;

public class ButtonSettingsMusic : ButtonBase {
	Global global;

	void Start() {
		global = GameObject.Find("Global").GetComponent<Global>();
		RefreshButtonText();
	}
	
	void RefreshButtonText() {
		var text = "Music " + (global.AudioMgr.EnableMusic ? "ON" : "OFF");
		transform.FindChild("Text").GetComponent<tk2dTextMesh>().text = text;
	}
	
	protected override void ExecuteButtonAction() {
		global.AudioMgr.EnableMusic = !global.AudioMgr.EnableMusic;
		RefreshButtonText();
	}
}
