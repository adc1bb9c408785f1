// Stand-in for Unity's runtime services: time, input (set by the host), screen, application,
// PlayerPrefs (kept in a file), Resources (what the host registered, else blank placeholders),
// Debug and layers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float frameDelta = 1 / 60f;
		internal static bool inFixedStep;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float time;
		public static float timeSinceLevelLoad;
		public static float realtimeSinceStartup;
		public static int frameCount;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; }
		}
	}

	public enum KeyCode { None, Space, Escape, UpArrow, LeftArrow, RightArrow }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
		internal static bool mouseHeld;
		internal static int mouseDownAt = -1, mouseUpAt = -1;
		internal static Touch[] touchList = new Touch[0];
		public static Vector3 acceleration;
		public static Vector3 mousePosition;

		public static bool anyKey { get { return held.Count > 0 || mouseHeld || touchList.Length > 0; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return touchList; } }

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int frame;
			return held.Contains(key) && pressedAt.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		/// <summary>
		/// Unity reads each configured axis, with smoothing and more keys than the arrows. This
		/// stub answers only "Horizontal", as the raw right-minus-left arrow value of -1, 0 or 1,
		/// and gives 0 for any other name.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (axisName != "Horizontal")
				return 0;
			return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
		}

		/// <summary>
		/// Only button 0 is tracked here. Unity also reports the other mouse buttons, which this
		/// stub always gives as false.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDownAt == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUpAt == Time.frameCount; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout = -2;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; }

		public static void LoadLevel(string name)
		{
			EngineHost.pendingLevel = name;
		}

		public static void Quit()
		{
			EngineHost.quitRequested = true;
		}

		/// <summary>
		/// The URL is only added to a host list, whereas Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url)
		{
			EngineHost.openedUrls.Add(url);
		}
	}

	// Kept in memory, read from the file named by ROCKET_PREFS at first use, written by Save.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		internal static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("ROCKET_PREFS") ?? "playerprefs.txt"; }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return values;
			}
		}

		internal static void Forget()
		{
			values = null;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static string GetString(string key)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : "";
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values)
				lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			Object found;
			if (assets.TryGetValue(path, out found))
				return found;
			if (path.StartsWith("Audio/"))
				return Load(path, typeof(AudioClip));
			if (path.StartsWith("Materials/"))
				return Load(path, typeof(Material));
			if (path.StartsWith("Textures/"))
				return Load(path, typeof(Texture));
			return null;
		}

		// Missing art gets a blank placeholder, kept so later loads share it; a missing
		// GameObject is null, as in Unity.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			if (assets.TryGetValue(path, out found))
				return systemTypeInstance.IsInstanceOfType(found) ? found : null;
			if (systemTypeInstance == typeof(Material))
				found = new Material((Shader)null);
			else if (systemTypeInstance == typeof(Texture))
				found = new Texture();
			else if (systemTypeInstance == typeof(AudioClip))
				found = new AudioClip();
			else
				return null;
			found.name = path.Substring(path.LastIndexOf('/') + 1);
			assets[path] = found;
			return found;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public struct LayerMask
	{
		internal static string[] names = new string[32];

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}
	}
}
