// Stand-in for the Unity engine (not the engine): the base Object (identity, the destroyed-equals-null rule, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		private static int _nextInstanceId = 0;
		// every Object ever made, weakly held, for Resources.FindObjectsOfTypeAll / FindObjectsOfType on assets
		private static readonly List<WeakReference<Object>> _allObjects = new List<WeakReference<Object>>();
		private static int _pruneAt = 1024;

		private int _instanceId;
		private string _name = "";
		internal bool _destroyed;
		internal bool _dontDestroyOnLoad;
		internal float _destroyAt = -1f; // pending Destroy(obj, t): Time.time to destroy at, -1 none

		public Object()
		{
			_instanceId = --_nextInstanceId;
			Register(this);
		}

		private static void Register(Object o)
		{
			lock (_allObjects)
			{
				_allObjects.Add(new WeakReference<Object>(o));
				if (_allObjects.Count > _pruneAt)
				{
					_allObjects.RemoveAll(w => !w.TryGetTarget(out Object t) || t._destroyed);
					_pruneAt = Math.Max(1024, _allObjects.Count * 2);
				}
			}
		}

		/// <summary>Every live Object (scene objects, prefab templates, assets, scriptable objects).</summary>
		internal static List<Object> AllLiveObjects()
		{
			List<Object> result = new List<Object>();
			lock (_allObjects)
			{
				foreach (WeakReference<Object> w in _allObjects)
				{
					if (w.TryGetTarget(out Object o) && !o._destroyed)
					{
						result.Add(o);
					}
				}
			}
			return result;
		}

		internal static void ForgetAllObjects()
		{
			lock (_allObjects)
			{
				_allObjects.Clear();
			}
		}

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID()
		{
			return _instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return _instanceId;
		}

		/// <summary>Unity's rule: a destroyed Object compares equal to null.</summary>
		internal static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o._destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !IsAlive(a);
			bool bNull = !IsAlive(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy._instanceId = --_nextInstanceId;
			copy._destroyed = false;
			copy._dontDestroyOnLoad = false;
			copy._destroyAt = -1f;
			Register(copy);
			return copy;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			Scene.ScheduleDestroy(obj, Time.time + Math.Max(0f, t));
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			Scene.DestroyNow(obj);
		}

		/// <summary>Marks this Object destroyed (== null from now on). GameObject/Component override to tear down.</summary>
		internal virtual void OnEngineDestroy()
		{
			_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (!IsAlive(target))
			{
				return;
			}
			Component c = target as Component;
			if (c != null)
			{
				target = c.gameObject;
			}
			// Any GameObject gets the flag here, root or child, with no check or warning; Unity
			// only keeps root GameObjects (or components on them) across loads and logs a warning
			// when given anything else.
			target._dontDestroyOnLoad = true;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			bool sceneTypes = type.IsInterface || typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component)) || type.IsAssignableFrom(typeof(GameObject));
			if (sceneTypes)
			{
				foreach (GameObject go in Scene.Objects())
				{
					if (!go.activeInHierarchy)
					{
						continue;
					}
					if (type.IsInstanceOfType(go))
					{
						found.Add(go);
					}
					foreach (Component comp in go._components)
					{
						if (type.IsInstanceOfType(comp) && !comp._destroyed)
						{
							found.Add(comp);
						}
					}
				}
			}
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				// assets and scriptable objects
				foreach (Object o in AllLiveObjects())
				{
					if (o is GameObject || o is Component)
					{
						continue;
					}
					if (type.IsInstanceOfType(o))
					{
						found.Add(o);
					}
				}
			}
			return ToTypedArray(found, type);
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return FindObjectsOfType(type);
		}

		internal static Object[] ToTypedArray(List<Object> list, Type type)
		{
			Type elem = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			Array arr = Array.CreateInstance(elem, list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				arr.SetValue(list[i], i);
			}
			return (Object[])arr;
		}
	}
}
