// Stand-in for the Unity engine (not the engine): Resources.Load from the Resources/ data folder (JSON prefabs, text assets, blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Resources.Load(path, type) rules:
	/// - GameObject (or a Component type, or no type): &lt;root&gt;/&lt;path&gt;.json is a prefab data file (see PrefabData);
	///   without one, a blank prefab carrying the MonoBehaviour class named like the path's last part (with its
	///   RequireComponents), or an empty object. Prefabs are templates: out of the scene, never updated.
	/// - TextAsset: &lt;root&gt;/&lt;path&gt;.txt or &lt;root&gt;/&lt;path&gt; (also .xml .json .bytes .csv); else a blank one.
	/// - Any other Object type (Texture, Material, AudioClip...): a blank placeholder named after the path.
	/// Loaded objects are cached per path and kind. Paths are matched case-insensitively as in Unity.
	/// </summary>
	public static partial class Resources
	{
		private static string _root;
		private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private static readonly string[] _textExtensions = { ".txt", "", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

		/// <summary>The data folder: env RESOURCES_DIR, else the nearest "Resources" folder up from the current directory, else from the program's folder.</summary>
		internal static string root
		{
			get
			{
				if (_root == null)
				{
					_root = FindDefaultRoot();
				}
				return _root;
			}
			set
			{
				_root = value;
				_cache.Clear();
			}
		}

		private static string FindDefaultRoot()
		{
			string env = Environment.GetEnvironmentVariable("RESOURCES_DIR");
			if (!string.IsNullOrEmpty(env))
			{
				return env;
			}
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (d.Name == "Resources")
					{
						return d.FullName;
					}
					string candidate = Path.Combine(d.FullName, "Resources");
					if (Directory.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		}

		internal static void ClearCache()
		{
			foreach (Object o in _cache.Values)
			{
				GameObject go = o as GameObject;
				if (go != null && !go._destroyed)
				{
					Scene.DestroyNow(go);
				}
			}
			_cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			// An empty path names no asset (the game relies on null there, e.g. an equipment list's trailing ':').
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
			{
				if (type == typeof(Object) && FindDataFile(path, ".json") == null)
				{
					string text = FindTextFile(path);
					if (text != null)
					{
						return LoadTextAsset(path);
					}
				}
				GameObject prefab = LoadPrefab(path);
				if (typeof(Component).IsAssignableFrom(type))
				{
					return prefab != null ? prefab.GetComponent(type) : null;
				}
				return prefab;
			}
			if (type == typeof(TextAsset))
			{
				return LoadTextAsset(path);
			}
			return LoadPlaceholder(path, type);
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (Object o in Object.AllLiveObjects())
			{
				if (type.IsInstanceOfType(o))
				{
					list.Add(o);
				}
			}
			return Object.ToTypedArray(list, type);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op._isDone = true;
			return op;
		}

		// ---- kinds ----

		internal static GameObject LoadPrefab(string path)
		{
			string key = "prefab:" + path;
			Object cached;
			if (_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
			{
				return (GameObject)cached;
			}
			string file = FindDataFile(path, ".json");
			GameObject prefab;
			if (file != null)
			{
				try
				{
					prefab = PrefabData.BuildPrefab(File.ReadAllText(file), file, LastPart(path), built => _cache[key] = built);
				}
				catch (Exception e)
				{
					Debug.LogError("Prefab data " + file + " could not be read: " + e.Message);
					prefab = null;
				}
				if (prefab == null)
				{
					_cache.Remove(key);
					return null;
				}
			}
			else
			{
				prefab = BlankPrefab(LastPart(path));
			}
			_cache[key] = prefab;
			return prefab;
		}

		/// <summary>A template object named name, carrying the game script of that name (and what it requires) when there is one.</summary>
		internal static GameObject BlankPrefab(string name)
		{
			GameObject go = new GameObject(name, true);
			Type script = TypeFinder.FindMonoBehaviourType(name);
			if (script != null)
			{
				go.AddComponent(script);
			}
			return go;
		}

		private static TextAsset LoadTextAsset(string path)
		{
			string key = "text:" + path;
			Object cached;
			if (_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
			{
				return (TextAsset)cached;
			}
			string file = FindTextFile(path);
			TextAsset asset = file != null ? new TextAsset(LastPart(path), File.ReadAllBytes(file)) : new TextAsset(LastPart(path), null);
			_cache[key] = asset;
			return asset;
		}

		private static Object LoadPlaceholder(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object cached;
			if (_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
			{
				return cached;
			}
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			Object o;
			try
			{
				// A texture asked for as Texture is still an image (a Texture2D), as the engine's are.
				o = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			}
			catch (Exception e)
			{
				Debug.LogError("Resources.Load: cannot make a " + type.Name + " for " + path + ": " + e.Message);
				return null;
			}
			o.name = LastPart(path);
			_cache[key] = o;
			return o;
		}

		// ---- files ----

		internal static string LastPart(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		private static string FindTextFile(string path)
		{
			foreach (string ext in _textExtensions)
			{
				string f = FindDataFile(path, ext);
				if (f != null)
				{
					return f;
				}
			}
			return null;
		}

		/// <summary>The file &lt;root&gt;/&lt;path&gt;&lt;ext&gt;, matched case-insensitively; null when missing.</summary>
		internal static string FindDataFile(string path, string ext)
		{
			string r = root;
			if (string.IsNullOrEmpty(r) || !Directory.Exists(r))
			{
				return null;
			}
			string exact = Path.Combine(r, path + ext);
			if (File.Exists(exact))
			{
				return exact;
			}
			string[] parts = (path + ext).Split('/');
			string dir = r;
			for (int i = 0; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				string match = null;
				try
				{
					foreach (string entry in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
					{
						if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
						{
							match = entry;
							break;
						}
					}
				}
				catch (IOException)
				{
					return null;
				}
				if (match == null)
				{
					return null;
				}
				dir = match;
			}
			return dir;
		}
	}
}
