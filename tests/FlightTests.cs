/*
 * Tests of a flight from the launch scene to just after lift-off: the tutorial and countdown
 * popups, fuel tanks burned one after another, steering that depends on the wing, boosters fed by
 * nitro, and guns that use ammo and aim. Launch, inherited from Fresh, sets the launch number and
 * hull level and loads the scene. LiftOff then plays until the rocket lifts off and returns the
 * popup texts it saw, so the tests can compare whole sequences. Canisters gives every direct child
 * of Rocket/Meshes with a given name, in child order. The tests drive input by holding keys
 * through Host.Key or EngineHost.SetKey, or by setting touches after switching the platform to
 * IPhonePlayer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests : Fresh
{
	static List<string> LiftOff()
	{
		return Host.Play(60, "Ui/InfoPopUp", () => Host.Rocket.liftOff);
	}

	/// <summary>
	/// Unlike a path lookup, which finds one child, this returns all matching direct children, so
	/// both fuel tanks can be checked, in the order they sit under Meshes.
	/// </summary>
	static List<RocketPartCanister> Canisters(string part)
	{
		Transform meshes = Host.Find("Rocket/Meshes").transform;
		return Enumerable.Range(0, meshes.childCount).Select(i => meshes.GetChild(i)).Where(t => t.name == part)
			.Select(t => t.GetComponent<RocketPartCanister>()).ToList();
	}

	[Fact]
	public void TheFirstLaunchTeachesThenCountsDownAndLiftsOff()
	{
		Rocket rocket = Launch(1, 1);
		Game game = Host.Find<Game>("Game");
		// The game time lies in 6 to 19, and the background colour is the day gradient at (time -
		// 6) / 13; for example, time 12.5 reads the gradient at 0.5.
		Assert.InRange(game.time, 6, 19);
		Color expected = game.dayTimeColor.Evaluate((game.time - 6) / 13);
		Assert.Equal(expected, Host.Find<Renderer>("Background").sharedMaterial.color);

		List<string> shown = LiftOff();
		// On launch 1 the mission and steering tutorial comes before the launch number and the
		// countdown.
		Assert.Equal(new[] { "Your Mission", "Reach\nthe Moon", "To steer\nthe rocket", "Tilt\nyour device", "Are you\nReady?",
			"Launch 1", "3", "2", "1", "Lift off!" }, shown);
		// Each AudioMgr source stands for a sound that was asked for.
		Assert.Contains(Host.Find("Global/AudioMgr").GetComponents<AudioSource>(), s => s.clip.name == "EngineStart");
		Assert.Contains(Host.Find("Global/AudioMgr").GetComponents<AudioSource>(), s => s.clip.name == "Beep");
		// Gravity is on once the rocket has lifted off, and after one more unit of play it must be
		// rising.
		Assert.True(rocket.GetComponent<Rigidbody>().useGravity);
		Host.Play(1, "Ui/InfoPopUp");
		Assert.True(rocket.GetComponent<Rigidbody>().velocity.y > 0);
	}

	[Fact]
	public void HintsForBoostersAndGunsShowOnce()
	{
		Launch(3, 4);
		// Launch 3 with hull 4 raises Booster to 3 and Gun to 4, so a hint for each new part comes
		// before the countdown.
		Assert.Equal(new[] { "Booster\nAdded", "Left side\nof the screen", "Activates it", "Gun\nAdded", "Right side\nof the screen", "Activates it",
			"Launch 3", "3", "2", "1", "Lift off!" }, LiftOff());
		// Loading again with the same user repeats only the countdown, because the hints have
		// already been shown.
		Host.Load("Loading");
		Assert.Equal(new[] { "Launch 3", "3", "2", "1", "Lift off!" }, LiftOff());
	}

	[Fact]
	public void EnginesBurnTheTanksInTurnAndSteeringFollowsTheWings()
	{
		Rocket rocket = Launch(2, 1);
		LiftOff();
		List<RocketPartCanister> tanks = Canisters("FuelTank");
		// The two tanks are burned in turn: after 2 of play the first is below its maximum and the
		// second is still full.
		Assert.Equal(2, tanks.Count);
		Host.Play(2, "Ui/InfoPopUp");
		Assert.True(tanks[0].GetCurrentAmount() < tanks[0].GetMaxAmount());
		Assert.Equal(tanks[1].GetMaxAmount(), tanks[1].GetCurrentAmount());
		Assert.True(Host.Find<HealthBarController>("Ui/Info/Fuel/Bar").health < 100);
		Assert.InRange(rocket.speed, 1, 30);
		// The distance shown follows the rocket's height scaled from the world height to 238855,
		// and it may lag behind that value by up to 30.
		Assert.InRange(Host.Find<FlightResults>("Ui/Results").GetDistance() - rocket.transform.position.y / BuildScene.worldHeight * 238855, -30, 1);

		Host.Key(KeyCode.RightArrow, 30);
		// Holding the right arrow for 30 turns the rocket to a z angle of about 330. With the wing
		// attached, steer is 60; once the wing is destroyed it is 45.
		Assert.InRange(rocket.transform.eulerAngles.z, 325, 335);
		Assert.Equal(60, rocket.GetSteer(), 3);
		Host.Find<RocketPartBase>("Rocket/Meshes/Wing").Damage(1000);
		Assert.Equal(45, rocket.GetSteer(), 3);

		// Emptying both tanks must bring up "Out of fuel!" within 3 of play.
		tanks[0].Burn(1000);
		tanks[1].Burn(1000);
		Assert.Contains("Out of fuel!", Host.Play(3, "Ui/InfoPopUp"));
	}

	[Fact]
	public void BoostersRunOnNitroWhileHeld()
	{
		Rocket rocket = Launch(2, 3);
		LiftOff();
		float cruise = rocket.GetMaxSpeed();
		EngineHost.SetKey(KeyCode.UpArrow, true);
		Host.Play(1, "Ui/InfoPopUp");
		Assert.True(rocket.areBoostersEnabled());
		// While the up arrow is held, the boosters are on and the top speed rises by 2 * (10 +
		// 20/3) ≈ 33.333. They also use generator charge and show their flame.
		Assert.Equal(cruise + 2 * (10 + 20 / 3f), rocket.GetMaxSpeed(), 3);
		Assert.True(Canisters("Generator")[0].GetCurrentAmount() < Canisters("Generator")[0].GetMaxAmount());
		Assert.True(Host.Find("Rocket/Meshes/Booster/BoosterFlame").activeSelf);
		EngineHost.SetKey(KeyCode.UpArrow, false);
		Host.Play(0.1f, "Ui/InfoPopUp");
		Assert.False(rocket.areBoostersEnabled());

		// On IPhonePlayer, touches replace keys: a touch at x 100 turns the boosters on.
		EngineHost.SetPlatform(RuntimePlatform.IPhonePlayer);
		EngineHost.SetTouches(new Vector2(100, 300));
		Host.Play(0.1f, "Ui/InfoPopUp");
		Assert.True(rocket.areBoostersEnabled());
		// The boost touch let go while a shooting touch stays.
		EngineHost.SetTouches(new Vector2(1000, 300));
		Host.Play(0.1f, "Ui/InfoPopUp");
		Assert.False(rocket.areBoostersEnabled());
		// With every generator emptied and no touches, the boosters stay off.
		foreach (RocketPartCanister nitro in Canisters("Generator"))
			nitro.Burn(1000);
		EngineHost.SetTouches();
		Host.Play(0.1f, "Ui/InfoPopUp");
		Assert.False(rocket.areBoostersEnabled());
	}

	[Fact]
	public void GunsFireInTurnWhileAmmoLastsAndAim()
	{
		// Hull 4 brings Gun and Ammo to level 4, so there is a gun and an ammo canister.
		Rocket rocket = Launch(2, 4);
		LiftOff();
		RocketPartCanister ammo = Canisters("Ammo")[0];
		float full = ammo.GetCurrentAmount();
		Transform barrel = Host.Find("Rocket/Meshes/Gun/Barrel").transform;
		Vector3 ready = barrel.localPosition;
		// One press of Space moves the barrel, spends exactly one round, plays the laser sound and
		// spawns a bullet.
		Host.Key(KeyCode.Space, 1);
		Assert.NotEqual(ready, barrel.localPosition);
		Assert.Equal(full - 1, ammo.GetCurrentAmount());
		Assert.True(Playing("Laser001"));
		Assert.NotNull(Host.Find("Bullet"));

		// Holding a touch on the right side for 1 of play keeps firing and spends more than two
		// rounds.
		EngineHost.SetTouches(new Vector2(1000, 300));
		Host.Play(1, "Ui/InfoPopUp");
		EngineHost.SetTouches();
		Assert.True(ammo.GetCurrentAmount() < full - 2);
		// Once the ammo is empty and half a unit has passed, Space plays the click sound instead.
		ammo.Burn(1000);
		Host.Play(0.5f, "Ui/InfoPopUp");
		Host.Key(KeyCode.Space, 1);
		Assert.True(Playing("Click"));

		Transform spawn = Host.Find("Rocket/Meshes/Gun/Barrel/SpawnPoint").transform;
		// A box on the Targetable layer is placed 20 along the barrel's up axis from the spawn
		// point; after one frame the aim cross must lie within 1 of the box's centre.
		GameObject target = new GameObject("Target");
		target.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
		target.layer = LayerMask.NameToLayer("Targetable");
		target.transform.position = spawn.position + spawn.up * 20;
		EngineHost.Frame();
		Transform cross = Host.Find("Rocket/AimCross").transform;
		Assert.InRange(Vector3.Distance(cross.position, target.transform.position), 0, 1);
	}
}
