// The host: what the Unity player and the scene files would do. It registers the levels and the
// assets the scripts load, with placeholder art (empty meshes, blank materials), and gives the
// start and the tests the player's inputs: taps, keys, frames, and the contacts physics reports.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Host
{
	static readonly string[] Layers = { "Rocket", "Bullets", "Targetable", "RocketItemCollider", "TargetingSystem", "ExplosionParts" };

	// A fresh start of the game: empty level, its own prefs file, the scripts' statics as a run
	// starts with them. "MainMenu" is where the game starts.
	public static void Start(string prefsPath)
	{
		if (prefsPath != null)
			Environment.SetEnvironmentVariable("ROCKET_PREFS", prefsPath);
		EngineHost.Reset(Layers, typeof(Global).Assembly);
		reached.Clear();
		RegisterAssets();
		EngineHost.RegisterLevel("MainMenu", BuildMainMenu);
		EngineHost.RegisterLevel("Laboratory", BuildLaboratory);
		EngineHost.RegisterLevel("Loading", BuildFlight);
		EngineHost.RegisterLevel("MoonLanding", BuildMoonLanding);
		Load("MainMenu");
	}

	public static void Load(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Frame();
		EngineHost.Frame();
	}

	public static GameObject Find(string path)
	{
		return GameObject.Find(path);
	}

	public static T Find<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	public static string Text(string path)
	{
		return Find<tk2dTextMesh>(path).text;
	}

	public static UserData User
	{
		get { return Find<UserData>("Global/UserData"); }
	}

	// A tap on a button: a press on its collider for one frame.
	public static void Tap(string path)
	{
		EngineHost.Press(Find(path));
		EngineHost.Frame();
		EngineHost.Release();
		EngineHost.Frame();
	}

	public static void Key(KeyCode key, int frames)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Frames(frames);
		EngineHost.SetKey(key, false);
		EngineHost.Frame();
	}

	// A trigger reached, as physics reports it to both objects.
	public static void Trigger(Collider trigger, Collider other)
	{
		trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
		other.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
	}

	// A contact, as physics reports it to the body that was hit.
	public static void Hit(Collider self, Collider other, Vector3 relativeVelocity)
	{
		Collision collision = EngineHost.MakeCollision(self, other, relativeVelocity, self.transform.position);
		GameObject receiver = self.attachedRigidbody != null ? self.attachedRigidbody.gameObject : self.gameObject;
		receiver.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
	}

	public static Rocket Rocket
	{
		get { return Find<Rocket>("Rocket"); }
	}

	// Plays frames for up to the given seconds (or until done), as physics would: the rocket
	// falling onto Ground001 gets the contact. Returns the pop-ups shown on popUpPath meanwhile.
	public static List<string> Play(float seconds, string popUpPath, Func<bool> done = null)
	{
		List<string> shown = new List<string>();
		string last = Text(popUpPath);
		for (float t = 0; t < seconds && (done == null || !done()); t += 1 / 60f)
		{
			EngineHost.Frame();
			Rocket rocket = Rocket;
			if (rocket != null && rocket.liftOff && !rocket.isDead)
				Physics(rocket);
			GameObject popUp = Find(popUpPath);
			string text = popUp != null ? popUp.GetComponent<tk2dTextMesh>().text : "";
			if (text != last && text != "")
				shown.Add(text);
			last = text;
		}
		return shown;
	}

	static HashSet<Collider> reached = new HashSet<Collider>();

	// What physics would report about the flying rocket: the fall onto Ground001 where the level has
	// one, items inside the magnet's sphere, and items reaching the item collider.
	static void Physics(Rocket rocket)
	{
		Vector3 at = rocket.transform.position;
		Rigidbody body = rocket.GetComponent<Rigidbody>();
		GameObject ground = Find("Ground001");
		if (ground != null && at.y < 5 && body.velocity.y < 0)
			Hit(rocket.transform.Find("Meshes/Hull").GetComponent<Collider>(), ground.GetComponent<Collider>(), -body.velocity);
		Transform magnet = rocket.transform.Find("Magnet");
		Collider hull = rocket.transform.Find("ItemCollider").GetComponent<Collider>();
		foreach (SphereCollider item in UnityEngine.Object.FindObjectsOfType<SphereCollider>())
		{
			if (Array.IndexOf(Items, item.name) < 0 || !hull.gameObject.activeInHierarchy)
				continue;
			float distance = Vector3.Distance(item.transform.position, at);
			if (magnet != null && distance < magnet.GetComponent<SphereCollider>().radius)
				magnet.gameObject.SendMessage("OnTriggerStay", item);
			if (distance > 3)
				reached.Remove(item);
			else if (reached.Add(item))
				Trigger(item, hull);
		}
	}

	// Building blocks of the levels and assets.

	static GameObject Node(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	static GameObject At(GameObject go, float x, float y, float z)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static tk2dTextMesh Label(string name, Transform parent, string text)
	{
		tk2dTextMesh mesh = Node(name, parent, typeof(MeshRenderer)).AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}

	static T Button<T>(string name, Transform parent) where T : Component
	{
		return Node(name, parent, typeof(MeshRenderer), typeof(BoxCollider)).AddComponent<T>();
	}

	static Mesh Box(float x, float y, float z)
	{
		Mesh mesh = new Mesh();
		mesh.bounds = new Bounds(Vector3.zero, new Vector3(x, y, z));
		return mesh;
	}

	static GameObject Model(string name, Transform parent, Mesh mesh)
	{
		GameObject go = Node(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		go.GetComponent<MeshFilter>().mesh = mesh;
		go.GetComponent<Renderer>().sharedMaterial = new Material((Shader)null);
		return go;
	}

	static TwoValuesCurved Scope(float first, float second)
	{
		return new TwoValuesCurved(first, second, AnimationCurve.Linear(0, 0, 1, 1));
	}

	static Gradient Colors(Color from, Color to)
	{
		Gradient g = new Gradient();
		g.colorKeys = new GradientColorKey[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) };
		return g;
	}

	// A bar as HealthBarController looks it up: Mesh/Adjuster/Bar.
	static HealthBarController Bar(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		Model("Bar", Node("Adjuster", Node("Mesh", go.transform).transform).transform, Box(1, 0.1f, 0));
		HealthBarController bar = go.AddComponent<HealthBarController>();
		bar.colors = Colors(Color.black, Color.green);
		bar.faceCamera = false;
		return bar;
	}

	static ParticleSystem Particles(string name, Transform parent)
	{
		return Node(name, parent, typeof(ParticleSystem), typeof(Renderer)).GetComponent<ParticleSystem>();
	}

	static Camera MainCamera(string name, float z)
	{
		GameObject go = At(Node(name, null, typeof(Camera)), 0, 30, z);
		go.tag = "MainCamera";
		return go.GetComponent<Camera>();
	}

	// Global with its children, as the menu scene holds it; a reload brings a copy that Global
	// itself removes.
	static void BuildGlobal()
	{
		GameObject global = Node("Global", null);
		Node("GoogleAnalytics", global.transform, typeof(GoogleAnalyticsV3));
		Node("AudioMgr", global.transform, typeof(AudioMgr));
		Node("UserData", global.transform, typeof(UserData));
		global.AddComponent<Global>();
	}
}
