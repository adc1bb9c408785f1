/*
 * Checks that user progress and audio settings survive a quit and a restart. Also checks that the
 * encryption helper round-trips a value and reports failure, with an empty result, for a wrong
 * password, for text that is not base64 and for an empty text.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : Fresh
{
	[Fact]
	public void ProgressIsKeptAcrossRuns()
	{
		UserData user = Host.User;
		Assert.Equal(new[] { 0, 0, 1 }, new[] { user.Coins, user.RecordDistance, user.LaunchNumber });
		foreach (string part in user.RocketUpgrade.PartLevel.Keys)
		{
			Assert.Equal(1, user.RocketUpgrade.PartLevel[part]);
			Assert.Equal(1, user.RocketUpgrade.BindingLevel[part]);
			Assert.Equal(0, user.RocketUpgrade.PartPercent[part]);
		}

		user.Coins = 1234;
		user.RecordDistance = 5678;
		user.LaunchNumber = 3;
		user.RocketUpgrade.PartLevel["Engine"] = 4;
		user.RocketUpgrade.BindingPercent["Wing"] = 37.5f;
		Global global = Host.Find<Global>("Global");
		global.AudioMgr.EnableSound = false;
		EngineHost.Quit();

		Restart();
		user = Host.User;
		Assert.Equal(new[] { 1234, 5678, 3 }, new[] { user.Coins, user.RecordDistance, user.LaunchNumber });
		Assert.Equal(4, user.RocketUpgrade.PartLevel["Engine"]);
		Assert.Equal(37.5f, user.RocketUpgrade.BindingPercent["Wing"]);
		Assert.False(Host.Find<Global>("Global").AudioMgr.EnableSound);
		// Music was never touched in this run, so it must come back on while sound stays off.
		Assert.True(Host.Find<Global>("Global").AudioMgr.EnableMusic);
	}

	[Fact]
	public void DecryptionFailsSafelyOnWrongPasswordOrForeignText()
	{
		DESEncryption des = new DESEncryption();
		string cipher = des.Encrypt("42", "right");
		string plain;
		Assert.True(des.TryDecrypt(cipher, "right", out plain));
		Assert.Equal("42", plain);

		// The real cipher is tried with the wrong password and the other two texts with the right
		// one. Each must return false and leave plain empty rather than holding the earlier "42".
		foreach (string text in new[] { cipher, "not base64 at all", "" })
		{
			Assert.False(des.TryDecrypt(text, text == cipher ? "wrong" : "right", out plain));
			Assert.Equal(string.Empty, plain);
		}
	}
}
