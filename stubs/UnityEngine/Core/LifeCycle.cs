// Stand-in for the Unity engine (not the engine): the scene list, script life cycle (Awake, OnEnable, Start, OnDisable, OnDestroy), messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The live scene: every GameObject that is not a prefab template, in creation order.</summary>
	internal static class Scene
	{
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
		private static readonly List<Object> _pendingDestroy = new List<Object>();

		internal static void Add(GameObject go)
		{
			_objects.Add(go);
		}

		/// <summary>A snapshot of the live objects (safe to change the scene while looping).</summary>
		internal static List<GameObject> Objects()
		{
			List<GameObject> list = new List<GameObject>(_objects.Count);
			foreach (GameObject go in _objects)
			{
				if (!go._destroyed)
				{
					list.Add(go);
				}
			}
			return list;
		}

		internal static int Count
		{
			get { return _objects.Count; }
		}

		/// <summary>Root objects of the scene, in creation order.</summary>
		internal static List<GameObject> Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in _objects)
			{
				if (!go._destroyed && go._transform._parent == null)
				{
					list.Add(go);
				}
			}
			return list;
		}

		internal static void Clear()
		{
			_objects.Clear();
			_pendingStart.Clear();
			_pendingDestroy.Clear();
		}

		// ---- adding components ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (!Object.IsAlive(go))
			{
				Debug.LogError("AddComponent on a destroyed GameObject");
				return null;
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + type + "' is not a component class");
				return null;
			}
			if (type == typeof(Transform))
			{
				return go._transform;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in req.RequiredTypes())
				{
					if (needed != null && go.GetComponent(needed) == null && !needed.IsAbstract)
					{
						AddComponent(go, needed);
					}
				}
			}
			Component comp = CreateComponent(type);
			if (comp == null)
			{
				return null;
			}
			comp._gameObject = go;
			go._components.Add(comp);
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null && go.activeInHierarchy)
			{
				Activate(mb);
			}
			return comp;
		}

		internal static Component CreateComponent(Type type)
		{
			try
			{
				Component comp = (Component)Activator.CreateInstance(type, true);
				Cloner.ApplySerializedDefaults(comp);
				return comp;
			}
			catch (TargetInvocationException e)
			{
				PlayerLoop.ReportException(e.InnerException ?? e);
				return null;
			}
		}

		// ---- activity ----

		/// <summary>Awake (once) and OnEnable of a script whose object is active.</summary>
		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				Messages.Lifecycle(mb, "Awake");
			}
			if (mb._destroyed || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.enabled && !mb._onEnableSent)
			{
				mb._onEnableSent = true;
				Messages.Lifecycle(mb, "OnEnable");
				if (!mb._started && !_pendingStart.Contains(mb))
				{
					_pendingStart.Add(mb);
				}
			}
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			if (mb._onEnableSent)
			{
				mb._onEnableSent = false;
				Messages.Lifecycle(mb, "OnDisable");
			}
		}

		/// <summary>Runs life cycle for every object under root whose active-in-hierarchy state changed.</summary>
		internal static void RefreshActive(GameObject root)
		{
			if (root == null || root._destroyed)
			{
				return;
			}
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(root, all);
			foreach (GameObject go in all)
			{
				if (go._destroyed || go._isTemplate)
				{
					continue;
				}
				bool now = go.activeInHierarchy;
				if (now == go._wasActive)
				{
					continue;
				}
				go._wasActive = now;
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb._destroyed)
					{
						continue;
					}
					if (now)
					{
						if (go.activeInHierarchy)
						{
							Activate(mb);
						}
					}
					else
					{
						Deactivate(mb);
						Coroutines.StopAll(mb);
					}
				}
			}
		}

		internal static void RefreshBehaviour(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb._destroyed || mb._gameObject == null || !mb._gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.enabled)
			{
				Activate(mb);
			}
			else
			{
				Deactivate(mb);
			}
		}

		internal static void CollectHierarchy(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go._transform._children.ToArray())
			{
				CollectHierarchy(child.gameObject, into);
			}
		}

		/// <summary>Puts a template hierarchy (a fresh clone or a built scene object) into the scene and wakes it.</summary>
		internal static void MakeLive(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(root, all);
			foreach (GameObject go in all)
			{
				go._isTemplate = false;
				go._wasActive = false;
				_objects.Add(go);
			}
			RefreshActive(root);
		}

		// ---- Start ----

		internal static void RunPendingStarts()
		{
			for (int guard = 0; guard < 100 && _pendingStart.Count > 0; guard++)
			{
				MonoBehaviour[] batch = _pendingStart.ToArray();
				_pendingStart.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb._started || !mb.isActiveAndEnabled)
					{
						continue;
					}
					mb._started = true;
					object result = Messages.Lifecycle(mb, "Start");
					IEnumerator routine = result as IEnumerator;
					if (routine != null && !mb._destroyed && mb.gameObject.activeInHierarchy)
					{
						Coroutines.Start(mb, routine, "Start");
					}
				}
			}
		}

		// ---- per-frame messages ----

		/// <summary>Sends a frame message (Update, LateUpdate, FixedUpdate, OnGUI) to every started, enabled script.</summary>
		internal static void SendFrameMessage(string message)
		{
			foreach (GameObject go in Objects())
			{
				if (go._destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !mb._started || !mb.isActiveAndEnabled)
					{
						continue;
					}
					if (Messages.Has(mb.GetType(), message))
					{
						Messages.Lifecycle(mb, message);
					}
				}
			}
		}

		/// <summary>Sends a message with one argument to every active script (OnApplicationPause, OnLevelWasLoaded...).</summary>
		internal static void SendToAll(string message, object arg, bool withArg)
		{
			foreach (GameObject go in Objects())
			{
				if (go._destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb._destroyed || !Messages.Has(mb.GetType(), message))
					{
						continue;
					}
					if (!Application.isPlaying && !Messages.RunsInEditMode(mb.GetType()))
					{
						continue;
					}
					Messages.Invoke(mb, message, arg, withArg);
				}
			}
		}

		internal static void RunEngineUpdates()
		{
			foreach (GameObject go in Objects())
			{
				if (go._destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go._components.ToArray())
				{
					if (c is MonoBehaviour || c._destroyed)
					{
						continue;
					}
					Behaviour b = c as Behaviour;
					if (b != null && !b.enabled)
					{
						continue;
					}
					try
					{
						c.EngineUpdate();
					}
					catch (Exception e)
					{
						PlayerLoop.ReportException(e);
					}
				}
			}
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float at)
		{
			if (obj._destroyAt >= 0 && obj._destroyAt <= at)
			{
				return;
			}
			obj._destroyAt = at;
			if (!_pendingDestroy.Contains(obj))
			{
				_pendingDestroy.Add(obj);
			}
		}

		/// <summary>End of frame: destroys what Destroy asked for (whose delay has passed).</summary>
		internal static void ProcessDestroys()
		{
			if (_pendingDestroy.Count == 0)
			{
				return;
			}
			float now = Time.time;
			foreach (Object o in _pendingDestroy.ToArray())
			{
				if (o._destroyed)
				{
					_pendingDestroy.Remove(o);
					continue;
				}
				if (o._destroyAt <= now + 1e-6f)
				{
					_pendingDestroy.Remove(o);
					DestroyNow(o);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				DestroyComponent(comp);
				return;
			}
			obj.OnEngineDestroy();
		}

		private static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(root, all);
			// OnDisable for everything that was enabled, then OnDestroy for everything that woke
			foreach (GameObject go in all)
			{
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb._destroyed)
					{
						Deactivate(mb);
					}
				}
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb._destroyed && mb._awoken)
					{
						Messages.Lifecycle(mb, "OnDestroy");
					}
				}
			}
			if (root._transform._parent != null)
			{
				root._transform.SetParentRaw(null);
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go._components)
				{
					MarkComponentDestroyed(c);
				}
				go._wasActive = false;
				go.OnEngineDestroy();
				_objects.Remove(go);
			}
		}

		private static void DestroyComponent(Component comp)
		{
			// Destroying a Transform is skipped silently here, while Unity keeps it but logs an
			// error.
			if (comp is Transform)
			{
				return;
			}
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
			{
				Deactivate(mb);
				if (mb._awoken && !mb._destroyed)
				{
					Messages.Lifecycle(mb, "OnDestroy");
				}
			}
			if (comp._gameObject != null)
			{
				comp._gameObject._components.Remove(comp);
			}
			MarkComponentDestroyed(comp);
		}

		private static void MarkComponentDestroyed(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Coroutines.StopAll(mb);
				Coroutines.CancelInvoke(mb, null);
				_pendingStart.Remove(mb);
			}
			c.OnEngineDestroy();
		}
	}

	/// <summary>Script messages by name through reflection, private methods included, as Unity does.</summary>
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();
		private static readonly Dictionary<Type, bool> _editMode = new Dictionary<Type, bool>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] found;
			if (_methods.TryGetValue(key, out found))
			{
				return found;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
					{
						continue;
					}
					// an override is found once, at the most derived level
					bool hidden = false;
					foreach (MethodInfo seen in list)
					{
						if (seen.GetParameters().Length == m.GetParameters().Length && seen.GetBaseDefinition() == m.GetBaseDefinition())
						{
							hidden = true;
						}
					}
					if (!hidden)
					{
						list.Add(m);
					}
				}
			}
			found = list.ToArray();
			_methods[key] = found;
			return found;
		}

		internal static bool Has(Type type, string name)
		{
			return Find(type, name).Length > 0;
		}

		internal static bool RunsInEditMode(Type type)
		{
			bool result;
			if (!_editMode.TryGetValue(type, out result))
			{
				result = type.GetCustomAttributes(typeof(ExecuteInEditMode), true).Length > 0;
				_editMode[type] = result;
			}
			return result;
		}

		/// <summary>A life-cycle message with no argument; skipped for non-ExecuteInEditMode scripts when not playing.</summary>
		internal static object Lifecycle(MonoBehaviour mb, string name)
		{
			if (!Application.isPlaying && !RunsInEditMode(mb.GetType()))
			{
				return null;
			}
			return Invoke(mb, name, null, false);
		}

		/// <summary>Calls the named method: with the argument when it takes one, else without. Exceptions are logged, as Unity does.</summary>
		internal static object Invoke(object target, string name, object arg, bool withArg)
		{
			MethodInfo[] methods = Find(target.GetType(), name);
			MethodInfo chosen = null;
			object[] args = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (withArg && ps.Length == 1 && ArgFits(ps[0].ParameterType, arg))
				{
					chosen = m;
					args = new object[] { arg };
					break;
				}
			}
			if (chosen == null)
			{
				foreach (MethodInfo m in methods)
				{
					if (m.GetParameters().Length == 0)
					{
						chosen = m;
						args = null;
						break;
					}
				}
			}
			if (chosen == null)
			{
				return null;
			}
			try
			{
				return chosen.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				PlayerLoop.ReportException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				PlayerLoop.ReportException(e);
			}
			return null;
		}

		private static bool ArgFits(Type parameterType, object arg)
		{
			if (arg == null)
			{
				return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
			}
			return parameterType.IsInstanceOfType(arg);
		}

		/// <summary>SendMessage: every script on the object that has the method gets it (disabled ones too).</summary>
		internal static bool SendToObject(GameObject go, string name, object arg, bool withArg)
		{
			if (go == null || !go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed || !Has(mb.GetType(), name))
				{
					continue;
				}
				received = true;
				Invoke(mb, name, arg, withArg);
			}
			return received;
		}
	}

	/// <summary>Finds classes by name in every loaded assembly (components named in data files, AddComponent(string), blank prefabs).</summary>
	internal static class TypeFinder
	{
		private static readonly Dictionary<string, Type> _cache = new Dictionary<string, Type>();
		private static bool _referencesLoaded;
		private static int _assemblyCount;

		internal static bool NameMatches(Type t, string name)
		{
			return t.Name == name || t.FullName == name;
		}

		internal static Type FindComponentType(string name)
		{
			return Find(name, typeof(Component));
		}

		internal static Type FindMonoBehaviourType(string name)
		{
			return Find(name, typeof(MonoBehaviour));
		}

		internal static Type Find(string name, Type baseType)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			string key = baseType.FullName + ":" + name;
			Type found;
			lock (_cache)
			{
				int loaded = AppDomain.CurrentDomain.GetAssemblies().Length;
				if (loaded != _assemblyCount)
				{
					// new assemblies: forget the misses
					_assemblyCount = loaded;
					List<string> misses = new List<string>();
					foreach (KeyValuePair<string, Type> kv in _cache)
					{
						if (kv.Value == null)
						{
							misses.Add(kv.Key);
						}
					}
					foreach (string m in misses)
					{
						_cache.Remove(m);
					}
				}
				if (_cache.TryGetValue(key, out found))
				{
					return found;
				}
			}
			found = Scan(name, baseType);
			if (found == null && !_referencesLoaded)
			{
				LoadReferences();
				found = Scan(name, baseType);
			}
			lock (_cache)
			{
				// misses are remembered too (assemblies that load later are not expected)
				_cache[key] = found;
			}
			return found;
		}

		private static Type Scan(string name, Type baseType)
		{
			Type fallback = null;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic || !UsesEngine(asm))
				{
					continue;
				}
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null || !baseType.IsAssignableFrom(t) || t.IsAbstract)
					{
						continue;
					}
					if (t.FullName == name)
					{
						return t;
					}
					if (t.Name == name && fallback == null)
					{
						fallback = t;
					}
				}
			}
			return fallback;
		}

		private static bool UsesEngine(Assembly asm)
		{
			if (asm == typeof(Object).Assembly)
			{
				return true;
			}
			foreach (AssemblyName n in asm.GetReferencedAssemblies())
			{
				if (n.Name == "UnityEngine")
				{
					return true;
				}
			}
			return false;
		}

		private static void LoadReferences()
		{
			_referencesLoaded = true;
			try
			{
				Assembly entry = Assembly.GetEntryAssembly();
				if (entry == null)
				{
					return;
				}
				foreach (AssemblyName n in entry.GetReferencedAssemblies())
				{
					try
					{
						Assembly.Load(n);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}
	}
}
