// Stand-in for Unity's rendering, audio and particles: they keep state only (colours, textures,
// bounds, playing, emission); nothing is drawn or heard. An AudioSource stops after its clip's
// length unless it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear }

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class RenderTexture : Texture
	{
		public int width, height, depth;

		internal static List<RenderTexture> released = new List<RenderTexture>();

		// A released temporary is handed out again for the same size.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			RenderTexture free = released.Find(t => t.width == width && t.height == height && t.depth == depthBuffer);
			if (free == null)
				return new RenderTexture { width = width, height = height, depth = depthBuffer };
			released.Remove(free);
			return free;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null)
				released.Add(temp);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Every name yields a new shader, unlike Unity, which returns null for a shader it
			// cannot find.
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue = 2000;
		public Shader shader;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2[]> placements = new Dictionary<string, Vector2[]>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			shader = source.shader;
			textures = new Dictionary<string, Texture>(source.textures);
			placements = new Dictionary<string, Vector2[]>(source.placements);
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		Vector2[] Placement(string propertyName)
		{
			Vector2[] p;
			if (!placements.TryGetValue(propertyName, out p))
				placements[propertyName] = p = new Vector2[] { new Vector2(0, 0), new Vector2(1, 1) };
			return p;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { Placement(propertyName)[0] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Placement(propertyName)[0]; }
		public void SetTextureScale(string propertyName, Vector2 scale) { Placement(propertyName)[1] = scale; }
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[NonSerialized] bool instanced;

		public Material sharedMaterial
		{
			get { return shared; }
			set
			{
				shared = value;
				instanced = false;
			}
		}

		// As in Unity, reading .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					shared = new Material(shared ?? new Material((Shader)null));
					instanced = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				instanced = true;
			}
		}

		public Material[] materials
		{
			// Only one material is held: the getter returns it alone and the setter keeps the
			// first entry, where Unity keeps every material of the renderer.
			get { return new Material[] { material }; }
			set { material = value.Length > 0 ? value[0] : null; }
		}

		// In front of an enabled camera, within a 90 degree view.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				foreach (GameObject go in EngineHost.SceneObjects())
				{
					Camera c = go.GetComponent<Camera>();
					if (c == null || !c.enabled || !go.activeInHierarchy)
						continue;
					Vector3 p = Quaternion.Inverse(go.transform.rotation) * (transform.position - go.transform.position);
					if (p.z > 0 && Mathf.Abs(p.x) <= p.z && Mathf.Abs(p.y) <= p.z)
						return true;
				}
				return false;
			}
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds local = f != null ? f.mesh.bounds : new Bounds();
				// Rotation is ignored and the local size is only scaled, while Unity gives the
				// axis-aligned box around the rotated mesh bounds.
				return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = Color.black;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.SceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public bool isPlaying
		{
			get
			{
				return playing && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length);
			}
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			playing = false;
		}

		/// <summary>
		/// Nothing happens here; Unity creates a temporary object with an AudioSource at the
		/// position, plays the clip on it and then destroys it.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 5;
		public float emissionRate = 10;
		public bool enableEmission = true;
		public float startDelay;
		public float startLifetime = 5;
		public float startSize = 1;
		public float startSpeed = 5;
		public float time;
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				ps.playing = true;
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
				ps.playing = false;
		}

		// As in Unity, simulating pauses the system at the simulated time.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
			{
				ps.time = restart ? t : ps.time + t;
				ps.playing = false;
			}
		}
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		// Piecewise linear between the keys, held flat outside them.
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					// Unity interpolates with each key's tangents, so results differ here unless
					// the curve is made of straight segments such as those built by Linear.
					return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0) };

		public Color Evaluate(float time)
		{
			GradientColorKey[] k = colorKeys;
			if (time <= k[0].time)
				return k[0].color;
			// Alpha comes from the colour keys here; Unity takes a gradient's alpha from separate
			// alpha keys.
			for (int i = 1; i < k.Length; i++)
				if (time <= k[i].time)
					return Color.Lerp(k[i - 1].color, k[i].color, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
			return k[k.Length - 1].color;
		}
	}
}
