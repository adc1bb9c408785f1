/*
 * Spends a growing number of coins on the selected rocket part while the button is held. Start
 * caches scene objects and shows the part's level and progress. Each drag call passes the coins to
 * RocketUpgrade.SpendMoneyOnPart, updates the coin count and the progress bar, and recomputes
 * every part's percentage. When the part levels up, the rocket's controller is prepared again and
 * its mesh is rebuilt and repositioned. The level label and the upgrades menu then refresh, and a
 * popup shows the part name and level. Otherwise a looped "Upgrade" sound plays until release,
 * pointer exit or disable.
 */
using UnityEngine;

public class ButtonPartUpgrade : ButtonBase {
	Global global;
	Rocket rocket;
	/// <summary>
	/// Held time in seconds, clamped to 10 and reset on enable and on release; it drives the coin
	/// ramp below.
	/// </summary>
	float coinsSpeedUptime;

	// Text
	tk2dTextMesh lvText;
	HealthBarController bar;
	tk2dTextMesh coinsText;
	ComboHit infoPopUp;

	void OnEnable() {
		coinsSpeedUptime = 0;
	}
	void OnDisable() {
		if(global.AudioMgr != null && global.AudioMgr.IsPlayingSound("Upgrade"))
			global.AudioMgr.StopSound("Upgrade");
	}
	
	protected override void OnMouseExitAction() {
		if(global.AudioMgr != null && global.AudioMgr.IsPlayingSound("Upgrade"))
			global.AudioMgr.StopSound("Upgrade");
	}

	void Start() {
		global = GameObject.Find("Global").GetComponent<Global>();
		rocket = GameObject.FindGameObjectWithTag("Player").GetComponent<Rocket>();
		lvText = transform.FindChild("Icon/Level").GetComponent<tk2dTextMesh>();
		bar = transform.FindChild("Icon/UpgradeBar").GetComponent<HealthBarController>();
		coinsText = GameObject.Find("Ui Camera/Coins/Value").GetComponent<tk2dTextMesh>();
		infoPopUp = GameObject.Find("Ui Camera/InfoPopUp").GetComponent<ComboHit>();

		var selection = PartUpgrade.CurrentSelection;
		if(selection != null) {
			lvText.text = string.Format("Lv.\n{0}", global.UserData.RocketUpgrade.PartLevel[selection]);
			int percentage = (int)global.UserData.RocketUpgrade.PartPercent[selection];
			bar.SetHealth(percentage);
		}
	}

	protected override void ExecuteButtonAction() {
		coinsSpeedUptime = 0;
		global.AudioMgr.StopSound("Upgrade");
	}

	protected override void ExecuteDragAction() {
		if(global.UserData.Coins <= 0)
			return;

		// Speeding up coin expending in relation to mouse pressed time
		coinsSpeedUptime = Mathf.Min(coinsSpeedUptime + Time.deltaTime, 10);
		// Goes from 1 coin per call at the start of a hold to 20 after 10 s, truncated; 2.5 s in,
		// Lerp gives 5.75, so 5 coins are spent.
		int coins = (int)Mathf.Lerp(1, 20, coinsSpeedUptime / 10);

		var selection = PartUpgrade.CurrentSelection;
		bool upgradedPart = global.UserData.RocketUpgrade.SpendMoneyOnPart(selection, coins);
		if(upgradedPart) {
			global.AudioMgr.PlaySound("Ufo000Shield004");
			rocket.controller.Prepare();
			rocket.RefreshMesh();
			(rocket.controller as RocketControllerUpgrade).PositionMesh();
			lvText.text = string.Format("Lv.\n{0}", global.UserData.RocketUpgrade.PartLevel[selection]);
			infoPopUp.QueuedPopUp(string.Format("{0}\nLevel {1}", selection, global.UserData.RocketUpgrade.PartLevel[selection]));
			GameObject.Find("Ui Camera/Menu/Upgrades").GetComponent<UiUpgrades>().Refresh();
		} else {
			if(!global.AudioMgr.IsPlayingSound("Upgrade"))
				global.AudioMgr.PlaySoundLooped("Upgrade");
		}
		coinsText.text = global.UserData.Coins.ToString();
		
		int percentage = (int)global.UserData.RocketUpgrade.PartPercent[selection];
		bar.SetHealth(percentage);

		// Refresh upgrade percentages of all parts
		PartUpgrade.RefreshPercentages();
	}

	/// <summary>
	/// Builds its own references instead of relying on Start's fields, and indexes with the current
	/// selection without the null check Start makes.
	/// </summary>
	public void Refresh() {
		Global global = GameObject.Find("Global").GetComponent<Global>();
		var lvText = transform.FindChild("Icon/Level").GetComponent<tk2dTextMesh>();
		var bar = transform.FindChild("Icon/UpgradeBar").GetComponent<HealthBarController>();
		
		var curSelection = PartUpgrade.CurrentSelection;

		int percentage = (int)global.UserData.RocketUpgrade.PartPercent[curSelection];
		bar.SetHealth(percentage);
		lvText.text = string.Format("Lv.\n{0}", global.UserData.RocketUpgrade.PartLevel[curSelection]);
	}
}
