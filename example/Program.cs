// The start: one short session through the game, printing what the player would see.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		Host.Start(null);
		EngineHost.Seconds(2);
		Console.WriteLine("Main menu: coins {0}, launch {1}, {2}, {3}", Host.User.Coins, Host.User.LaunchNumber,
			Host.Text("Ui Camera/Menu/Settings/Sound/Text"), Host.Text("Ui Camera/Menu/Settings/Music/Text"));
		EngineHost.Quit();
		return EngineHost.ErrorCount == 0 ? 0 : 1;
	}
}
