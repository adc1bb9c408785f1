/*
 * Drives the main menu scene through the test host with taps on UI paths, key presses and
 * simulated seconds, then checks menu state, sounds, saved settings and the rocket on display. In
 * each test that restarts, a quit comes first, so values set in one run can be read back in the
 * next. Checks on sounds go through the Playing helper, and checks on positions and scales go
 * through the scene's transforms.
 */
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;

public class MainMenuTests : Fresh
{
	[Fact]
	public void SelectorsScrollPushAndAnswerTheBackButton()
	{
		// The starting local position is kept so that the slide to Settings and the later return
		// can be checked as exact offsets.
		Transform menu = Host.Find("Ui Camera/Menu").transform;
		Vector3 start = menu.localPosition;
		Host.Tap("Ui Camera/Menu/Main/Settings");
		Assert.True(Playing("Swoop"));
		// 2.1 seconds covers the swoop. After it the menu reports Settings as active and sits 20
		// units left of where it started.
		EngineHost.Seconds(2.1f);
		Assert.Equal("Settings", menu.GetComponent<Menu>().GetActiveMenu());
		Assert.Equal(start + new Vector3(-20, 0, 0), menu.localPosition);

		// Tapping the Main screen's Settings button again while Settings shows plays a click and
		// pulses the Settings screen above scale 1. Half a second later it is back at 1.
		Host.Tap("Ui Camera/Menu/Main/Settings");
		Assert.True(Playing("Click"));
		Assert.True(menu.Find("Settings").localScale.x > 1);
		EngineHost.Seconds(0.5f);
		Assert.Equal(1, menu.Find("Settings").localScale.x);

		// Escape reaches only the back button on the screen that shows.
		Host.Key(KeyCode.Escape, 1);
		EngineHost.Seconds(2.1f);
		Assert.Equal("Main", menu.GetComponent<Menu>().GetActiveMenu());
		Assert.Equal(start, menu.localPosition);
		Assert.Equal(1, menu.Find("Main").localScale.x);
	}

	[Fact]
	public void SoundAndMusicSwitchAndAreRestoredOnTheNextStart()
	{
		Host.Tap("Ui Camera/Menu/Settings/Sound");
		Host.Tap("Ui Camera/Menu/Settings/Music");
		Assert.Equal("Sound OFF", Host.Text("Ui Camera/Menu/Settings/Sound/Text"));
		Assert.Equal("Music OFF", Host.Text("Ui Camera/Menu/Settings/Music/Text"));
		Assert.False(Playing("Music001"));
		// With sound off, a direct PlaySound call must also stay silent, not just the menu
		// buttons.
		Host.Find<Global>("Global").AudioMgr.PlaySound("Click");
		Assert.False(Playing("Click"));

		Host.Tap("Ui Camera/Menu/Settings/Music");
		Assert.Equal("Music ON", Host.Text("Ui Camera/Menu/Settings/Music/Text"));
		Assert.True(Playing("Music001"));
		// Music is switched back off before quitting, so the restart has to restore the last state
		// rather than the first one set.
		Host.Tap("Ui Camera/Menu/Settings/Music");
		EngineHost.Quit();

		Restart();
		Assert.Equal("Sound OFF", Host.Text("Ui Camera/Menu/Settings/Sound/Text"));
		Assert.Equal("Music OFF", Host.Text("Ui Camera/Menu/Settings/Music/Text"));
		Assert.False(Playing("Music001"));
	}

	[Fact]
	public void LeavingTheMenuKeepsOneGlobal()
	{
		GameObject global = Host.Find("Global");
		Host.Tap("Ui Camera/Menu/Main/Launch");
		Assert.Equal("Loading", EngineHost.LoadedLevel);
		Host.Load("MainMenu");
		Host.Tap("Ui Camera/Menu/Main/Laboratory");
		Assert.Equal("Laboratory", EngineHost.LoadedLevel);
		// The reload goes straight through Application.LoadLevel, not the host, and the first
		// Global must still be the one found afterwards.
		Application.LoadLevel("MainMenu");
		EngineHost.Frame();
		// The copy the reload brings is out of sight before its first frame.
		Assert.Single(Object.FindObjectsOfType<Global>());
		EngineHost.Frame();
		Assert.Same(global, Host.Find("Global"));
		Assert.Equal(1, EngineHost.CountObjects("Global"));

		Host.Tap("Ui Camera/Menu/About/Link");
		Assert.Equal("http://www.google.com/", EngineHost.OpenedUrls.Single());
		// Coins set just before Exit must be stored by that quit, because the restart reads them
		// back as 77.
		Host.User.Coins = 77;
		Host.Tap("Ui Camera/Menu/Main/Exit");
		Assert.True(EngineHost.HasQuit);
		Restart();
		Assert.Equal(77, Host.User.Coins);
	}

	[Fact]
	public void TheShopAddsCoinsOnlyWhenPaid()
	{
		Host.Tap("Ui Camera/Menu/Shop/coins_6");
		Assert.Equal(0, Host.User.Coins);

		// Until the store is set to pay, a purchase tap leaves coins at 0. After that, coins_1
		// adds 250 and coins_6 adds 10000, which gives 10250.
		OpenIAB.SetStorePaysForTest(true);
		Host.Tap("Ui Camera/Menu/Shop/coins_1");
		Assert.Equal(250, Host.User.Coins);
		Host.Tap("Ui Camera/Menu/Shop/coins_6");
		Assert.Equal(10250, Host.User.Coins);
	}

	[Fact]
	public void StartUpStartsAnalyticsMusicAndKeepsTheScreenOn()
	{
		GoogleAnalyticsV3 analytics = Host.Find<GoogleAnalyticsV3>("Global/GoogleAnalytics");
		Assert.True(analytics.sessionStarted);
		Assert.Single(analytics.screens);
		Assert.True(Playing("Music001"));
		Assert.Equal(0.5f, Host.Find("Global/AudioMgr").GetComponents<AudioSource>().Single(s => s.clip.name == "Music001").volume);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
	}

	[Fact]
	public void TheMenuRocketIsBuiltFromTheSavedLevelsWithAFrozenPlume()
	{
		Transform meshes = Host.Find("Rocket/Meshes").transform;
		Assert.Null(meshes.Find("Gun"));
		ParticleSystem smoke = meshes.Find("Engine/Fumes/Smoke").GetComponent<ParticleSystem>();
		// The expected speed works out as Lerp(2, 5, 1/7) = 2 + 3/7 ≈ 2.4286, doubled to ≈ 4.8571,
		// and is compared to four decimal places.
		Assert.Equal(2 * Mathf.Lerp(5 * 0.4f, 5, 1 / 7f), smoke.startSpeed, 4);
		// The freeze holds the plume at a random point, not at the default pause of 1 s.
		Assert.NotEqual(1.0f, smoke.time);
		Assert.InRange(smoke.time, 0, 10000);

		// At default levels there is no Gun mesh. Raising Hull and Gun to 4 and restarting gives
		// two children named Gun.
		Host.User.RocketUpgrade.PartLevel["Hull"] = 4;
		Host.User.RocketUpgrade.PartLevel["Gun"] = 4;
		EngineHost.Quit();
		Restart();
		meshes = Host.Find("Rocket/Meshes").transform;
		Assert.Equal(2, Enumerable.Range(0, meshes.childCount).Count(i => meshes.GetChild(i).name == "Gun"));
	}
}
