/*
 * Holds the nine part upgrade levels that Rocket reads through the read-only upgrade properties.
 * When fetchFromUserData is set, Prepare overwrites them with the player's saved PartLevel values.
 * Subclasses implement Setup, which Rocket.Start calls right after Prepare.
 */
using UnityEngine;

public abstract class RocketController : MonoBehaviour
{
	/// <summary>
	/// Kept equal to Rocket.MaxLevel and used here only as the Range upper bound.
	/// </summary>
	const int MaxLevel = 7;

	public bool fetchFromUserData;
	/// <summary>
	/// Rocket.Start passes itself in after the controller has been parented to it.
	/// </summary>
	public abstract void Setup(Rocket rocket);

	/// <summary>
	/// Levels run 1..MaxLevel, matching Rocket.GetRescaledUpgradeFactor, which maps level 1 to 0
	/// and level 7 to 1.
	/// </summary>
	[Range(1, MaxLevel)] public int hull = 1;
	[Range(1, MaxLevel)] public int window = 1;
	[Range(1, MaxLevel)] public int engine = 1;
	[Range(1, MaxLevel)] public int fuelTank = 1;
	[Range(1, MaxLevel)] public int generator = 1;
	[Range(1, MaxLevel)] public int wing = 1;
	[Range(1, MaxLevel)] public int booster = 1;
	[Range(1, MaxLevel)] public int ammo = 1;
	[Range(1, MaxLevel)] public int gun = 1;

	public int upgradeHull { get { return hull; } }
	public int upgradeWindow { get { return window; } }
	public int upgradeEngine { get { return engine; } }
	public int upgradeFuelTank { get { return fuelTank; } }
	public int upgradeGenerator { get { return generator; } }
	public int upgradeWing { get { return wing; } }
	public int upgradeBooster { get { return booster; } }
	public int upgradeAmmo { get { return ammo; } }
	public int upgradeGun { get { return gun; } }

	public void Prepare()
	{
		// When the flag is off, the Inspector values are kept. Range limits only the Inspector
		// slider, so saved levels pass through unclamped.
		if (!fetchFromUserData)
		{
			return;
		}

		UserData user = GameObject.Find("Global").GetComponent<Global>().UserData;
		hull = user.RocketUpgrade.PartLevel["Hull"];
		window = user.RocketUpgrade.PartLevel["Window"];
		engine = user.RocketUpgrade.PartLevel["Engine"];
		fuelTank = user.RocketUpgrade.PartLevel["FuelTank"];
		generator = user.RocketUpgrade.PartLevel["Generator"];
		wing = user.RocketUpgrade.PartLevel["Wing"];
		booster = user.RocketUpgrade.PartLevel["Booster"];
		ammo = user.RocketUpgrade.PartLevel["Ammo"];
		gun = user.RocketUpgrade.PartLevel["Gun"];
	}
}
