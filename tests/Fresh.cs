using System;
using System.IO;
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

	public void Dispose()
	{
		File.Delete(prefs);
		Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
	}
}
