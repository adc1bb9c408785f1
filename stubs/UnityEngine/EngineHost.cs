// The part of the engine stand-in that the host program drives and Unity has no public form for:
// the loaded level, messages sent by name, Instantiate, frames and fixed steps, level loading, and
// what the host sets (levels, assets, input, contacts) or reads (logged errors, quit, opened urls).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A host drives it by calling Reset, registering levels and assets, then stepping Frame,
	/// Frames or Seconds. Each frame runs Start for behaviours not yet started, then fixed steps
	/// with their rigidbodies, then Update and LateUpdate. At the end of the frame it destroys
	/// queued objects, then quits or loads a pending level. While deferring is above zero, added
	/// components wait in pendingAwake instead of getting Awake at once.
	/// </summary>
	public static class EngineHost
	{
		static List<GameObject> scene = new List<GameObject>();
		static List<Object> toDestroy = new List<Object>();
		static List<Component> pendingAwake = new List<Component>();
		static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static List<(FieldInfo, object)> statics;
		static int deferring;
		static float fixedTime;
		static GameObject pressed;
		internal static string pendingLevel;
		internal static bool quitRequested;
		internal static List<string> openedUrls = new List<string>();

		static List<string> errors = new List<string>();
		public static IList<string> Errors { get { return errors; } }
		public static bool HasQuit { get; private set; }
		public static string LoadedLevel { get; private set; }
		public static IList<string> OpenedUrls { get { return openedUrls; } }

		// Starts afresh as a new run of the game: empty level, prefs read again from the file, the
		// scripts' statics as a run starts with them.
		public static void Reset(string[] userLayers, params Assembly[] scriptAssemblies)
		{
			if (statics == null)
			{
				statics = new List<(FieldInfo, object)>();
				IEnumerable<Type> types = scriptAssemblies.SelectMany(a => a.GetTypes())
					.Concat(typeof(EngineHost).Assembly.GetTypes().Where(t => t.Namespace != "UnityEngine"));
				foreach (Type t in types.Where(t => !t.ContainsGenericParameters))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly)
							statics.Add((f, f.GetValue(null)));
			}
			foreach ((FieldInfo f, object v) in statics)
				f.SetValue(null, v);
			scene.Clear();
			toDestroy.Clear();
			pendingAwake.Clear();
			levels.Clear();
			openedUrls.Clear();
			Resources.assets.Clear();
			Physics.ignored.Clear();
			PlayerPrefs.Forget();
			// The generator is seeded with 1 on every Reset, so random values repeat from run to
			// run, unlike Unity, whose seed differs between runs.
			UnityEngine.Random.InitState(1);
			Array.Clear(LayerMask.names, 0, 32);
			string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
			Array.Copy(builtIn, LayerMask.names, builtIn.Length);
			Array.Copy(userLayers, 0, LayerMask.names, 8, userLayers.Length);
			Input.held.Clear();
			Input.pressedAt.Clear();
			Input.mouseHeld = false;
			Input.mouseDownAt = Input.mouseUpAt = -1;
			pressed = null;
			Input.touchList = new Touch[0];
			RenderTexture.released.Clear();
			// The platform stays LinuxPlayer until SetPlatform changes it, whatever machine runs
			// the host, where Unity reports the real one.
			Application.platform = RuntimePlatform.LinuxPlayer;
			Input.acceleration = Vector3.zero;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Time.time = Time.timeSinceLevelLoad = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			fixedTime = 0;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
			RenderSettings.fog = false;
			pendingLevel = LoadedLevel = null;
			quitRequested = HasQuit = false;
			errors.Clear();
		}

		public static void RegisterLevel(string name, Action build)
		{
			levels[name] = build;
		}

		// Builds an asset (a prefab or model): it is not in the level and gets no messages.
		public static GameObject Asset(string resourcePath, Func<GameObject> build)
		{
			deferring++;
			int first = scene.Count;
			GameObject root = build();
			deferring--;
			foreach (GameObject go in scene.Skip(first).ToList())
			{
				go.isAsset = true;
				scene.Remove(go);
				pendingAwake.RemoveAll(c => c.gameObject == go);
			}
			if (resourcePath != null)
				Resources.assets[resourcePath] = root;
			return root;
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
				Frame();
		}

		public static void Seconds(float seconds)
		{
			for (float t = 0; t < seconds; t += Time.frameDelta)
				Frame();
		}

		public static void Frame()
		{
			if (HasQuit)
				return;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.realtimeSinceStartup += Time.frameDelta;
			RunStarts();
			fixedTime += Time.deltaTime;
			// Every owed fixed step runs, however long the frame, unlike Unity, which caps the
			// time one frame can hand to fixed steps with Time.maximumDeltaTime.
			while (fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				foreach (GameObject go in SceneObjects())
					if (go.activeInHierarchy)
						foreach (Rigidbody body in go.GetComponents<Rigidbody>())
							body.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts();
			if (pressed != null)
				pressed.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			Broadcast("Update");
			Broadcast("LateUpdate");
			EndOfFrame();
			Time.frameCount++;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in Running())
			{
				if (!b.started)
				{
					b.started = true;
					Invoke(b, "Start", null);
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Running())
				if (b.started)
					Invoke(b, message, null);
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (GameObject go in SceneObjects())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
							yield return b;
		}

		static void EndOfFrame()
		{
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			if (quitRequested && !HasQuit)
			{
				foreach (MonoBehaviour b in Running())
					Invoke(b, "OnApplicationQuit", null);
				PlayerPrefs.Save();
				HasQuit = true;
			}
			if (pendingLevel != null && !HasQuit)
			{
				string name = pendingLevel;
				pendingLevel = null;
				Action build;
				if (!levels.TryGetValue(name, out build))
				{
					LogError("Level '" + name + "' is not registered");
					return;
				}
				foreach (GameObject go in scene.ToList())
					if (go.transform.parent == null && !go.keepOnLoad)
						DestroyNow(go);
				deferring++;
				build();
				deferring--;
				LoadedLevel = name;
				Time.timeSinceLevelLoad = 0;
				AwakePending();
			}
		}

		static void AwakePending()
		{
			List<Component> all = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (Component c in all)
				if (!c.destroyed && c.gameObject.activeInHierarchy)
					Wake(c);
		}

		// Quits the way the game does: OnApplicationQuit reaches the scripts, then prefs are saved.
		public static void Quit()
		{
			Application.Quit();
			EndOfFrame();
		}

		public static int CountObjects(string name)
		{
			return scene.Count(go => go.name == name);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return scene.ToArray();
		}

		internal static void Register(GameObject go)
		{
			scene.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.isAsset)
				return;
			if (deferring > 0)
				pendingAwake.Add(c);
			else if (c.gameObject.activeInHierarchy)
				Wake(c);
		}

		static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken)
				return;
			b.awoken = true;
			Invoke(b, "Awake", null);
			if (b.enabled && !b.destroyed)
				Invoke(b, "OnEnable", null);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeFlag == value)
				return;
			bool was = go.activeInHierarchy;
			go.activeFlag = value;
			if (go.isAsset || deferring > 0 || was == go.activeInHierarchy)
				return;
			foreach (MonoBehaviour b in Subtree(go))
			{
				if (value && !b.awoken)
					Wake(b);
				else if (b.awoken && b.enabled)
					Invoke(b, value ? "OnEnable" : "OnDisable", null);
			}
		}

		// The behaviours of go and of the children that change state along with it.
		static List<MonoBehaviour> Subtree(GameObject go)
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>(go.GetComponents<MonoBehaviour>());
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeFlag)
					found.AddRange(Subtree(child.gameObject));
			return found;
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.enabledFlag == value)
				return;
			b.enabledFlag = value;
			MonoBehaviour m = b as MonoBehaviour;
			if (m != null && m.awoken && m.gameObject.activeInHierarchy)
				Invoke(m, value ? "OnEnable" : "OnDisable", null);
		}

		internal static void QueueDestroy(Object o)
		{
			if (!ReferenceEquals(o, null) && !toDestroy.Contains(o))
				toDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				if (c is MonoBehaviour b && b.awoken)
				{
					if (b.enabled && c.gameObject.activeInHierarchy)
						Invoke(b, "OnDisable", null);
					Invoke(b, "OnDestroy", null);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (MonoBehaviour b in Subtree(go))
			{
				if (b.awoken && b.enabled && b.gameObject.activeInHierarchy)
					Invoke(b, "OnDisable", null);
				if (b.awoken)
					Invoke(b, "OnDestroy", null);
			}
			go.transform.SetParentRaw(null);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			scene.Remove(go);
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		// Sends a message to the most derived declaration of that name, as Unity does.
		internal static bool Invoke(MonoBehaviour b, string name, object arg)
		{
			if (ReferenceEquals(b, null) || b.destroyed)
				return false;
			MethodInfo m;
			(Type, string) key = (b.GetType(), name);
			if (!messages.TryGetValue(key, out m))
			{
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
				messages[key] = m;
			}
			if (m == null)
				return false;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				LogError(e.InnerException.ToString());
			}
			catch (ArgumentException e)
			{
				LogError(name + ": " + e.Message);
			}
			return true;
		}

		internal static void LogError(string message)
		{
			errors.Add(message);
			Console.Error.WriteLine("Error: " + message);
		}

		// Instantiate: copies the hierarchy with its components and serialized fields; references
		// into the copied hierarchy point at the copies.
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			deferring++;
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPos = source.transform.position;
			copy.transform.localRot = source.transform.rotation;
			deferring--;
			List<Component> added = pendingAwake.Where(c => map.ContainsValue(c)).ToList();
			pendingAwake.RemoveAll(c => added.Contains(c));
			if (deferring > 0)
				pendingAwake.AddRange(added);
			else
				foreach (Component c in added)
					if (c.gameObject.activeInHierarchy)
						Wake(c);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.activeFlag = source.activeFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.owner = copy;
				copy.components.Add(n);
				map[c] = n;
				Added(n);
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields of script types are skipped even when marked SerializeField,
					// unlike Unity's Instantiate, which copies them; only public fields, and every
					// field of engine types, are copied.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || t.Assembly == typeof(Object).Assembly))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(CopyValue(source.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (object item in (System.Collections.IList)value)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(Object).Assembly && type.Assembly != typeof(object).Assembly)
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, type, map);
				return copy;
			}
			// Any other reference, such as a Dictionary or a class without Serializable, is passed
			// on as it is, so original and copy share it, whereas Unity leaves such fields to the
			// clone's own initializers.
			return value;
		}

		// What physics would report for a contact: the collision as seen from thisCollider.
		public static Collision MakeCollision(Collider thisCollider, Collider other, Vector3 relativeVelocity, Vector3 point)
		{
			Collision c = new Collision();
			c.other = other;
			c.relative = relativeVelocity;
			c.points = new ContactPoint[] { new ContactPoint { hitPoint = point, self = thisCollider } };
			return c;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && Input.held.Add(key))
				Input.pressedAt[key] = Time.frameCount;
			else if (!down)
				Input.held.Remove(key);
		}

		public static void SetMouse(Vector3 position, bool down)
		{
			Input.mousePosition = position;
			if (down && !Input.mouseHeld)
				Input.mouseDownAt = Time.frameCount;
			if (!down && Input.mouseHeld)
				Input.mouseUpAt = Time.frameCount;
			Input.mouseHeld = down;
		}

		// A press on an object's collider: OnMouseDown now, OnMouseDrag every frame until Release
		// sends OnMouseUp, as Unity's mouse events do. A disabled collider can't be pressed.
		public static void Press(GameObject go)
		{
			// The press reaches the named object directly, with no raycast from the mouse
			// position, so anything in front of it doesn't block it as it would in Unity.
			pressed = go.GetComponent<Collider>().enabled ? go : null;
			if (pressed != null)
				go.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}

		public static void Release()
		{
			GameObject go = pressed;
			pressed = null;
			if (go != null)
				go.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
		}

		public static void SetTouches(params Vector2[] positions)
		{
			Input.touchList = positions.Select(p => new Touch { position = p }).ToArray();
		}

		public static void SetPlatform(RuntimePlatform platform)
		{
			Application.platform = platform;
		}
	}
}
