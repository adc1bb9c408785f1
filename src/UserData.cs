/*
 * Keeps the player's progress (record distance, coins, launch count, rocket part and binding
 * upgrade levels, one-time hint flags) in memory and reads and writes it through
 * SecurePlayerPrefs, with a separate password argument for each key. Awake loads the counters, the
 * hint flags and, via the RocketUpgrades constructor, every part's levels and percents. Start then
 * finds the root Global component and applies the saved sound and music settings. Coins flow from
 * UserData into RocketUpgrades purchases, which fill a percent bar and raise a level when it
 * reaches 100. SaveAll writes everything back, and it runs on application quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserData : MonoBehaviour {

	private Global global;

	private static int FileVersion = 1;
	/// <summary>
	/// The properties below add this to every value they store and truncate it back to an int on
	/// read, so setting Coins to 5 reads back 5.
	/// </summary>
	private static float CloseToZero = 0.0000001f;
	
	private float recordDistance;
	private float coins;
	private float launchNumber;
	private RocketUpgrades rocketUpgrades;
	private bool hintBoostersShowed;
	private bool hintGunsShowed;
	private bool hintLaboratoryIntroShowed;
	
	private void Awake() {
		// начальные значения
		RecordDistance = SecurePlayerPrefs.GetInt("RecordDistance", 0, "r53ynGi32!");
		Coins = SecurePlayerPrefs.GetInt("Coins", 0, "n32eaWf67#");
		LaunchNumber = SecurePlayerPrefs.GetInt("LaunchNumber", 1, "b78utSc51@");
		rocketUpgrades = new RocketUpgrades();
		// Each hint flag is stored as 1 once shown, and any other stored value counts as not
		// shown.
		hintBoostersShowed = SecurePlayerPrefs.GetInt("HintBoosters", 0, "h36ynFr34@") == 1;
		hintGunsShowed = SecurePlayerPrefs.GetInt("HintGuns", 0, "h36ynFr34@") == 1;
		hintLaboratoryIntroShowed = SecurePlayerPrefs.GetInt("HintLaboratoryIntro", 0, "h36ynFr34@") == 1;
	}
	
	void Start() {
		// global is set here, not in Awake, and SaveSettings reads from it, so SaveSettings relies
		// on Start having run.
		global = transform.root.GetComponent<Global>();
		global.AudioMgr.EnableSound = (SecurePlayerPrefs.GetInt("Settings/Sound", 1, "h73teRw53!") == 1);
		global.AudioMgr.EnableMusic = (SecurePlayerPrefs.GetInt("Settings/Music", 1, "y43bfDs31@") == 1);
	}
	
	void OnApplicationQuit() {
		SaveAll();
	}
	
	/// <summary>
	/// Writes only the three counters and then calls Save; upgrade data and settings are written by
	/// SaveAll.
	/// </summary>
	public void SaveAfterFlightData() {
		SecurePlayerPrefs.SetInt("RecordDistance", RecordDistance, "r53ynGi32!");
		SecurePlayerPrefs.SetInt("Coins", Coins, "n32eaWf67#");
		SecurePlayerPrefs.SetInt("LaunchNumber", LaunchNumber, "b78utSc51@");
		SecurePlayerPrefs.Save();
	}
	
	public void SaveAll() {
		// The upgrade data and file version are set before SaveAfterFlightData, whose Save call
		// comes after them.
		SecurePlayerPrefs.SetInt("FileVersion", FileVersion, "i92jrNo20%");
		RocketUpgrade.Save();
		SaveAfterFlightData();
		SaveSettings();
	}
	
	public void SaveSettings() {
		SecurePlayerPrefs.SetInt("Settings/Sound", global.AudioMgr.EnableSound ? 1 : 0, "h73teRw53!");
		SecurePlayerPrefs.SetInt("Settings/Music", global.AudioMgr.EnableMusic ? 1 : 0, "y43bfDs31@");
	}
	
	// свойства ============================================================
	
	public int RecordDistance {
		get {
			return (int)recordDistance;
		}
		set {
			recordDistance = value + CloseToZero;
		}
	}
	
	public int Coins {
		get {
			return (int)coins;
		}
		set {
			coins = value + CloseToZero;
		}
	}
	
	public int LaunchNumber {
		get {
			return (int)launchNumber;
		}
		set {
			launchNumber = value + CloseToZero;
		}
	}
	
	public RocketUpgrades RocketUpgrade {
		get {
			return rocketUpgrades;
		}
	}
	
	// подсказки ============================================================
	
	public bool ShowHintBoosters() {
		if (hintBoostersShowed) return false;
		if (RocketUpgrade.PartLevel["Hull"] >= 3) {
			SecurePlayerPrefs.SetInt("HintBoosters", 1, "h36ynFr34@");
			hintBoostersShowed = true;
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Same one-shot pattern as ShowHintBoosters, triggered at Hull level 4, when UpgradePart also
	/// raises Gun and Ammo.
	/// </summary>
	public bool ShowHintGuns() {
		if (hintGunsShowed) return false;
		if (RocketUpgrade.PartLevel["Hull"] >= 4) {
			SecurePlayerPrefs.SetInt("HintGuns", 1, "h36ynFr34@");
			hintGunsShowed = true;
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Fires only while LaunchNumber is still at its default of 1 and the flag is unset.
	/// </summary>
	public bool ShowHintLaboratoryIntro() {
		if (hintLaboratoryIntroShowed) return false;
		if (LaunchNumber == 1) {
			SecurePlayerPrefs.SetInt("HintLaboratoryIntro", 1, "h36ynFr34@");
			hintLaboratoryIntroShowed = true;
			return true;
		} else {
			return false;
		}
	}
	
	// вспомогательные типы ============================================================
	
	public class RocketUpgrades {
		/// <summary>
		/// The keys of pwd define the set of parts; the constructor and Save both iterate it, so a
		/// part missing here is never loaded or saved, and the other dictionaries are indexed by
		/// the same names.
		/// </summary>
		private Dictionary<string, string> pwd;
		private Dictionary<string, int> partLevel;
		private Dictionary<string, float> partPercent;
		private Dictionary<string, int> bindingLevel;
		private Dictionary<string, float> bindingPercent;
		
		public RocketUpgrades() {
			pwd = new Dictionary<string, string>();
			pwd.Add("Hull", "g83igSn93#");
			pwd.Add("Window", "t75jfBo35@");
			pwd.Add("Engine", "n92psTl35$");
			pwd.Add("FuelTank", "h10toVo30$");
			pwd.Add("Generator", "i20hoRm29!");
			pwd.Add("Wing", "m60fpWk52@");
			pwd.Add("Ammo", "o79wpBs55(");
			pwd.Add("Booster", "o30gbIw40@");
			pwd.Add("Gun", "a99hoWk12#");
			
			partLevel = new Dictionary<string, int>();
			partPercent = new Dictionary<string, float>();
			bindingLevel = new Dictionary<string, int>();
			bindingPercent = new Dictionary<string, float>();
			
			foreach (string key in pwd.Keys) {
				FetchData(key);
			}
		}
		
		private void FetchData(string partName) {
			// Missing keys default to level 1 and percent 0.
			partLevel[partName] = SecurePlayerPrefs.GetInt("PartLevel/" + partName, 1, pwd[partName]);
			partPercent[partName] = SecurePlayerPrefs.GetFloat("PartPercent/" + partName, 0, pwd[partName]);
			bindingLevel[partName] = SecurePlayerPrefs.GetInt("BindingLevel/" + partName, 1, pwd[partName]);
			bindingPercent[partName] = SecurePlayerPrefs.GetFloat("BindingPercent/" + partName, 0, pwd[partName]);
		}
		
		private void InsertData(string partName) {
			SecurePlayerPrefs.SetInt("PartLevel/" + partName, partLevel[partName], pwd[partName]);
			SecurePlayerPrefs.SetFloat("PartPercent/" + partName, partPercent[partName], pwd[partName]);
			SecurePlayerPrefs.SetInt("BindingLevel/" + partName, bindingLevel[partName], pwd[partName]);
			SecurePlayerPrefs.SetFloat("BindingPercent/" + partName, bindingPercent[partName], pwd[partName]);
		}
		
		/// <summary>
		/// Spends coins toward the next part level in partial payments. The amount is first clamped
		/// to the player's balance and deducted, then converted to percent of the current level's
		/// price: with a price of 200, 50 coins adds 25 percent. At 100 or more the percent resets
		/// to 0 and the level goes up. Returns true only when a level was gained; at
		/// Rocket.MaxLevel it returns false without touching coins.
		/// </summary>
		public bool SpendMoneyOnPart(string part, int coinsAmount) {
			if (partLevel[part] == Rocket.MaxLevel) return false;
			UserData userData = GameObject.Find("Global").GetComponent<Global>().UserData;
			coinsAmount = Mathf.Min(coinsAmount, userData.Coins);
			userData.Coins -= coinsAmount;
			RocketControllerUpgrade rocketController = (RocketControllerUpgrade)GameObject.FindGameObjectWithTag("Player").GetComponent<Rocket>().controller;
			int fullPrice = (int)rocketController.GetPrice(part, partLevel[part]);
			partPercent[part] += coinsAmount * (100.0f / fullPrice);
			if (partPercent[part] >= 100.0f) {
				partPercent[part] = 0.0f;
				return UpgradePart(part);
			} else {
				return false;
			}
		}
		
		public bool SpendMoneyOnBinding(string part, int coinsAmount) {
			if (bindingLevel[part] == Rocket.MaxLevel) return false;
			UserData userData = GameObject.Find("Global").GetComponent<Global>().UserData;
			coinsAmount = Mathf.Min(coinsAmount, userData.Coins);
			userData.Coins -= coinsAmount;
			RocketControllerUpgrade rocketController = (RocketControllerUpgrade)GameObject.FindGameObjectWithTag("Player").GetComponent<Rocket>().controller;
			// A binding costs half the part price at the binding's level, truncated to int, so a
			// price of 200 becomes 100 and 50 coins adds 50 percent.
			int fullPrice = (int)(rocketController.GetPrice(part, bindingLevel[part]) * 0.5f);
			bindingPercent[part] += coinsAmount * (100.0f / fullPrice);
			if (bindingPercent[part] >= 100.0f) {
				bindingPercent[part] = 0.0f;
				return UpgradeBinding(part);
			} else {
				return false;
			}
		}
		
		private bool UpgradePart(string part) {
			if (partLevel[part] < Rocket.MaxLevel) {
				partLevel[part]++;
				
				// Hull upgrades pull other parts up: at Hull level 3 Generator and Booster are set
				// to 3, at level 4 Gun and Ammo are set to 4.
				if (string.Equals(part, "Hull") && partLevel[part] == 3) {
					partLevel["Generator"] = partLevel[part];
					partLevel["Booster"] = partLevel[part];
				}
				
				if (string.Equals(part, "Hull") && partLevel[part] == 4) {
					partLevel["Gun"] = partLevel[part];
					partLevel["Ammo"] = partLevel[part];
				}
				
				return true;
			} else {
				return false;
			}
		}
		
		private bool UpgradeBinding(string part) {
			if (bindingLevel[part] < Rocket.MaxLevel) {
				bindingLevel[part]++;
				return true;
			} else {
				return false;
			}
		}
		
		public void Save() {
			foreach (string key in pwd.Keys) {
				InsertData(key);
			}
		}
		
		/// <summary>
		/// These properties return the live dictionaries, so callers' changes persist on the next
		/// Save.
		/// </summary>
		public Dictionary<string, int> PartLevel {
			get {
				return partLevel;
			}
		}
		
		public Dictionary<string, float> PartPercent {
			get {
				return partPercent;
			}
		}
		
		public Dictionary<string, int> BindingLevel {
			get {
				return bindingLevel;
			}
		}
		
		public Dictionary<string, float> BindingPercent {
			get {
				return bindingPercent;
			}
		}
	}
}
