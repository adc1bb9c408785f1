// The levels and assets as the scenes and prefabs would hold them: only the objects, names, tags,
// layers and inspector values that the scripts look up.
using System;
using UnityEngine;

public static partial class Host
{
	/// <summary>
	/// Each name is both an asset path under Prefabs/Items and, in Host.Physics, the object name
	/// that marks a SphereCollider as an item. The magnet's entries follow this order.
	/// </summary>
	static readonly string[] Items = { "Coin", "RepairKey", "AmmoBox", "Nitro", "Fuel" };

	/// <summary>
	/// Host.Start runs this before any level is built, so the Resources.Load calls made while
	/// building levels find their assets. GunShell is registered before RegisterWorldAssets, whose
	/// gunned craft load it.
	/// </summary>
	static void RegisterAssets()
	{
		EngineHost.Asset("Models/Rocket", RocketModel);
		RegisterFlightAssets();
		// The Icon, Text and Percent children exist before PartSelector is added.
		EngineHost.Asset("Prefabs/PartSelector", () =>
		{
			GameObject go = Node("PartSelector", null);
			Model("Icon", go.transform, Box(1, 1, 0));
			Label("Text", go.transform, "");
			Label("Percent", go.transform, "");
			go.AddComponent<PartSelector>();
			return go;
		});
		EngineHost.Asset("Prefabs/HealthBar", () => Bar("HealthBar", null).gameObject);
		EngineHost.Asset("Prefabs/GunShell", () =>
		{
			GameObject go = Model("GunShell", null, Box(0.1f, 0.3f, 0.1f));
			go.AddComponent<BoxCollider>();
			go.AddComponent<Rigidbody>().mass = 0.01f;
			go.AddComponent<GunShell>();
			return go;
		});
		RegisterWorldAssets();
	}

	// The rocket model: a folder a level, "001" to "007", of parts named "<Part>__<level>_". Parts
	// fitted several times stand in a "<Part>_Group__<level>_" whose children are the slots.
	static GameObject RocketModel()
	{
		// Level 3, for example, gives folder "003" and ending "__3_", so its hull is "Hull__3_"
		// and its wings stand in "Wing_Group__3_". Generator and Booster groups appear from level
		// 3, Ammo and Gun from level 4. Levels 1 and 2 hold only Heat, Hull, Engine, Window, Wing
		// and FuelTank.
		GameObject model = Node("Rocket", null);
		for (int level = 1; level <= 7; level++)
		{
			Transform folder = Node(string.Format("{0:000}", level), model.transform).transform;
			string end = "__" + level + "_";
			Model("Heat" + end, folder, Box(2.2f, 6.2f, 2.2f));
			Model("Hull" + end, folder, Box(2, 6, 2));
			At(Model("Engine" + end, folder, Box(1.5f, 2, 1.5f)), 0, -4, 0);
			Group("Window", level, folder, 0, 2, -1, 2, part => Model("LightCone" + end, part, Box(1, 1, 3)));
			Group("Wing", level, folder, 1.5f, -2, 0, 4, null);
			Group("FuelTank", level, folder, 1.2f, 0, 0, 2, null);
			if (level >= 3)
			{
				Group("Generator", level, folder, 1.2f, 1.5f, 0, 2, null);
				Group("Booster", level, folder, 1.8f, -2.5f, 0, 2, part => Model("BoosterFlame" + end, part, Box(0.5f, 2, 0.5f)));
			}
			if (level >= 4)
			{
				Group("Ammo", level, folder, 0, 1, 1, 1, null);
				// Each gun slot gets a Barrel, with a SpawnPoint one unit up it and a Blast, plus
				// a BarrelBacked 0.3 below the slot.
				Group("Gun", level, folder, 1.2f, 2.5f, 0, 2, part =>
				{
					GameObject barrel = Model("Barrel" + end, part, Box(0.2f, 1, 0.2f));
					At(Node("SpawnPoint" + end, barrel.transform), 0, 1, 0);
					Model("Blast" + end, barrel.transform, Box(0.5f, 0.5f, 0));
					At(Node("BarrelBacked" + end, part), 0, -0.3f, 0);
				});
			}
		}
		return model;
	}

	// Slots spread round the hull at the given distance, height and depth, each facing out from
	// it; the first faces -z, toward the cameras.
	static void Group(string part, int level, Transform folder, float distance, float y, float z, int count, Action<Transform> children)
	{
		Transform group = Node(part + "_Group__" + level + "_", folder).transform;
		for (int i = 0; i < count; i++)
		{
			// Yaw is 180 plus an even share of the turn, so for count 4 it is 180, 270, 360 and
			// 450 degrees. Integer i / 2 lowers each pair by 1.5. Wing (distance 1.5, y -2) so
			// gets slots at (0, -2, -1.5), (-1.5, -2, 0), (0, -3.5, 1.5) and (1.5, -3.5, 0).
			Quaternion facing = Quaternion.Euler(0, 180 + 360f * i / count, 0);
			GameObject slot = At(Model(part + "__" + level + "_", group, Box(0.6f, 1, 0.6f)), 0, y - (i / 2) * 1.5f, z);
			slot.transform.localPosition += facing * Vector3.forward * distance;
			slot.transform.localRotation = facing;
			if (children != null)
				children(slot.transform);
		}
	}

	// The scene's rocket (tag Player) with the children the scripts look up and the twelve scopes.
	static Rocket BuildRocket(float y)
	{
		// Gravity is off here; MoonLanding turns it on after building.
		GameObject go = At(Node("Rocket", null, typeof(Rigidbody)), 0, y, 0);
		go.tag = "Player";
		go.GetComponent<Rigidbody>().useGravity = false;
		go.GetComponent<Rigidbody>().mass = 10;
		Transform t = go.transform;
		GameObject fumes = Node("Fumes", t);
		Particles("Smoke", fumes.transform);
		Particles("Fire", fumes.transform);
		Node("Light", fumes.transform, typeof(Light));
		Transform lights = Node("Lights", t).transform;
		Node("Gun", lights, typeof(Light));
		Node("Spot", lights, typeof(Light));
		// The layer name is one of those Host.Start registers.
		Node("ItemCollider", t, typeof(BoxCollider)).layer = LayerMask.NameToLayer("RocketItemCollider");
		Node("AiTarget", t, typeof(AiTargetSphere));
		Node("AimCross", t, typeof(MeshRenderer), typeof(AimCrossController));
		Particles("Explosion", t);
		At(Node("PlatformBase", t), 0, -6, 0);
		// Prefabs stays inactive, so the bullets under it stay out of the running scene, one per
		// level folder "001" to "007". Bullet mass is 0.05 plus 0.01 per level: 0.06 at level 1
		// and 0.12 at level 7.
		GameObject prefabs = Node("Prefabs", t);
		prefabs.SetActive(false);
		for (int level = 1; level <= 7; level++)
		{
			GameObject bullet = Model("Bullet", Node(string.Format("{0:000}", level), prefabs.transform).transform, Box(0.2f, 0.6f, 0.2f));
			bullet.AddComponent<SphereCollider>().radius = 0.3f;
			bullet.AddComponent<Rigidbody>().mass = 0.05f + 0.01f * level;
			bullet.GetComponent<Rigidbody>().useGravity = false;
		}
		// Rocket is added after its children exist. Each scope runs linearly from its first value
		// to its second, and some fall, as hull strength from 1 to 0.3 and shoot delay from 0.3 to
		// 0.1.
		Rocket rocket = go.AddComponent<Rocket>();
		rocket.hullStrengthScope = Scope(1, 0.3f);
		rocket.viewScope = Scope(40, 100);
		rocket.burnScope = Scope(2, 1);
		rocket.speedScope = Scope(30, 80);
		rocket.fuelTankScope = Scope(20, 60);
		rocket.generatorScope = Scope(10, 30);
		rocket.electricityBurnScope = Scope(2, 1);
		rocket.steerScope = Scope(60, 120);
		rocket.ammoAmountScope = Scope(20, 60);
		rocket.gunPowerScope = Scope(1, 2);
		rocket.shootDelayScope = Scope(0.3f, 0.1f);
		rocket.boosterSpeedScope = Scope(10, 30);
		return rocket;
	}

	/// <summary>
	/// Every level's controller sits under one "Game" object: the level's own if it already exists,
	/// else a new one.
	/// </summary>
	static T Controller<T>() where T : RocketController
	{
		GameObject game = GameObject.Find("Game") ?? Node("Game", null);
		T controller = Node("RocketController", game.transform).AddComponent<T>();
		controller.fetchFromUserData = true;
		return controller;
	}

	/// <summary>
	/// Global comes first. Pages sit 20 apart in x (Main 0, Settings 20, Shop 40, About 60). Menu
	/// is added to their root before any Selector, because a Selector reads it from its page's
	/// parent.
	/// </summary>
	static void BuildMainMenu()
	{
		BuildGlobal();
		MainCamera("Main Camera", -30);
		// Far from the scene, as the menu's own camera sees it.
		Transform ui = At(Node("Ui Camera", null, typeof(Camera)), 1000, 0, 0).transform;
		Transform root = At(Node("Menu", ui), 0, 0, 10).transform;
		Transform main = Node("Main", root).transform;
		Transform settings = At(Node("Settings", root), 20, 0, 0).transform;
		Transform shop = At(Node("Shop", root), 40, 0, 0).transform;
		Transform about = At(Node("About", root), 60, 0, 0).transform;
		root.gameObject.AddComponent<Menu>();

		Button<Launch>("Launch", main);
		Button<ButtonLoadLevel>("Laboratory", main).levelName = "Laboratory";
		Selector("Settings", main, "Settings", false);
		Selector("Shop", main, "Shop", false);
		Selector("About", main, "About", false);
		Button<MainMenuExit>("Exit", main);

		Label("Text", Button<ButtonSettingsSound>("Sound", settings).transform, "");
		Label("Text", Button<ButtonSettingsMusic>("Music", settings).transform, "");
		Selector("Back", settings, "Main", true);

		shop.gameObject.AddComponent<InAppBilling>();
		// Six shop buttons, coins_1 to coins_6, each with the same sku as its name.
		for (int i = 1; i <= 6; i++)
			Button<ShopBuyItem>("coins_" + i, shop).sku = "coins_" + i;
		Selector("Back", shop, "Main", true);

		Button<HyperLinkButton>("Link", about);
		Selector("Back", about, "Main", true);

		Controller<RocketControllerMainMenu>();
		BuildRocket(0);
	}

	/// <summary>
	/// parent must be a page directly under the Menu root. Back buttons pass true, so the hardware
	/// back button triggers them too.
	/// </summary>
	static void Selector(string name, Transform parent, string toMenu, bool backButton)
	{
		MenuSelector selector = Button<MenuSelector>(name, parent);
		selector.menu = parent.parent.GetComponent<Menu>();
		selector.toMenu = toMenu;
		selector.triggerOnHwBackButton = backButton;
	}
}
