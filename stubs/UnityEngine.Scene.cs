// Stand-in for the Unity engine's physics, cameras, renderer, GUI, animation and sound: plain
// stand-ins that keep what the scripts set and answer what they ask (bounds, raycasts, camera
// conversions for orthographic cameras looking along +z). Nothing is drawn or heard: the host
// lists what is shown.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!enabled || _destroyed || gameObject._prefab || !gameObject.activeInHierarchy) return false;
			if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
			hitInfo.collider = this;
			hitInfo.distance = d;
			hitInfo.point = ray.GetPoint(d);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 abs = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
				// The box is scaled and moved but never rotated; in Unity a rotated box collider
				// gives the axis-aligned box around its rotated corners.
				return new Bounds(transform.position + Vector3.Scale(s, center), Vector3.Scale(abs, size));
			}
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

		// The nearest enabled collider of an active object on one of the mask's layers.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Engine.Live())
			{
				if ((layerMask & (1 << go.layer)) == 0) continue;
				// Only the one collider that go.collider gives is tested on each object, where
				// Unity's raycast tests every collider the object carries.
				Collider c = go.collider;
				RaycastHit hit;
				if (c != null && c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}

	// An orthographic camera looking along +z.
	public class Camera : Behaviour
	{
		Rect _rect = new Rect(0f, 0f, 1f, 1f);

		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public int cullingMask = -1;
		public float depth;

		// Clamped to the screen, as Unity does.
		public Rect rect
		{
			get { return _rect; }
			set
			{
				float x0 = Mathf.Clamp01(value.xMin), y0 = Mathf.Clamp01(value.yMin);
				float x1 = Mathf.Clamp01(value.xMax), y1 = Mathf.Clamp01(value.yMax);
				_rect = new Rect(x0, y0, Mathf.Max(0f, x1 - x0), Mathf.Max(0f, y1 - y0));
			}
		}

		public float pixelWidth { get { return Screen.width * _rect.width; } }
		public float pixelHeight { get { return Screen.height * _rect.height; } }
		public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			return new Vector3((p.x - _rect.x * Screen.width) / pixelWidth, (p.y - _rect.y * Screen.height) / pixelHeight, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			// The camera's rotation is ignored, so the conversions assume it looks straight along
			// +z; Unity uses the camera's full transform.
			return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - c.y) / (2f * orthographicSize) + 0.5f, w.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3(v.x * pixelWidth + _rect.x * Screen.width, v.y * pixelHeight + _rect.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			p.z = nearClipPlane;
			return new Ray(ScreenToWorldPoint(p), Vector3.forward);
		}
	}

	// Bounds: a local size (the sprite's, or one the host gives) times the lossy scale, centred on
	// the object.
	public class Renderer : Component
	{
		public bool enabled = true;
		public Vector3 size = Vector3.one;

		protected virtual Vector3 localSize { get { return size; } }

		public Bounds bounds
		{
			get
			{
				// Rotation is ignored here too, where Unity's renderer bounds enclose the rotated
				// mesh or sprite.
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, Vector3.Scale(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)), localSize));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		protected override Vector3 localSize { get { return sprite != null ? sprite.bounds.size : size; } }
	}

	// Blank art: a named size.
	public class Sprite : Object
	{
		public Bounds bounds;

		/// <summary>
		/// Unity builds sprites only through Sprite.Create from a texture; this constructor takes
		/// the size directly.
		/// </summary>
		public Sprite(string name, float width, float height)
		{
			this.name = name;
			bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f));
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public int width, height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
	}

	// Immediate-mode GUI: each draw is kept for this frame with its rotation, so the screen can list it.
	public static class GUI
	{
		internal static List<string> _draws = new List<string>();

		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawTexture(Rect position, Texture image)
		{
			_draws.Add("GUI " + (image != null ? image.name : "(no texture)") + " at " + position + string.Format(System.Globalization.CultureInfo.InvariantCulture, " rotated {0:0.#} about {1}", matrix.angle, matrix.pivot));
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Matrix4x4 m = GUI.matrix;
			m.angle += angle;
			m.pivot = pivotPoint;
			GUI.matrix = m;
		}
	}

	// Clips are a name and a length; a clip may carry an event, a method name sent to this object
	// when it ends. The default clip plays by itself at start when playAutomatically is set.
	public class Animation : Behaviour
	{
		class Clip
		{
			public float length;
			public string eventName;
		}

		Dictionary<string, Clip> _clips = new Dictionary<string, Clip>();
		string _playing;
		float _time;

		public string clip;
		public bool playAutomatically = true;

		public bool isPlaying { get { return _playing != null; } }

		public void AddClip(string name, float length, string eventName)
		{
			Clip c = new Clip();
			c.length = length;
			c.eventName = eventName;
			_clips[name] = c;
		}

		public bool Play() { return clip != null && Play(clip); }

		public bool Play(string animation)
		{
			if (animation == null || !_clips.ContainsKey(animation))
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			_playing = animation;
			_time = 0f;
			return true;
		}

		public bool IsPlaying(string name) { return _playing == name; }

		internal void AutoPlay()
		{
			if (playAutomatically && clip != null) Play(clip);
		}

		internal void Advance(float dt)
		{
			if (_playing == null) return;
			_time += dt;
			Clip c = _clips[_playing];
			if (_time < c.length) return;
			_playing = null;
			// The event fires only once the clip has played to its end, where a Unity animation
			// event may sit at any time within the clip.
			if (!string.IsNullOrEmpty(c.eventName)) gameObject.SendMessage(c.eventName);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		float _endTime = -1f;

		public AudioClip clip;

		public bool isPlaying { get { return _endTime >= 0f && Time.time < _endTime; } }

		public void Play() { _endTime = Time.time + (clip != null ? clip.length : 0f); }
		public void Stop() { _endTime = -1f; }
	}

	// Kept in a file whose path the setting STUNT_PLAYERPREFS names (default: playerprefs.txt in
	// the working folder); read at first use, written by Save() and at quit. One "key<TAB>type<TAB>value" a line.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values;
		static string _path;

		public static string path
		{
			get { return _path ?? System.Environment.GetEnvironmentVariable("STUNT_PLAYERPREFS") ?? "playerprefs.txt"; }
			set
			{
				_path = value;
				_values = null;
			}
		}

		static Dictionary<string, object> Values()
		{
			if (_values != null) return _values;
			_values = new Dictionary<string, object>();
			if (!System.IO.File.Exists(path)) return _values;
			foreach (string line in System.IO.File.ReadAllLines(path))
			{
				string[] parts = line.Split(new char[] { '\t' }, 3);
				if (parts.Length < 3) continue;
				System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
				if (parts[1] == "int") _values[parts[0]] = int.Parse(parts[2], inv);
				else _values[parts[0]] = parts[2];
			}
			return _values;
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { Values().Remove(key); }
		public static void DeleteAll() { Values().Clear(); }

		public static int GetInt(string key)
		{
			object v;
			return Values().TryGetValue(key, out v) && v is int ? (int)v : 0;
		}
		public static void SetInt(string key, int value) { Values()[key] = value; }

		public static string GetString(string key)
		{
			object v;
			return Values().TryGetValue(key, out v) && v is string ? (string)v : string.Empty;
		}
		public static void SetString(string key, string value) { Values()[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values())
			{
				lines.Add(pair.Key + "\t" + (pair.Value is int ? "int" : "string") + "\t" + pair.Value);
			}
			System.IO.File.WriteAllLines(path, lines);
		}
	}
}
