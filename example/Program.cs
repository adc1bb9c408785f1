// The start: one short session through the game, printing what the player would see. A second
// start goes on from the progress the first one saved.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Each pop-up prints on one line, with its line breaks turned into spaces.
	/// </summary>
	static void Show(IEnumerable<string> popUps)
	{
		foreach (string text in popUps)
			Console.WriteLine("  pop-up: {0}", text.Replace("\n", " "));
	}

	public static int Main()
	{
		// null leaves ROCKET_PREFS as it is. The second of frames that follows lets the menu
		// settle before its texts are read.
		Host.Start(null);
		EngineHost.Seconds(1);
		Console.WriteLine("Main menu: coins {0}, launch {1}, {2}, {3}", Host.User.Coins, Host.User.LaunchNumber,
			Host.Text("Ui Camera/Menu/Settings/Sound/Text"), Host.Text("Ui Camera/Menu/Settings/Music/Text"));
		Console.WriteLine("Tap Launch");
		Host.Tap("Ui Camera/Menu/Main/Launch");

		// The rocket found right after the tap is the one the later lambdas and reads use. Each
		// Play stops at its time limit or as soon as its condition holds.
		Rocket rocket = Host.Rocket;
		Show(Host.Play(60, "Ui/InfoPopUp", () => rocket.liftOff));
		Console.WriteLine("Climbing with UpArrow (boosters) and Space (guns) held");
		// The keys stay held across the next Play until they are set false below.
		EngineHost.SetKey(KeyCode.UpArrow, true);
		EngineHost.SetKey(KeyCode.Space, true);
		Show(Host.Play(5, "Ui/InfoPopUp"));
		Console.WriteLine("  height {0:F0}, boosters {1}, guns {2}, coins picked up {3}, health {4}", rocket.transform.position.y,
			rocket.IsNitroAvailable() ? "fired" : "not fitted yet", rocket.IsAmmoAvailable() ? "fired" : "not fitted yet",
			Host.Find<FlightResults>("Ui/Results").GetCoins(), rocket.health);
		EngineHost.SetKey(KeyCode.UpArrow, false);
		EngineHost.SetKey(KeyCode.Space, false);
		Show(Host.Play(60, "Ui/InfoPopUp", () => rocket.isDead));
		Console.WriteLine("  the rocket hit Ground001 and exploded");
		// Full is found only once it is active, so this waits up to 30 seconds for the results to
		// open.
		Show(Host.Play(30, "Ui/InfoPopUp", () => Host.Find("Ui/Results/Summary/Full") != null));
		Console.WriteLine("Results: {0}, distance {1} miles, coins {2}, combo {3}, awarded {4}",
			Host.Text("Ui/Results/Summary/Full/Launch"), Host.Text("Ui/Results/Summary/Full/Distance/Value"),
			Host.Text("Ui/Results/Summary/Full/Coins/Value"), Host.Text("Ui/Results/Summary/Full/ComboHit/Value"),
			Host.Text("Ui/Results/Summary/Awarded/Value"));
		Console.WriteLine("Paid out: coins {0}, next launch {1}", Host.User.Coins, Host.User.LaunchNumber);

		Console.WriteLine("Tap Menu, then Laboratory");
		// An extra frame follows each tap before the next path is looked up.
		Host.Tap("Ui/Results/Summary/Full/Menu");
		EngineHost.Frame();
		Host.Tap("Ui Camera/Menu/Main/Laboratory");
		EngineHost.Frame();
		Console.WriteLine("Laboratory: coins {0}", Host.Text("Ui Camera/Coins/Value"));
		Host.Tap("Rocket/Meshes/Hull");
		Console.WriteLine("Choose the hull: {0}, upgrade {1}", Host.Text("Ui Camera/Menu/Upgrades/PartUpgrade/Icon/Level").Replace("\n", " "),
			Host.Text("Rocket/Meshes/Hull/Selector/Percent"));
		Console.WriteLine("Hold the upgrade button");
		// The hull level is read before the press. The press is held until coins reach 0 or that
		// level rises, for at most 10 seconds. After the release, 1.5 more seconds collect the
		// pop-ups that follow.
		int level = Host.User.RocketUpgrade.PartLevel["Hull"];
		EngineHost.Press(Host.Find("Ui Camera/Menu/Upgrades/PartUpgrade"));
		Show(Host.Play(10, "Ui Camera/InfoPopUp", () => Host.User.Coins == 0 || Host.User.RocketUpgrade.PartLevel["Hull"] > level));
		EngineHost.Release();
		Show(Host.Play(1.5f, "Ui Camera/InfoPopUp"));
		Console.WriteLine("  hull level {0} at {1:F0} %, coins left {2}", Host.User.RocketUpgrade.PartLevel["Hull"],
			Host.User.RocketUpgrade.PartPercent["Hull"], Host.Text("Ui Camera/Coins/Value"));

		Console.WriteLine("Quit (progress saved)");
		// The exit code is 0 when the engine logged no errors, else 1, after those errors are
		// printed.
		EngineHost.Quit();
		foreach (string error in EngineHost.Errors)
			Console.Error.WriteLine(error);
		return EngineHost.Errors.Count == 0 ? 0 : 1;
	}
}
