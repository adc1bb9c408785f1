// The flight ("Loading", what Launch loads) and "MoonLanding", with the pooled effects and the
// items the scene is built from.
using UnityEngine;

public static partial class Host
{
	/// <summary>
	/// Each path gets a factory rather than an object. The foreach variable is fresh on each pass,
	/// so every lambda builds the effect or item of its own name. Coin is registered twice:
	/// "Prefabs/Effects/Coin" is the pooled coin that falls, and "Prefabs/Items/Coin" goes through
	/// Item to the coin that hangs in the scene.
	/// </summary>
	static void RegisterFlightAssets()
	{
		foreach (string name in new[] { "Explosion", "SmokeAndFire", "ShardsBurst", "Smoke000", "Smoke001" })
			EngineHost.Asset("Prefabs/Effects/" + name, () => Effect(name));
		EngineHost.Asset("Prefabs/Effects/Coin", () => Coin(true));
		foreach (string name in Items)
			EngineHost.Asset("Prefabs/Items/" + name, () => Item(name));
	}

	// A pooled effect: it goes back to its pool when its particles are done.
	static GameObject Effect(string name)
	{
		GameObject go = Particles(name, null).gameObject;
		// A one-second emission run with one-second particles, so the last ones emitted die about
		// a second after the run ends.
		go.GetComponent<ParticleSystem>().duration = 1;
		go.GetComponent<ParticleSystem>().startLifetime = 1;
		go.AddComponent<PoolReturnWhenAllPsDead>();
		// Matches "Smoke000" and "Smoke001" but not "SmokeAndFire". Those two get a body that
		// physics can push without making them fall.
		if (name.StartsWith("Smoke0"))
			go.AddComponent<Rigidbody>().useGravity = false;
		if (name == "ShardsBurst")
			go.AddComponent<ShardsBurst>();
		return go;
	}

	/// <summary>
	/// Shared by the pooled coin (pooled true) and the scene's coin item (from Item, pooled false).
	/// Both are trigger spheres with an ItemController on a flat 1 by 1 by 0.2 mesh. Only the
	/// pooled one flickers; the scene one gets LayerEntityBase like the other items.
	/// </summary>
	static GameObject Coin(bool pooled)
	{
		GameObject go = Node("Coin", null, typeof(SphereCollider), typeof(Rigidbody));
		go.GetComponent<SphereCollider>().isTrigger = true;
		// The scene's coins hang where placed; those a craft throws fall.
		go.GetComponent<Rigidbody>().useGravity = pooled;
		Model("Mesh", go.transform, Box(1, 1, 0.2f));
		go.AddComponent<ItemController>();
		if (pooled)
			go.AddComponent<CoinFlickering>();
		else
			go.AddComponent<LayerEntityBase>();
		return go;
	}

	/// <summary>
	/// Other items are triggers on a cube mesh and never fall. The coin is handed to Coin so the
	/// scene coin keeps the same shape as the pooled one.
	/// </summary>
	static GameObject Item(string name)
	{
		if (name == "Coin")
			return Coin(false);
		GameObject go = Node(name, null, typeof(SphereCollider), typeof(Rigidbody), typeof(ItemController), typeof(LayerEntityBase));
		go.GetComponent<SphereCollider>().isTrigger = true;
		go.GetComponent<Rigidbody>().useGravity = false;
		Model("Mesh", go.transform, Box(1, 1, 1));
		return go;
	}

	/// <summary>
	/// Loads an asset registered by RegisterFlightAssets, so name must be one of its effect names
	/// or "Coin".
	/// </summary>
	static Pool.Entry Pooled(string name, int size)
	{
		return new Pool.Entry(Resources.Load<GameObject>("Prefabs/Effects/" + name), size);
	}

	/// <summary>
	/// Game is made first because Controller looks it up by name and would otherwise create a
	/// second one. The Game and BuildScene components are added last, after the rest of the scene
	/// exists.
	/// </summary>
	static void BuildFlight()
	{
		Transform game = Node("Game", null).transform;
		Node("Engine", Node("Audio", game).transform, typeof(AudioSource));
		Node("ItemHelper", game, typeof(ItemHelper));
		Controller<RocketControllerGamePlay>();

		GameObject light = Node("Directional Light", null, typeof(Light));
		light.tag = "MainLight";
		GameObject background = Model("Background", null, Box(1000, 1000, 0));
		background.tag = "Background";
		At(background, 0, 0, 900);
		Node("Fade", null, typeof(MeshRenderer));

		// The world and light cameras are children of the main one at (0, 30, -100), so they move
		// with it. The background camera stands apart and takes the world camera as its source.
		Camera main = MainCamera("CameraMain", -100);
		GameObject world = Node("CameraWorld", main.transform, typeof(Camera));
		world.tag = "WorldCamera";
		world.AddComponent<SetupRTInCamera>().depthBuffer = true;
		GameObject lightCamera = Node("CameraLight", main.transform, typeof(Camera), typeof(CameraDisableFog));
		lightCamera.tag = "LightCamera";
		lightCamera.AddComponent<SetupRTInCamera>().halfScreen = true;
		At(Node("Screen", main.transform, typeof(MeshRenderer), typeof(SetupRenderers)), 0, 0, 1);
		main.gameObject.AddComponent<CameraController>().afterExplosionCurve = AnimationCurve.Linear(0, 0, 1, 1);
		GameObject backgroundCamera = Node("CameraBackground", null, typeof(Camera), typeof(CameraBackgroundController));
		backgroundCamera.GetComponent<CameraBackgroundController>().background = background;
		backgroundCamera.AddComponent<CameraAttachTargetTexture>().cameraSource = world.GetComponent<Camera>();
		Node("Foreground", null, typeof(MeshRenderer), typeof(SetForegroundColor));

		// The rocket starts at y 5, which Host.Physics's ground check (y below 5 while falling)
		// does not meet, so the contact with Ground001 comes only once it drops below its start.
		// Freezing z and all rotation keeps it moving in the xy plane.
		Rocket rocket = BuildRocket(5);
		rocket.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		Transform t = rocket.transform;
		// Host.Physics finds this collider by the name ItemCollider and sends it the item
		// triggers.
		t.Find("ItemCollider").gameObject.AddComponent<RocketHull>();
		t.Find("ItemCollider").GetComponent<BoxCollider>().isTrigger = true;
		// Host.Physics sends OnTriggerStay to the magnet for every item closer than this radius of
		// 25. The entries follow Items one to one, each with 300, and load the assets registered
		// under Prefabs/Items.
		GameObject magnet = Node("Magnet", t, typeof(SphereCollider));
		magnet.GetComponent<SphereCollider>().isTrigger = true;
		magnet.GetComponent<SphereCollider>().radius = 25;
		RocketPartMagnet pull = magnet.AddComponent<RocketPartMagnet>();
		pull.entries = new RocketPartMagnet.Entry[Items.Length];
		for (int i = 0; i < Items.Length; i++)
			pull.entries[i] = new RocketPartMagnet.Entry(Resources.Load<GameObject>("Prefabs/Items/" + Items[i]), 300);

		Transform ui = Node("Ui", null).transform;
		Node("Joystick", ui, typeof(Joystick));
		Label("InfoPopUp", ui, "").gameObject.AddComponent<ComboHit>();
		Label("ComboHit", ui, "").gameObject.AddComponent<ComboHit>();
		Transform info = Node("Info", ui).transform;
		foreach (string bar in new[] { "Health", "Fuel", "Ammo", "Nitro", "Distance", "Throttle" })
			Bar("Bar", Node(bar, info).transform);
		info.gameObject.AddComponent<RocketUiInfo>();
		Transform results = Node("Results", ui).transform;
		Transform summary = Node("Summary", results).transform;
		Transform awarded = Node("Awarded", summary).transform;
		Label("Value", awarded, "");
		Model("CoinSprite", awarded, Box(1, 1, 0));
		Transform full = Node("Full", summary).transform;
		Label("Launch", full, "");
		foreach (string value in new[] { "Distance", "Coins", "ComboHit" })
			Label("Value", Node(value, full).transform, "");
		Button<ButtonLoadLevel>("Menu", full).levelName = "MainMenu";
		// Full starts inactive, and GameObject.Find skips inactive objects. Program's wait for
		// "Ui/Results/Summary/Full" therefore ends only once something activates it.
		full.gameObject.SetActive(false);
		results.gameObject.AddComponent<FlightResults>();

		GameObject pool = Node("Pool", null);
		pool.tag = "Pool";
		pool.AddComponent<Pool>().entries = new Pool.Entry[]
		{
			Pooled("Explosion", 10), Pooled("SmokeAndFire", 30), Pooled("ShardsBurst", 40),
			Pooled("Coin", 30), Pooled("Smoke000", 40), Pooled("Smoke001", 40)
		};

		// Host.Physics finds the ground by this name. A level without it, like MoonLanding, gets
		// no ground contact.
		GameObject ground = Node("Ground001", null, typeof(BoxCollider));
		ground.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);

		Game play = game.gameObject.AddComponent<Game>();
		play.ambientLightCurve = AnimationCurve.Linear(0, 0.2f, 1, 1);
		play.dayTimeColor = Colors(new Color(0.9f, 0.6f, 0.4f), new Color(0.3f, 0.3f, 0.6f));
		BuildScene scene = game.gameObject.AddComponent<BuildScene>();
		scene.width = 30;
		scene.entries = WorldEntries();
	}

	/// <summary>
	/// Game is built before Controller so that Controller finds it by name instead of creating
	/// another.
	/// </summary>
	static void BuildMoonLanding()
	{
		Camera main = MainCamera("Main Camera", -100);
		Label("InfoPopUp", main.transform, "").gameObject.AddComponent<ComboHit>();
		Label("InfoPopUp", Node("Ui", null).transform, "").gameObject.AddComponent<ComboHit>();
		main.gameObject.AddComponent<CameraMoonLanding>();
		Transform ui = At(Node("Ui Camera", null, typeof(Camera)), 1000, 0, 0).transform;
		Label("Text", ui, "");
		Node("Engine", Node("Audio", Node("Game", null).transform).transform, typeof(AudioSource));
		Controller<RocketControllerMoonLanding>();
		// Coming at the camera from behind its plane, as the landing scene has it.
		Rocket rocket = BuildRocket(30);
		// BuildRocket(30) already sets y 30. These lines move the rocket to z -80, 20 units along
		// z from the camera at z -100, turn it -90 degrees about x and let it fall.
		rocket.transform.position = new Vector3(0, 30, -80);
		rocket.transform.rotation = Quaternion.Euler(-90, 0, 0);
		rocket.GetComponent<Rigidbody>().useGravity = true;
	}
}
