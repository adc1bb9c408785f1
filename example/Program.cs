// The start: one short session through the game, printing what the player would see.
using System;
using UnityEngine;

public static class Program
{
	static void Show(string where, System.Collections.Generic.IEnumerable<string> popUps)
	{
		foreach (string text in popUps)
			Console.WriteLine("  [{0}] {1}", where, text.Replace("\n", " "));
	}

	public static int Main()
	{
		Host.Start(null);
		EngineHost.Seconds(1);
		Console.WriteLine("Main menu: coins {0}, launch {1}, {2}, {3}", Host.User.Coins, Host.User.LaunchNumber,
			Host.Text("Ui Camera/Menu/Settings/Sound/Text"), Host.Text("Ui Camera/Menu/Settings/Music/Text"));
		Console.WriteLine("Tap Launch");
		Host.Tap("Ui Camera/Menu/Main/Launch");

		Show("flight", Host.Play(60, "Ui/InfoPopUp", () => Host.Rocket.liftOff));
		Show("flight", Host.Play(30, "Ui/InfoPopUp", () => Host.Rocket.isDead));
		Show("results", Host.Play(30, "Ui/InfoPopUp", () => Host.Find("Ui/Results/Summary/Full") != null));
		Console.WriteLine("Results: {0}, distance {1} miles, coins {2}, combo {3}, awarded {4}",
			Host.Text("Ui/Results/Summary/Full/Launch"), Host.Text("Ui/Results/Summary/Full/Distance/Value"),
			Host.Text("Ui/Results/Summary/Full/Coins/Value"), Host.Text("Ui/Results/Summary/Full/ComboHit/Value"),
			Host.Text("Ui/Results/Summary/Awarded/Value"));
		Console.WriteLine("Coins now {0}, next launch {1}", Host.User.Coins, Host.User.LaunchNumber);
		EngineHost.Quit();
		return EngineHost.Errors.Count == 0 ? 0 : 1;
	}
}
