/*
 * Tests of the laboratory scene, where tapping a part mesh selects it, holding an upgrade button
 * spends coins on part or binding levels, dragging spins the rocket, and an intro blocks
 * everything on the first visit. Enter sets the launch number and coins before loading the scene,
 * and Choose taps a part under Rocket/Meshes. Levels and coins are read from Host.User and from
 * the on-screen texts, and the button-hold tests advance time one frame at a time with
 * EngineHost.Frames, so amounts per frame can be checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LaboratoryTests : Fresh
{
	// The laboratory after the intro has been seen.
	void Enter(int coins)
	{
		// Launch number 2 is what skips the intro; the last test loads without Enter and gets the
		// intro.
		Host.User.LaunchNumber = 2;
		Host.User.Coins = coins;
		Host.Load("Laboratory");
	}

	static void Choose(string part)
	{
		Host.Tap("Rocket/Meshes/" + part);
	}

	const string Panel = "Ui Camera/Menu/Upgrades/";

	[Fact]
	public void ChoosingAPartShowsItsSelectorAndPanel()
	{
		Enter(0);
		Transform panel = Host.Find("Ui Camera/Menu/Upgrades").transform;
		// Before any choice, both upgrade panels exist but are inactive, and each part's selector
		// shows its label.
		Assert.False(panel.Find("PartUpgrade").gameObject.activeSelf);
		Assert.False(panel.Find("BindingUpgrade").gameObject.activeSelf);
		Assert.Equal("Fuel\nTank", Host.Text("Rocket/Meshes/FuelTank/Selector/Text"));
		Assert.Equal("Wing", Host.Text("Rocket/Meshes/Wing/Selector/Text"));

		Choose("Hull");
		Assert.Equal("Hull", PartUpgrade.CurrentSelection);
		Assert.Equal("0%", Host.Text("Rocket/Meshes/Hull/Selector/Percent"));
		Assert.Null(Host.Find("Rocket/Meshes/Wing/Selector/Percent"));
		Assert.Equal("Lv.\n1", Host.Text(Panel + "PartUpgrade/Icon/Level"));
		// Host.Find gives null for the panel that Transform.Find found inactive above, so this
		// checks that the binding panel stays hidden for the hull. The Wing choice next shows it.
		Assert.Null(Host.Find(Panel + "BindingUpgrade"));

		Choose("Wing");
		Assert.NotNull(Host.Find(Panel + "BindingUpgrade"));
		Assert.Equal("Lv.\n1", Host.Text(Panel + "BindingUpgrade/Icon/Level"));
	}

	[Fact]
	public void HoldingThePartButtonSpendsCoinsUpToTheTopLevel()
	{
		Enter(10000);
		Choose("Hull");
		EngineHost.Press(Host.Find(Panel + "PartUpgrade"));
		// Holding the button for 30 frames costs 30 coins and adds 30 percent to the hull, which
		// is 1 coin and 1 percent per frame at this level.
		EngineHost.Frames(30);
		Assert.Equal(9970, Host.User.Coins);
		Assert.Equal("9970", Host.Text("Ui Camera/Coins/Value"));
		Assert.Equal(30, Host.User.RocketUpgrade.PartPercent["Hull"], 3);
		Assert.True(Playing("Upgrade"));

		while (Host.User.RocketUpgrade.PartLevel["Hull"] == 1)
			EngineHost.Frame();
		// One frame after level 2 is reached, the popup and the panel show the new level, and
		// Meshes sits at local y -1.
		EngineHost.Frame();
		Assert.Equal("Hull\nLevel 2", Host.Text("Ui Camera/InfoPopUp"));
		Assert.Equal("Lv.\n2", Host.Text(Panel + "PartUpgrade/Icon/Level"));
		Assert.Equal(-1, Host.Find("Rocket/Meshes").transform.localPosition.y, 3);

		// 600 more frames take the hull to level 7. Generator, Booster, Gun and Ammo are raised
		// with it, the gun appears, the whole run costs between 2100 and 2300 coins, and at the
		// top the button is removed and its sound stops.
		EngineHost.Frames(600);
		UserData.RocketUpgrades upgrades = Host.User.RocketUpgrade;
		Assert.Equal(7, upgrades.PartLevel["Hull"]);
		Assert.Equal(new[] { 3, 3, 4, 4 }, new[] { upgrades.PartLevel["Generator"], upgrades.PartLevel["Booster"], upgrades.PartLevel["Gun"], upgrades.PartLevel["Ammo"] });
		Assert.NotNull(Host.Find("Rocket/Meshes/Gun"));
		int left = Host.User.Coins;
		Assert.InRange(left, 10000 - 2300, 10000 - 2100);
		Assert.Null(Host.Find(Panel + "PartUpgrade"));
		Assert.False(Playing("Upgrade"));

		// The hidden button never got the release; the next press is on another part.
		Choose("Engine");
		EngineHost.Frames(60);
		// Holding on after the hidden button was never released must not spend coins on the
		// Engine.
		Assert.Equal(left, Host.User.Coins);
		Assert.Equal(0, Host.User.RocketUpgrade.PartPercent["Engine"]);
	}

	[Fact]
	public void BindingsCostHalfThePartPriceAndSetDurabilityInFlight()
	{
		Enter(1000);
		Choose("Wing");
		EngineHost.Press(Host.Find(Panel + "BindingUpgrade"));
		// Holds the binding button until level 2 and then releases it. The part level stays at 1,
		// the cost falls between 50 and 52, and the popup appears one frame later.
		while (Host.User.RocketUpgrade.BindingLevel["Wing"] == 1)
			EngineHost.Frame();
		EngineHost.Release();
		Assert.Equal(1, Host.User.RocketUpgrade.PartLevel["Wing"]);
		Assert.InRange(Host.User.Coins, 1000 - 52, 1000 - 50);
		EngineHost.Frame();
		Assert.Equal("Bindings\nLevel 2", Host.Text("Ui Camera/InfoPopUp"));

		Host.Tap("Ui Camera/Menu/Launch");
		EngineHost.Frame();
		// In flight the wing's durability is Lerp(0, 0.99, 2/7) ≈ 0.2829 for binding level 2.
		Assert.Equal(Mathf.Lerp(0, 0.99f, 2 / 7f), Host.Find<RocketPartBase>("Rocket/Meshes/Wing").durability, 4);
	}

	[Fact]
	public void DraggingTurnsTheRocketThatThenCoasts()
	{
		Enter(0);
		Transform rocket = Host.Find("Rocket").transform;
		EngineHost.SetMouse(new Vector3(0, 300, 0), true);
		EngineHost.Frame();
		for (int i = 1; i <= 10; i++)
		{
			// Drags across the full screen width in ten frames and expects a y angle of 160 within
			// 1.
			EngineHost.SetMouse(new Vector3(Screen.width * i / 10f, 300, 0), true);
			EngineHost.Frame();
		}
		Assert.Equal(160, rocket.eulerAngles.y, 1);

		// After release the rocket keeps turning. By 5.1 seconds its angle is below 159, and one
		// more second changes it no further.
		EngineHost.SetMouse(new Vector3(Screen.width, 300, 0), false);
		EngineHost.Seconds(5.1f);
		float coasted = rocket.eulerAngles.y;
		Assert.True(coasted < 159);
		EngineHost.Seconds(1);
		Assert.Equal(coasted, rocket.eulerAngles.y, 3);
	}

	[Fact]
	public void TheIntroBlocksTheLaboratoryOnceOnTheFirstVisit()
	{
		// Loading without Enter leaves the default user, so the intro popup shows after 45 frames.
		Host.Load("Laboratory");
		EngineHost.Frames(45);
		Assert.Equal("Welcome\nat the\nlaboratory", Host.Text("Ui Camera/InfoPopUp"));
		// During the intro, a tap selects nothing, Launch is blocked, and a drag leaves the y
		// angle at 0.
		Choose("Hull");
		Assert.Null(PartUpgrade.CurrentSelection);
		Assert.True(Host.Find<Launch>("Ui Camera/Menu/Launch").blocked);
		EngineHost.SetMouse(new Vector3(0, 300, 0), true);
		EngineHost.Frame();
		EngineHost.SetMouse(new Vector3(600, 300, 0), true);
		EngineHost.Frame();
		EngineHost.SetMouse(new Vector3(600, 300, 0), false);
		Assert.Equal(0, Host.Find("Rocket").transform.eulerAngles.y, 3);

		// After 20.5 seconds the intro is over: the popup is empty, Launch is unblocked, and taps
		// select parts.
		EngineHost.Seconds(20.5f);
		Assert.Equal("", Host.Text("Ui Camera/InfoPopUp"));
		Assert.False(Host.Find<Launch>("Ui Camera/Menu/Launch").blocked);
		Choose("Hull");
		Assert.Equal("Hull", PartUpgrade.CurrentSelection);

		// A second load shows no intro, so it appears only on the first visit.
		Host.Load("Laboratory");
		EngineHost.Frames(45);
		Assert.Equal("", Host.Text("Ui Camera/InfoPopUp"));
	}
}
