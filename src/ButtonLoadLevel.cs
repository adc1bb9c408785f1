/*
 * Button that asks the Global object to load the scene named in levelName when pressed.
 */
using UnityEngine;

public class ButtonLoadLevel : ButtonBase {
	public bool showInterstitial;
	public string levelName;

	protected override void ExecuteButtonAction() {
		(GameObject.Find("Global").GetComponent<Global>()).LoadLevel(levelName);
	}
}
