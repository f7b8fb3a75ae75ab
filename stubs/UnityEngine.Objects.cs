// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Messages reach scripts by reflection, as Unity's native side does;
// the frame loop that sends them is in UnityEngine.Engine.cs.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class HideInInspector : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class ExecuteInEditMode : System.Attribute { }

	public class Object
	{
		internal bool _destroyed;
		string _name = string.Empty;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Dead(Object o) { return (object)o == null || o._destroyed; }

		// A destroyed object compares equal to null and is false as a bool, as in Unity.
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && Dead(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj); }

		// Of a component, its object is kept; the whole hierarchy goes with its root.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject._kept = true;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.Live())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go._components)
				{
					if (c is T) return (T)(object)c;
				}
			}
			return null;
		}

		internal Object Copy() { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _active = true;
		internal bool _kept;
		internal bool _prefab;
		Transform _transform;

		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.gameObject = this;
			_components.Add(_transform);
			Engine.Register(this);
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			_transform = new Transform();
			_transform.gameObject = this;
			_components.Add(_transform);
		}

		public Transform transform { get { return _transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Unity calls OnDisable on the object's enabled scripts when it is deactivated; here
			// false only clears the flag, and only activation is passed on to the engine.
			_active = value;
			if (value) Engine.Activated(this);
		}

		// Active objects of the loaded scene and of the kept ones; never prefabs.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Live())
			{
				// Unity's Find reads a name containing '/' as a path through the hierarchy; this
				// stub compares the whole string with each object's name, so such a path finds
				// nothing unless an object has that exact name.
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = System.Activator.CreateInstance<T>();
			c.gameObject = this;
			_components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && c is T) return c as T;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Component c in _components)
			{
				if (!c._destroyed && c is T) found.Add(c as T);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		// This object first, then its active children, depth first.
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : class
		{
			if (!_active) return;
			foreach (Component c in _components)
			{
				if (!c._destroyed && c is T) found.Add(c as T);
			}
			foreach (Transform child in _transform._children)
			{
				child.gameObject.Collect(found);
			}
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Camera camera { get { return gameObject.camera; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: Unity's enabled is a property whose setter calls OnEnable or
		/// OnDisable, while changing this field calls nothing.
		/// </summary>
		public bool enabled = true;
		internal bool _awoken;
		internal bool _started;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object result = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return result is IEnumerator ? StartCoroutine((IEnumerator)result) : null;
		}
	}

	public class Transform : Component
	{
		internal List<Transform> _children = new List<Transform>();
		Transform _parent;
		Vector3 _localPosition;
		Vector3 _localScale = Vector3.one;

		public Quaternion rotation = Quaternion.identity;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 position
		{
			// World position and scale here combine only the parents' positions and scales; Unity
			// also applies each parent's rotation, so under a rotated parent Unity gives other
			// world positions.
			get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
			set { _localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
		}

		// A new parent keeps the world position and scale, as Unity does.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 pos = position;
				Vector3 scale = lossyScale;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (_parent != null) _parent._children.Add(this);
				_localScale = _parent == null ? scale : Divide(scale, _parent.lossyScale);
				position = pos;
			}
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		// A direct child by name, or a path such as "a/b".
		public Transform FindChild(string name)
		{
			string[] parts = name.Split('/');
			Transform t = this;
			foreach (string part in parts)
			{
				Transform next = null;
				foreach (Transform child in t._children)
				{
					if (!child._destroyed && child.gameObject.name == part) { next = child; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 InverseTransformPoint(Vector3 position) { return Divide(position - this.position, lossyScale); }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		internal void CopyFrom(Transform t)
		{
			_localPosition = t._localPosition;
			_localScale = t._localScale;
			rotation = t.rotation;
		}

		internal void Attach(Transform parent)
		{
			_parent = parent;
			parent._children.Add(this);
		}
	}

	// Finds and calls the methods that Unity calls by name: public or private, declared on the
	// class or a base class.
	internal static class Messages
	{
		static Dictionary<string, MethodInfo> _cache = new Dictionary<string, MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A method with that many parameters, else one without any.
		public static MethodInfo Find(System.Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (_cache.TryGetValue(key, out found)) return found;
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod) { found = m; break; }
				}
			}
			if (found == null && parameters == 1) found = Find(type, name, 0);
			_cache[key] = found;
			return found;
		}

		// Calls the method on one component; true when it had one.
		public static bool Call(Component c, string name, object value, bool hasValue)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = Find(c.GetType(), name, hasValue ? 1 : 0);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			object result;
			try
			{
				result = m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + c.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace);
				return true;
			}
			if (result is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			return true;
		}

		public static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go._components.ToArray())
			{
				if (!c._destroyed && Call(c, name, value, hasValue)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}
	}
}

// Unity's UI namespace: LGLevelData names it, and uses none of its types.
namespace UnityEngine.UI { }
