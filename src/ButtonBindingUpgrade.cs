/*
 * Lets the player spend coins on the bindings upgrade of the currently selected part by holding
 * the button. Start caches scene objects and shows the selection's level and progress. Each drag
 * call spends a growing number of coins through RocketUpgrade.SpendMoneyOnBinding, then updates
 * the level label, the coin counter and the progress bar. A level-up plays a one-shot sound,
 * queues a popup and refreshes the upgrades menu. Otherwise a looped "Upgrade" sound runs until
 * release, pointer exit or disable stops it.
 */
using UnityEngine;

public class ButtonBindingUpgrade : ButtonBase {
	Global global;
	Rocket rocket;
	/// <summary>
	/// Seconds the button has been held, capped at 10. It is zeroed on enable and on release, so
	/// each press starts again at the slow coin rate.
	/// </summary>
	float time;

	// Text
	tk2dTextMesh lvText;
	HealthBarController bar;
	tk2dTextMesh coinsText;
	ComboHit infoPopUp;

	void OnEnable() {
		time = 0;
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
			lvText.text = string.Format("Lv.\n{0}", global.UserData.RocketUpgrade.BindingLevel[selection]);
			int percentage = (int)global.UserData.RocketUpgrade.BindingPercent[selection];
			bar.SetHealth(percentage);
		}
	}

	protected override void ExecuteButtonAction() {
		time = 0;
		global.AudioMgr.StopSound("Upgrade");
	}

	protected override void ExecuteDragAction() {
		if(global.UserData.Coins <= 0)
			return;

		// Speeding up coin expending in relation to mouse pressed time
		time = Mathf.Min(time + Time.deltaTime, 10);
		// The cost per call rises linearly from 1 to 20 coins over 10 seconds of holding and is
		// truncated: after 5 s, Lerp gives 10.5, so 10 coins are spent.
		int coins = (int)Mathf.Lerp(1, 20, time / 10);

		var selection = PartUpgrade.CurrentSelection;
		bool upgradedPart = global.UserData.RocketUpgrade.SpendMoneyOnBinding(selection, coins);
		if(upgradedPart) {
			global.AudioMgr.PlaySound("Ufo000Shield004");
			lvText.text = string.Format("Lv.\n{0}", global.UserData.RocketUpgrade.BindingLevel[selection]);
			infoPopUp.QueuedPopUp(string.Format("Bindings\nLevel {0}", global.UserData.RocketUpgrade.BindingLevel[selection]));
			GameObject.Find("Ui Camera/Menu/Upgrades").GetComponent<UiUpgrades>().Refresh();
		} else {
			if(!global.AudioMgr.IsPlayingSound("Upgrade"))
				global.AudioMgr.PlaySoundLooped("Upgrade");
		}
		coinsText.text = global.UserData.Coins.ToString();
		
		int percentage = (int)global.UserData.RocketUpgrade.BindingPercent[selection];
		bar.SetHealth(percentage);
	}

	/// <summary>
	/// Looks up its own references instead of using the fields Start fills, so it works even before
	/// Start has run. Unlike Start, it does no null check on the selection before indexing with it.
	/// </summary>
	public void Refresh() {
		Global global = GameObject.Find("Global").GetComponent<Global>();
		var lvText = transform.FindChild("Icon/Level").GetComponent<tk2dTextMesh>();
		var bar = transform.FindChild("Icon/UpgradeBar").GetComponent<HealthBarController>();
		
		var curSelection = PartUpgrade.CurrentSelection;

		int percentage = (int)global.UserData.RocketUpgrade.BindingPercent[curSelection];
		bar.SetHealth(percentage);
		lvText.text = string.Format("Lv.\n{0}", global.UserData.RocketUpgrade.BindingLevel[curSelection]);
	}
}
