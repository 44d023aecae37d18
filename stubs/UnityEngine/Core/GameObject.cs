// Stand-in for the Unity engine (not the engine): GameObject (components, tag, layer, activity, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		private bool _activeSelf = true;
		private string _tag = "Untagged";
		private int _layer;
		// a prefab template (loaded resource or clone under construction): out of the scene, never active
		internal bool _isTemplate;
		// whether life cycle saw this object active in the hierarchy last time
		internal bool _wasActive;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		/// <summary>Engine constructor: a template stays out of the scene until made live.</summary>
		internal GameObject(string name, bool template)
		{
			base.name = name;
			_isTemplate = template;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (!template)
			{
				Scene.Add(this);
				_wasActive = activeInHierarchy;
			}
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public string tag
		{
			get { return _tag; }
			// Any string is stored and null becomes Untagged, while Unity throws for a tag that is
			// not defined in its tag manager.
			set { _tag = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return _layer; }
			// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
			// for anything else.
			set { _layer = value; }
		}

		public bool CompareTag(string tag)
		{
			return _tag == tag;
		}

		// ---- activity ----

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed || _isTemplate || !_activeSelf)
				{
					return false;
				}
				Transform p = _transform != null ? _transform._parent : null;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Active in the hierarchy; for a prefab template, active within the template.</summary>
		internal bool activeForQuery
		{
			get
			{
				if (!_isTemplate)
				{
					return activeInHierarchy;
				}
				Transform p = _transform._parent;
				return _activeSelf && !_destroyed && (p == null || p.gameObject.activeForQuery);
			}
		}

		/// <summary>Unity 3 style: reads activeSelf-in-hierarchy, sets this object only.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			_activeSelf = value;
			Scene.RefreshActive(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActiveFlagRecursively(this, state);
			Scene.RefreshActive(this);
		}

		private static void SetActiveFlagRecursively(GameObject go, bool state)
		{
			go._activeSelf = state;
			foreach (Transform child in go._transform._children.ToArray())
			{
				SetActiveFlagRecursively(child.gameObject, state);
			}
		}

		/// <summary>Sets the flag without running life cycle (used while building templates).</summary>
		internal void SetActiveFlag(bool value)
		{
			_activeSelf = value;
		}

		// ---- components ----

		public Component AddComponent(Type componentType)
		{
			return Scene.AddComponent(this, componentType);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Scene.AddComponent(this, typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = TypeFinder.FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no component class named '" + className + "'");
				return null;
			}
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && TypeFinder.NameMatches(c.GetType(), type))
				{
					return c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
			return ToComponentArray(list, type);
		}

		public T[] GetComponents<T>()
		{
			return ToArrayOf<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!activeForQuery)
			{
				return null;
			}
			Component c = GetComponent(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in _transform._children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(this, type, includeInactive, list);
			return ToComponentArray(list, type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return ToArrayOf<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ToArrayOf<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeForQuery)
			{
				return;
			}
			foreach (Component c in go._components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
			foreach (Transform child in go._transform._children)
			{
				CollectInChildren(child.gameObject, type, includeInactive, list);
			}
		}

		internal static Component[] ToComponentArray(List<Component> list, Type type)
		{
			Type elem = typeof(Component).IsAssignableFrom(type) ? type : typeof(Component);
			Array arr = Array.CreateInstance(elem, list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				arr.SetValue(list[i], i);
			}
			return (Component[])arr;
		}

		internal static T[] ToArrayOf<T>(Component[] source)
		{
			T[] result = new T[source.Length];
			for (int i = 0; i < source.Length; i++)
			{
				result[i] = (T)(object)source[i];
			}
			return result;
		}

		// ---- shortcuts ----

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Messages.SendToObject(this, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		private static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			if (!go.activeInHierarchy)
			{
				return false;
			}
			bool received = Messages.SendToObject(go, methodName, parameter, true);
			foreach (Transform child in go._transform._children.ToArray())
			{
				received |= Broadcast(child.gameObject, methodName, parameter);
			}
			return received;
		}

		// ---- static finds ----

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in Scene.Objects())
			{
				if (go.name != first || !go.activeInHierarchy)
				{
					continue;
				}
				if (rooted && go._transform._parent != null)
				{
					continue;
				}
				if (rest == null)
				{
					return go;
				}
				Transform t = go._transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just finds nothing here, whereas Unity throws for an
			// undefined tag.
			foreach (GameObject go in Scene.Objects())
			{
				if (go._tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// This is internal in this stub, while Unity's FindGameObjectsWithTag is public, and an
		/// undefined tag gives an empty array here instead of Unity's exception.
		/// </summary>
		internal static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Scene.Objects())
			{
				if (go._tag == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		internal override void OnEngineDestroy()
		{
			base.OnEngineDestroy();
		}
	}
}
