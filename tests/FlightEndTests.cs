/*
 * Tests of how a flight ends and what happens on the way: pickups reaching the rocket, hits that
 * break parts and kill it, the camera and sky as the rocket climbs, the results and their payout,
 * and the moon landing. Each test sets the launch number and hull level through the inherited
 * Launch, and Fly then plays until lift-off, so the checks start with the rocket in the air. The
 * tests do not fly to each event. They move the rocket or objects, call Host.Trigger, Host.Hit or
 * SendMessage directly, and then read components, UserData and the popup texts that Host.Play
 * returns. Steps build on each other within a test. A call with no assertion after it still fails
 * the test if a script logs an error, because Fresh.Dispose checks EngineHost.Errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightEndTests : Fresh
{
	/// <summary>
	/// Plays only until the rocket reports liftOff, with 60 as the cap, so the caller gets a rocket
	/// that has just left the pad.
	/// </summary>
	static Rocket Fly(int launch, int hull)
	{
		Launch(launch, hull);
		Host.Play(60, "Ui/InfoPopUp", () => Host.Rocket.liftOff);
		return Host.Rocket;
	}

	/// <summary>
	/// Resolves a single path, so where two parts share a name, as the two fuel tanks do, only one
	/// canister comes back.
	/// </summary>
	static RocketPartCanister First(string part)
	{
		return Host.Find<RocketPartCanister>("Rocket/Meshes/" + part);
	}

	[Fact]
	public void PickupsFillOnlyThePartsTheRocketHas()
	{
		// Through Launch, hull 3 puts Generator and Booster at level 3 but Gun and Ammo at level
		// 1; the ammo box check below depends on that.
		Rocket rocket = Fly(2, 3);
		Collider hull = Host.Find<Collider>("Rocket/ItemCollider");
		Pool pool = Host.Find<Pool>("Pool");
		// A coin from the pool that touches the item collider counts once and goes back to the
		// pool: it is inactive and parented under the pool again.
		GameObject coin = pool.Fetch("Coin");
		Host.Trigger(coin.GetComponent<Collider>(), hull);
		Assert.Equal(1, Host.Find<FlightResults>("Ui/Results").GetCoins());
		Assert.False(coin.activeSelf);
		Assert.Same(pool.transform, coin.transform.parent);

		// Higher up, the scene places items of every kind.
		for (float y = 1000; new[] { "RepairKey", "Nitro", "Fuel", "AmmoBox" }.Any(n => Host.Find("/" + n) == null); y += 300)
		{
			// Climbs in steps of 300 from 1000 until each of the four item kinds exists at the
			// scene root; the two frames at each height give the scene time to place items.
			rocket.transform.position = new Vector3(0, y, 0);
			EngineHost.Frames(2);
		}
		// Starting from 95, one repair key is expected to bring health to exactly 100.
		rocket.health = 95;
		Host.Trigger(Host.Find<Collider>("/RepairKey"), hull);
		Assert.Equal(100, rocket.health);

		RocketPartCanister nitro = First("Generator");
		// The generator is emptied first, so the expected 10 is the whole refill from one nitro
		// box.
		nitro.Burn(nitro.GetMaxAmount());
		GameObject box = Host.Find("/Nitro");
		Host.Trigger(box.GetComponent<Collider>(), hull);
		Assert.Equal(10, nitro.GetCurrentAmount());
		Assert.False(box.activeSelf);

		RocketPartCanister fuel = First("FuelTank");
		// Burning 5 leaves room in the tank, so the fuel pickup's gain of 1 shows in full (checked
		// to 3 decimals).
		fuel.Burn(5);
		float before = fuel.GetCurrentAmount();
		Host.Trigger(Host.Find<Collider>("/Fuel"), hull);
		Assert.Equal(before + 1, fuel.GetCurrentAmount(), 3);

		// No ammo clip at hull 3: the box stays where it is.
		GameObject ammo = Host.Find("/AmmoBox");
		Host.Trigger(ammo.GetComponent<Collider>(), hull);
		Assert.True(ammo.activeSelf);

		// The magnet pulls what is in its range toward the rocket.
		Collider pulled = Host.Find<Collider>("/Fuel");
		// The item is placed 5 to the right of the rocket, so a pull toward the rocket must give
		// it a negative x velocity.
		pulled.transform.position = rocket.transform.position + Vector3.right * 5;
		Host.Find("Rocket/Magnet").SendMessage("OnTriggerStay", pulled);
		Assert.True(pulled.GetComponent<Rigidbody>().velocity.x < 0);
		// Anything else in range is left alone.
		Host.Find("Rocket/Magnet").SendMessage("OnTriggerStay", Host.Find<Collider>("Rocket/Meshes/Hull"));
	}

	[Fact]
	public void HitsBreakPartsAndAtZeroHealthTheRocketExplodes()
	{
		// Hull 1 with the default parts; the extra 2 of play passes the start before the hits.
		Rocket rocket = Fly(2, 1);
		Host.Play(2, "Ui/InfoPopUp");
		Collider wing = Host.Find<Collider>("Rocket/Meshes/Wing");
		// The rock gets a Rigidbody so that Host.Hit has a moving body on the other side of the
		// collision.
		Collider rock = new GameObject("Rock").AddComponent<SphereCollider>();
		rock.gameObject.AddComponent<Rigidbody>();
		Host.Hit(wing, rock, new Vector3(20, 0, 0));
		// Rocket health falls by the hit speed times the hull strength, and wing health by 50
		// times (1 - durability); with durability 0 the wing would drop from 100 to 50.
		Assert.Equal(100 - 20 * rocket.GetHullStrength(), rocket.health, 3);
		Assert.Equal(100 - 50 * (1 - wing.GetComponent<RocketPartBase>().durability), wing.GetComponent<RocketPartBase>().health, 3);

		// A second, harder hit breaks the wing off. It loses its parent and keeps its smoke and
		// shard effects as children, the popup shows the loss, and steering falls from the 60 seen
		// with the wing to 45.
		Host.Hit(wing, rock, new Vector3(40, 0, 0));
		Assert.Null(wing.transform.parent);
		Assert.NotNull(wing.transform.Find("SmokeAndFire"));
		Assert.NotNull(wing.transform.Find("ShardsBurst"));
		Assert.Contains("Wing\nLOST!", Host.Play(2, "Ui/InfoPopUp"));
		Assert.Equal(45, rocket.GetSteer(), 3);

		foreach (RocketPartBase tank in Host.Find("Rocket/Meshes").GetComponentsInChildren<RocketPartCanister>().Where(c => c.name == "FuelTank").ToList())
			tank.Damage(1e6f);
		// With every fuel tank destroyed, the fuel gauge is gone and the engine's light is
		// switched off.
		Assert.Null(Host.Find("Ui/Info/Fuel"));
		Assert.False(Host.Find("Rocket/Meshes/Engine").GetComponentInChildren<Light>().enabled);

		// A strong downward hit on the hull kills the rocket. After that, no part except the one
		// named Heat may still have a parent under Meshes.
		Host.Hit(Host.Find<Collider>("Rocket/Meshes/Hull"), rock, new Vector3(0, -500, 0));
		Assert.True(rocket.isDead);
		Assert.Equal(0, Host.Find("Rocket/Meshes").transform.GetComponentsInChildren<RocketPartBase>().Count(p => p.transform.parent != null && p.name != "Heat"));
		// Death slows time: below half speed after 1.2. The failure popup may appear in either
		// play window, so both are searched. After 10 more, timeScale is back at 1.
		List<string> shown = Host.Play(1.2f, "Ui/InfoPopUp");
		Assert.True(Time.timeScale < 0.5f);
		Assert.Contains("Mission\nFailed!", shown.Concat(Host.Play(3, "Ui/InfoPopUp")));
		Host.Play(10, "Ui/InfoPopUp");
		Assert.Equal(1, Time.timeScale, 3);
	}

	[Fact]
	public void TheCameraFollowsAndTheSkyChangesWithHeight()
	{
		UserData user = Host.User;
		// Window level 4 is set before Fly because Launch loads the scene and leaves the Window
		// level as it is.
		user.RocketUpgrade.PartLevel["Window"] = 4;
		Rocket rocket = Fly(2, 3);
		Transform camera = Host.Find("CameraMain").transform;
		Host.Play(3, "Ui/InfoPopUp");
		// The camera matches the rocket's x and stays behind it (negative z) at a distance between
		// the view scope's min and the rocket's max view distance.
		Assert.Equal(rocket.transform.position.x, camera.position.x, 3);
		Assert.InRange(-camera.position.z, rocket.viewScope.min, rocket.GetMaxViewDistance());
		// A scope made without a curve runs straight from min to max.
		Assert.Equal(15, new TwoValuesCurved(10, 20).GetValueAt(0.5f));

		// The vertical lead grows with the window level: 25 at level 4.
		rocket.GetComponent<Rigidbody>().velocity = new Vector3(0, 200, 0);
		// After 300 frames at a steady 200 upward the lead has settled. The velocity is set once
		// more just before the measured frame, and the lead must lie between 20 and just over 25.
		EngineHost.Frames(300);
		rocket.GetComponent<Rigidbody>().velocity = new Vector3(0, 200, 0);
		EngineHost.Frame();
		Assert.InRange(camera.position.y - rocket.transform.position.y, 20, 25.1f);

		Color low = RenderSettings.ambientLight;
		float dark = Host.Find<Renderer>("Foreground").material.color.r;
		// At 7000 with no motion, half a unit of play must darken the ambient light and the
		// foreground colour and lift the background camera above 800.
		rocket.transform.position = new Vector3(0, 7000, 0);
		rocket.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Host.Play(0.5f, "Ui/InfoPopUp");
		Assert.True(RenderSettings.ambientLight.r < low.r);
		Assert.True(Host.Find<Renderer>("Foreground").material.color.r < dark);
		Assert.True(Host.Find("CameraBackground").transform.position.y > 800);

		// At night the windows' light cones burn the generators' charge.
		RocketPartCanister generator = Host.Find<RocketPartCanister>("Rocket/Meshes/Generator");
		// At that height the window's light cone exists and the generator's charge drops within
		// one unit of play.
		float charge = generator.GetCurrentAmount();
		Host.Play(1, "Ui/InfoPopUp");
		Assert.True(Host.Find("Rocket/Meshes/Window/LightCone") != null);
		Assert.True(generator.GetCurrentAmount() < charge);

		Light sun = Host.Find<Light>("Directional Light");
		float intensity = sun.intensity;
		// A thunder strike raises the sun's intensity above 1.5 times its level on the next frame,
		// and after 0.5 it is back at the old value.
		Host.Find<Game>("Game").ThunderStruck();
		EngineHost.Frame();
		Assert.True(sun.intensity > intensity * 1.5f);
		Host.Play(0.5f, "Ui/InfoPopUp");
		Assert.Equal(intensity, sun.intensity, 3);

		// Fast forward flight heats the hull.
		for (int i = 0; i < 120; i++)
		{
			// The velocity is reset along the rocket's up axis on each of the 120 frames so that
			// it stays at 150; the hull's heat overlay must then show some alpha.
			rocket.GetComponent<Rigidbody>().velocity = rocket.transform.up * 150;
			EngineHost.Frame();
		}
		Assert.True(Host.Find<Renderer>("Rocket/Meshes/Hull/Heat").material.color.a > 0);
	}

	[Fact]
	public void ResultsPayOutOnceAndRecordsAreShownAfterTheFirstLaunch()
	{
		// A stored record of 1000 on launch 2 leads to "New record!" as the first end message,
		// while the next test expects none on launch 1.
		Host.User.RecordDistance = 1000;
		Rocket rocket = Fly(2, 1);
		FlightResults results = Host.Find<FlightResults>("Ui/Results");
		List<string> shown = Host.Play(3.5f, "Ui/InfoPopUp");
		// Two coins and a combo of 3 are fed straight to the results, so the summary can be
		// checked against known counts.
		results.AddCoin();
		results.AddCoin();
		results.SetComboHit(3);
		shown.AddRange(Host.Play(60, "Ui/InfoPopUp", () => Host.Find("Ui/Results/Summary/Full") != null));
		int distance = results.GetDistance();
		// Uses integer division, so for example a distance of 2500 gives (2 + 2) * 3 = 12 coins.
		int award = (distance / 1000 + 2) * 3;
		// "Lift off!" is filtered out, so the comparison covers only the end sequence, in this
		// exact order.
		Assert.Equal(new[] { "New record!", "Out of fuel!", "Mission\nFailed!", string.Format("Distance\n{0} miles", distance),
			"Collected\n2 coins", "Combo Hit\nx 3" }, shown.Where(s => s != "Lift off!"));
		Assert.Equal("+" + award, Host.Text("Ui/Results/Summary/Awarded/Value"));
		Assert.Equal("Launch 2", Host.Text("Ui/Results/Summary/Full/Launch"));
		Host.Play(5, "Ui/InfoPopUp");
		// After the summary, the award is added to the user's coins.
		Assert.Equal(award, Host.User.Coins);

		Restart();
		// A new run on the same prefs file must still have the award paid once, the flown distance
		// as the record, and a launch number that has moved from 2 to 3.
		Assert.Equal(new[] { award, distance, 3 }, new[] { Host.User.Coins, Host.User.RecordDistance, Host.User.LaunchNumber });
	}

	[Fact]
	public void TheFirstLaunchShowsNoRecord()
	{
		Fly(1, 1);
		Assert.DoesNotContain("New record!", Host.Play(60, "Ui/InfoPopUp", () => Host.Rocket.isDead));
	}

	[Fact]
	public void ReachingTheMoonLandsAndThanksThePlayer()
	{
		Rocket rocket = Fly(5, 1);
		// Putting the rocket at the world height is enough for the MoonLanding level to be loaded
		// within one unit of play.
		rocket.transform.position = new Vector3(0, BuildScene.worldHeight, 0);
		Host.Play(1, "Ui/InfoPopUp");
		Assert.Equal("MoonLanding", EngineHost.LoadedLevel);
		Transform camera = Host.Find("Main Camera").transform;
		float high = camera.position.y;
		// Plays the landing until "Ui Camera" appears; the camera must have come down, and the
		// closing text uses the launch count of 5 set through Fly.
		List<string> shown = Host.Play(10, "Main Camera/InfoPopUp", () => Host.Find("Ui Camera") != null);
		Assert.True(camera.position.y < high);
		Assert.Contains("Mission\nSuccess!", shown);
		Assert.StartsWith("It took you 5 launches", Host.Text("Ui Camera/Text"));
	}
}
