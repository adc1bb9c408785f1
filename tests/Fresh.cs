using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh with its own prefs file, and fails when a script logged an
// error.
public abstract class Fresh : IDisposable
{
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "rocket-test-" + Guid.NewGuid() + ".txt");

	protected Fresh()
	{
		Host.Start(prefs);
	}

	// A new run of the game on the same prefs file.
	protected void Restart()
	{
		Host.Start(prefs);
	}

	// The flight, with the hull at the given level and the parts that come with it.
	protected static Rocket Launch(int launch, int hull)
	{
		UserData user = Host.User;
		user.LaunchNumber = launch;
		user.RocketUpgrade.PartLevel["Hull"] = hull;
		foreach (string part in new[] { "Generator", "Booster" })
			user.RocketUpgrade.PartLevel[part] = hull >= 3 ? 3 : 1;
		foreach (string part in new[] { "Gun", "Ammo" })
			user.RocketUpgrade.PartLevel[part] = hull >= 4 ? 4 : 1;
		Host.Load("Loading");
		return Host.Rocket;
	}

	protected static bool Playing(string clip)
	{
		return Host.Find("Global/AudioMgr").GetComponents<AudioSource>().Any(s => s.clip.name == clip && s.isPlaying);
	}

	public void Dispose()
	{
		File.Delete(prefs);
		Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
	}
}
