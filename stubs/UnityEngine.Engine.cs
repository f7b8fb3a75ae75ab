// Stand-in for the Unity engine's player loop: the fixed frame step, Time, the scenes that the
// host registers and Application loads, Instantiate and Destroy, Invoke and coroutines, the input
// device that the host plays (Input, Screen), Debug and the quit. The host (play/) drives it
// through the class Engine, which Unity itself doesn't have.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal Stack<IEnumerator> _routines = new Stack<IEnumerator>();
		internal object _waitFor;
		internal float _resumeAt;
		internal bool _done;
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime here is always the fixed frameStep scaled by timeScale, unlike Unity, where it
		/// follows the real length of each frame; with timeScale at 0 it is 0 in both.
		/// </summary>
		public static float deltaTime { get { return Engine.frameStep * timeScale; } }
		public static float timeScale = 1f;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.IndexOf(name)); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(Engine.IndexOf(name)); }

		// Like Unity, the frame ends first; the host then stops.
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quitRequested = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size here is a plain settable field that starts at 960 by 640, unlike Unity,
		/// where width and height are read-only and report the real display or window.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	/// <summary>
	/// Only None and Escape exist in this stub, unlike Unity's KeyCode, which names every key and
	/// button.
	/// </summary>
	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	// The device's state in this frame. The host feeds it through Engine between frames.
	public static class Input
	{
		internal static bool _buttonDown, _buttonUp;
		internal static List<Touch> _touches = new List<Touch>();
		internal static HashSet<KeyCode> _keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only button 0 ever reports a press or release in this stub, unlike Unity, which also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && _buttonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _buttonUp; }
		public static bool GetKey(KeyCode key) { return _keys.Contains(key); }

		public static int touchCount { get { return _touches.Count; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to standard output here, with a WARNING or ERROR prefix, instead of Unity's
		/// log and console.
		/// </summary>
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogWarning(object message) { System.Console.WriteLine("WARNING: " + message); }
		public static void LogError(object message) { System.Console.WriteLine("ERROR: " + message); }
	}

	// The host's side of the engine: registers the scenes, runs frames, plays the device.
	public static class Engine
	{
		public static float frameStep = 1f / 30f;
		public static bool quitRequested;

		static List<KeyValuePair<string, System.Action>> _scenes = new List<KeyValuePair<string, System.Action>>();
		static List<GameObject> _objects = new List<GameObject>();
		static List<Behaviour> _awakeLater = new List<Behaviour>();
		static List<Object> _toDestroy = new List<Object>();
		static List<Coroutine> _coroutines = new List<Coroutine>();
		static List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> _invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
		static HashSet<long> _overlaps = new HashSet<long>();
		static Dictionary<Collider, int> _ids = new Dictionary<Collider, int>(new Same());
		static bool _building;
		static int _loadRequest = -1;
		static AsyncOperation _loadOperation;
		static bool _pendingDown, _pendingUp;
		static List<Touch> _fingers = new List<Touch>();

		// Build order: index = position in the list.
		public static void AddScene(string name, System.Action build) { _scenes.Add(new KeyValuePair<string, System.Action>(name, build)); }

		// Destroys every object (OnDestroy, as at the end of a run) and drops the scenes and pending
		// calls: a test's fresh start.
		public static void Reset()
		{
			foreach (Behaviour b in Behaviours())
			{
				if (b._awoken) Messages.Call(b, "OnDestroy", null, false);
			}
			foreach (GameObject go in _objects) Mark(go);
			_scenes.Clear();
			_objects.Clear();
			_awakeLater.Clear();
			_toDestroy.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_overlaps.Clear();
			_loadRequest = -1;
			_loadOperation = null;
			quitRequested = false;
			Time.timeScale = 1f;
			Time.time = 0f;
			Time.timeSinceLevelLoad = 0f;
			Application.loadedLevel = -1;
			Application.loadedLevelName = string.Empty;
			AudioListener.volume = 1f;
			Input._keys.Clear();
			Input._touches.Clear();
			Input._buttonDown = Input._buttonUp = false;
			_pendingDown = _pendingUp = false;
			_fingers.Clear();
			GUI._draws.Clear();
		}

		// Loads scene 0, as the player does at its start.
		public static void Start()
		{
			RequestLoad(0);
			LoadPending();
		}

		public static void Run(float seconds)
		{
			int frames = (int)System.Math.Ceiling(seconds / frameStep - 1e-4);
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		// One frame: input, Start, triggers, Update, Invoke and coroutines, clips, OnGUI, then the
		// destroyed objects go and a requested scene loads.
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			ReadDevice();

			foreach (Behaviour b in Behaviours())
			{
				if (b._started || !b._awoken || !b.enabled || !Alive(b)) continue;
				b._started = true;
				if (b is Animation) ((Animation)b).AutoPlay();
				else Messages.Call(b, "Start", null, false);
			}

			Triggers();

			foreach (Behaviour b in Behaviours())
			{
				if (b._started && b.enabled && Alive(b)) Messages.Call(b, "Update", null, false);
			}

			RunInvokes();
			RunCoroutines();

			foreach (Behaviour b in Behaviours())
			{
				if (b is Animation && b._started && b.enabled && Alive(b)) ((Animation)b).Advance(Time.deltaTime);
			}

			GUI._draws.Clear();
			foreach (Behaviour b in Behaviours())
			{
				if (b._started && b.enabled && Alive(b)) Messages.Call(b, "OnGUI", null, false);
			}

			DestroyPending();
			LoadPending();
		}

		// Unity's quit: OnApplicationQuit to every script, PlayerPrefs written.
		public static void Quit()
		{
			foreach (Behaviour b in Behaviours())
			{
				if (b._awoken) Messages.Call(b, "OnApplicationQuit", null, false);
			}
			PlayerPrefs.Save();
		}

		// The live objects of the loaded scene and the kept ones, in creation order.
		public static List<GameObject> Live()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in _objects)
			{
				if (!go._destroyed && !go._prefab) live.Add(go);
			}
			return live;
		}

		// A template outside the scene: Find doesn't see it and it gets no messages.
		public static void MakePrefab(GameObject go)
		{
			go._prefab = true;
			foreach (Transform t in go.GetComponentsInChildren<Transform>()) t.gameObject._prefab = true;
		}

		// The device, played by the host between frames.
		public static void MovePointer(Vector2 screen) { Input.mousePosition = screen; }
		public static void PointerDown() { _pendingDown = true; }
		public static void PointerUp() { _pendingUp = true; }
		public static void KeyDown(KeyCode key) { Input._keys.Add(key); }
		public static void KeyUp(KeyCode key) { Input._keys.Remove(key); }
		// Each touch is another finger; the first one also acts as the mouse, as Unity does on a
		// touch device. Lifting ends every finger.
		public static void TouchDown(Vector2 screen)
		{
			Touch t = new Touch();
			t.fingerId = _fingers.Count;
			t.phase = TouchPhase.Began;
			t.position = screen;
			_fingers.Add(t);
			if (t.fingerId == 0)
			{
				Input.mousePosition = screen;
				_pendingDown = true;
			}
		}

		public static void TouchUp()
		{
			if (_fingers.Count == 0) return;
			for (int i = 0; i < _fingers.Count; i++)
			{
				Touch t = _fingers[i];
				t.phase = TouchPhase.Ended;
				_fingers[i] = t;
			}
			_pendingUp = true;
		}

		// Where a camera that renders the object shows it: the highest camera whose view holds the
		// centre of its collider (or renderer).
		public static Vector2? ScreenPointOf(GameObject go)
		{
			Vector3 centre = go.collider != null ? go.collider.bounds.center : go.renderer != null ? go.renderer.bounds.center : go.transform.position;
			Camera best = null;
			Vector3 point = Vector3.zero;
			foreach (Camera cam in Cameras())
			{
				if ((cam.cullingMask & (1 << go.layer)) == 0) continue;
				Vector3 v = cam.WorldToViewportPoint(centre);
				if (v.x < 0f || v.x > 1f || v.y < 0f || v.y > 1f) continue;
				if (best == null || cam.depth > best.depth)
				{
					best = cam;
					point = cam.WorldToScreenPoint(centre);
				}
			}
			if (best == null) return null;
			return new Vector2(point.x, point.y);
		}

		static List<Camera> Cameras()
		{
			List<Camera> cams = new List<Camera>();
			foreach (GameObject go in Live())
			{
				Camera cam = go.camera;
				if (cam != null && cam.enabled && go.activeInHierarchy) cams.Add(cam);
			}
			return cams;
		}

		// What is shown: each active object with an enabled renderer (with its text and where it
		// is), the GUI texts and the GUI draws.
		public static List<string> Shown()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in Live())
			{
				if (!go.activeInHierarchy) continue;
				Renderer r = go.renderer;
				GUIText g = go.GetComponent<GUIText>();
				TextMesh text = go.GetComponent<TextMesh>();
				string line = null;
				if (r != null && r.enabled)
				{
					SpriteRenderer sr = r as SpriteRenderer;
					line = go.name + (sr != null && sr.sprite != null ? " [" + sr.sprite.name + "]" : "");
					if (text != null) line += " \"" + text.text + "\"";
				}
				else if (g != null && g.enabled)
				{
					line = go.name + " \"" + g.text + "\"";
				}
				if (line != null) lines.Add(line + " at " + go.transform.position);
			}
			lines.AddRange(GUI._draws);
			return lines;
		}

		internal static int IndexOf(string name)
		{
			for (int i = 0; i < _scenes.Count; i++)
			{
				if (_scenes[i].Key == name) return i;
			}
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return -1;
		}

		internal static AsyncOperation RequestLoad(int index)
		{
			AsyncOperation op = new AsyncOperation();
			if (index < 0 || index >= _scenes.Count) return op;
			_loadRequest = index;
			_loadOperation = op;
			return op;
		}

		static void LoadPending()
		{
			if (_loadRequest < 0) return;
			int index = _loadRequest;
			AsyncOperation op = _loadOperation;
			_loadRequest = -1;
			foreach (GameObject go in Live())
			{
				if (!go.transform.root.gameObject._kept) Destroy(go);
			}
			DestroyPending();
			_overlaps.Clear();
			Application.loadedLevel = index;
			Application.loadedLevelName = _scenes[index].Key;
			Time.timeSinceLevelLoad = 0f;
			_building = true;
			try
			{
				_scenes[index].Value();
			}
			finally
			{
				_building = false;
			}
			AwakeQueued();
			op.isDone = true;
			foreach (Behaviour b in Behaviours())
			{
				if (b._awoken && Alive(b)) Messages.Call(b, "OnLevelWasLoaded", index, true);
			}
		}

		internal static void Register(GameObject go) { _objects.Add(go); }

		// Awake comes when the object is first active; while a scene is built, once it is whole.
		internal static void Added(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null) return;
			_awakeLater.Add(b);
			if (!_building) AwakeQueued();
		}

		internal static void Activated(GameObject go)
		{
			if (!_building) AwakeQueued();
		}

		static void AwakeQueued()
		{
			for (int i = 0; i < _awakeLater.Count; i++)
			{
				Behaviour b = _awakeLater[i];
				if (!b._destroyed && !b.gameObject._prefab && !b.gameObject.activeInHierarchy) continue;
				_awakeLater.RemoveAt(i);
				i--;
				if (b._destroyed || b.gameObject._prefab) continue;
				b._awoken = true;
				Messages.Call(b, "Awake", null, false);
			}
		}

		static bool Alive(Component c)
		{
			return !c._destroyed && !c.gameObject._destroyed && !c.gameObject._prefab && c.gameObject.activeInHierarchy;
		}

		static List<Behaviour> Behaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in Live())
			{
				foreach (Component c in go._components)
				{
					if (c is Behaviour && !c._destroyed) list.Add((Behaviour)c);
				}
			}
			return list;
		}

		internal static void Destroy(Object obj)
		{
			if ((object)obj != null && !_toDestroy.Exists(o => ReferenceEquals(o, obj))) _toDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			while (_toDestroy.Count > 0)
			{
				Object obj = _toDestroy[0];
				_toDestroy.RemoveAt(0);
				if (obj._destroyed) continue;
				if (obj is GameObject)
				{
					GameObject go = (GameObject)obj;
					foreach (Transform t in go.transform._children.ToArray()) Destroy(t.gameObject);
					foreach (Component c in go._components.ToArray())
					{
						if (c is Behaviour && ((Behaviour)c)._awoken) Messages.Call(c, "OnDestroy", null, false);
					}
					Mark(go);
					if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
					_objects.Remove(go);
				}
				else if (obj is Component && !(obj is Transform))
				{
					Component c = (Component)obj;
					if (c is Behaviour && ((Behaviour)c)._awoken) Messages.Call(c, "OnDestroy", null, false);
					c._destroyed = true;
					c.gameObject._components.Remove(c);
				}
			}
		}

		static void Mark(GameObject go)
		{
			go._destroyed = true;
			foreach (Component c in go._components) c._destroyed = true;
		}

		// Clones the object with its children and components; references that led inside the
		// original hierarchy lead inside the clone.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new Same());
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Value is Component) Remap((Component)pair.Value, map);
			}
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Value is Component) Added((Component)pair.Value);
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go._active = source._active;
			go.transform.CopyFrom(source.transform);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component copy = (Component)c.Copy();
				copy.gameObject = go;
				if (copy is Behaviour)
				{
					((Behaviour)copy)._awoken = false;
					((Behaviour)copy)._started = false;
				}
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform._children)
			{
				if (child._destroyed) continue;
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.Attach(go.transform);
			}
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (System.Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					if (value is Object)
					{
						Object mapped;
						if (map.TryGetValue((Object)value, out mapped)) f.SetValue(c, mapped);
					}
					else if (value is IList && !(value is string))
					{
						f.SetValue(c, CopyList((IList)value, map));
					}
				}
			}
		}

		static IList CopyList(IList list, Dictionary<Object, Object> map)
		{
			IList copy = list is System.Array ? (IList)((System.Array)list).Clone() : (IList)System.Activator.CreateInstance(list.GetType());
			for (int i = 0; i < list.Count; i++)
			{
				object item = list[i];
				Object mapped;
				if (item is Object && map.TryGetValue((Object)item, out mapped)) item = mapped;
				if (list is System.Array) copy[i] = item;
				else copy.Add(item);
			}
			return copy;
		}

		class Same : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			_invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(owner, new KeyValuePair<string, float>(method, Time.time + time)));
		}

		static void RunInvokes()
		{
			foreach (KeyValuePair<MonoBehaviour, KeyValuePair<string, float>> call in _invokes.ToArray())
			{
				if (call.Value.Value > Time.time + 1e-5f) continue;
				_invokes.Remove(call);
				if (call.Key._destroyed) continue;
				if (!Messages.Call(call.Key, call.Value.Key, null, false))
				{
					Debug.LogError("Trying to Invoke method: " + call.Key.GetType().Name + "." + call.Value.Key + " couldn't be called.");
				}
			}
		}

		// Runs the routine to its first yield now, as Unity does.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co._owner = owner;
			co._routines.Push(routine);
			Step(co);
			if (!co._done) _coroutines.Add(co);
			return co;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy)
				{
					_coroutines.Remove(co);
					continue;
				}
				if (!Ready(co)) continue;
				Step(co);
				if (co._done) _coroutines.Remove(co);
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co._waitFor;
			if (w is WaitForSeconds) return Time.time + 1e-5f >= co._resumeAt;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w)._done;
			return true;
		}

		static void Step(Coroutine co)
		{
			while (co._routines.Count > 0)
			{
				IEnumerator routine = co._routines.Peek();
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + co._owner.GetType().Name + ")\n" + e.StackTrace);
					more = false;
					co._routines.Clear();
					break;
				}
				if (!more)
				{
					co._routines.Pop();
					continue;
				}
				object w = routine.Current;
				if (w is IEnumerator)
				{
					co._routines.Push((IEnumerator)w);
					continue;
				}
				co._waitFor = w;
				if (w is WaitForSeconds) co._resumeAt = Time.time + ((WaitForSeconds)w)._seconds;
				return;
			}
			co._done = true;
		}

		static void ReadDevice()
		{
			Input._buttonDown = _pendingDown;
			Input._buttonUp = _pendingUp;
			_pendingDown = _pendingUp = false;
			Input._touches.Clear();
			Input._touches.AddRange(_fingers);
			_fingers.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < _fingers.Count; i++)
			{
				Touch t = _fingers[i];
				// Fingers never move in this stub: after the frame they begin in, they stay
				// Stationary until TouchUp, so Moved and Canceled never appear, unlike Unity,
				// which reports Moved as a finger slides.
				t.phase = TouchPhase.Stationary;
				_fingers[i] = t;
			}
		}

		// OnTriggerEnter once, when a collider's bounds start to overlap a trigger's.
		static void Triggers()
		{
			// This stub tests overlap on the axis-aligned bounds of the colliders, with no
			// Rigidbody needed, and sends only OnTriggerEnter. Unity tests the real shapes, needs
			// a Rigidbody on one side and also sends OnTriggerStay and OnTriggerExit.
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Live())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go._components)
				{
					if (c is Collider && ((Collider)c).enabled) all.Add((Collider)c);
				}
			}
			HashSet<long> now = new HashSet<long>();
			foreach (Collider trigger in all)
			{
				if (!trigger.isTrigger) continue;
				foreach (Collider other in all)
				{
					if (other.isTrigger || other.gameObject == trigger.gameObject) continue;
					if (!trigger.bounds.Intersects(other.bounds)) continue;
					long key = (long)Id(trigger) << 32 | (uint)Id(other);
					now.Add(key);
					if (_overlaps.Contains(key)) continue;
					trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
					other.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
				}
			}
			_overlaps = now;
		}

		static int Id(Collider c)
		{
			int id;
			if (!_ids.TryGetValue(c, out id))
			{
				id = _ids.Count + 1;
				_ids[c] = id;
			}
			return id;
		}
	}
}
