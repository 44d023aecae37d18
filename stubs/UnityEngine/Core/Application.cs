// Stand-in for the Unity engine (not the engine): Application (levels, platform, quit), Time and Screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class Application
	{
		private static bool _isPlaying = true;
		private static string _loadedLevelName = "";
		private static int _loadedLevel = -1;
		private static RuntimePlatform _platform = RuntimePlatform.IPhonePlayer;
		private static NetworkReachability _reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		private static string _persistentDataPath;
		private static string _dataPath;
		private static readonly List<LevelRequest> _pending = new List<LevelRequest>();
		private static readonly List<string> _levelOrder = new List<string>();

		/// <summary>The host's scene table: builds the named boot scene and returns true, or false to fall back to a scene file.</summary>
		internal static Func<string, bool> sceneBuilder;

		/// <summary>Folder of scene files (&lt;name&gt;.json); default from the SCENE_FOLDER environment variable.</summary>
		internal static string sceneFolder = Environment.GetEnvironmentVariable("SCENE_FOLDER");

		/// <summary>Set by Quit(); the host stops its frame loop when it sees it.</summary>
		internal static bool quitRequested;

		/// <summary>Every URL passed to OpenURL, in order (for the host and tests).</summary>
		internal static readonly List<string> openedUrls = new List<string>();

		private sealed class LevelRequest
		{
			internal string name;
			internal bool additive;
			internal AsyncOperation operation;
		}

		public static bool isPlaying
		{
			get { return _isPlaying; }
			internal set { _isPlaying = value; }
		}

		public static RuntimePlatform platform
		{
			get { return _platform; }
			internal set { _platform = value; }
		}

		public static NetworkReachability internetReachability
		{
			get { return _reachability; }
			internal set { _reachability = value; }
		}

		public static string loadedLevelName
		{
			get { return _loadedLevelName; }
		}

		/// <summary>Writable data folder; default env PERSISTENT_DATA_PATH, else "persistent" under the current directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (_persistentDataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					_persistentDataPath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				}
				try
				{
					Directory.CreateDirectory(_persistentDataPath);
				}
				catch
				{
				}
				return _persistentDataPath;
			}
			internal set { _persistentDataPath = value; }
		}

		public static string dataPath
		{
			get { return _dataPath ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); }
			internal set { _dataPath = value; }
		}

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			quitRequested = true;
		}

		// ---- levels ----

		public static void LoadLevel(string name)
		{
			Queue(name, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			Queue(name, true);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Queue(name, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return Queue(name, true);
		}

		private static AsyncOperation Queue(string name, bool additive)
		{
			LevelRequest r = new LevelRequest();
			r.name = name;
			r.additive = additive;
			r.operation = new AsyncOperation();
			_pending.Add(r);
			return r.operation;
		}

		internal static bool HasPendingLevel
		{
			get { return _pending.Count > 0; }
		}

		/// <summary>Start of a frame: performs the level loads asked for before it (as Unity loads at the next frame).</summary>
		internal static void ProcessPendingLevels()
		{
			if (_pending.Count == 0)
			{
				return;
			}
			LevelRequest[] batch = _pending.ToArray();
			_pending.Clear();
			foreach (LevelRequest r in batch)
			{
				LoadNow(r.name, r.additive);
				r.operation._isDone = true;
			}
		}

		/// <summary>Loads a level at once: unloads the scene (unless additive), then builds the new one.</summary>
		internal static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				UnloadScene();
				_loadedLevelName = name;
				int index = _levelOrder.IndexOf(name);
				if (index < 0)
				{
					_levelOrder.Add(name);
					index = _levelOrder.Count - 1;
				}
				_loadedLevel = index;
			}
			bool built = false;
			if (sceneBuilder != null)
			{
				try
				{
					built = sceneBuilder(name);
				}
				catch (Exception e)
				{
					PlayerLoop.ReportException(e);
					built = true;
				}
			}
			if (!built)
			{
				string folder = sceneFolder;
				string file = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, name + ".json");
				if (file != null && File.Exists(file))
				{
					try
					{
						PrefabData.BuildScene(File.ReadAllText(file), file);
					}
					catch (Exception e)
					{
						Debug.LogError("Scene file " + file + " could not be read: " + e.Message);
					}
				}
				else
				{
					Debug.LogError("Level '" + name + "' (-1) couldn't be loaded: no scene builder and no scene file " + (file ?? (name + ".json (SCENE_FOLDER not set)")));
				}
			}
			if (!additive)
			{
				Scene.SendToAll("OnLevelWasLoaded", _loadedLevel, true);
			}
		}

		/// <summary>Destroys every root object not marked DontDestroyOnLoad (nor holding one that is).</summary>
		private static void UnloadScene()
		{
			foreach (GameObject root in Scene.Roots())
			{
				if (root._destroyed || KeepsOnLoad(root))
				{
					continue;
				}
				Scene.DestroyNow(root);
			}
		}

		private static bool KeepsOnLoad(GameObject go)
		{
			if (go._dontDestroyOnLoad)
			{
				return true;
			}
			foreach (Transform child in go._transform._children)
			{
				if (KeepsOnLoad(child.gameObject))
				{
					return true;
				}
			}
			return false;
		}

		internal static void ResetState()
		{
			_pending.Clear();
			_levelOrder.Clear();
			_loadedLevelName = "";
			_loadedLevel = -1;
			quitRequested = false;
			openedUrls.Clear();
			_isPlaying = true;
		}
	}

	/// <summary>Game time advances by a fixed step each frame (deltaTime), scaled by timeScale.</summary>
	public static partial class Time
	{
		/// <summary>The frame step in seconds before timeScale (host setting).</summary>
		internal static float frameStep = 1f / 30f;
		private static float _time;
		private static float _deltaTime;
		private static float _timeScale = 1f;
		private static float _fixedDeltaTime = 1f / 30f;
		private static float _fixedTime;
		private static int _frameCount;
		private static bool _inFixedStep;
		private static readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();

		public static float time
		{
			get { return _inFixedStep ? _fixedTime : _time; }
		}

		public static float deltaTime
		{
			get { return _inFixedStep ? _fixedDeltaTime * _timeScale : _deltaTime; }
		}

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = Math.Max(0f, value); }
		}

		public static float fixedDeltaTime
		{
			get { return _fixedDeltaTime; }
			set { _fixedDeltaTime = value > 0f ? value : _fixedDeltaTime; }
		}

		internal static float fixedTime
		{
			get { return _fixedTime; }
		}

		public static int frameCount
		{
			get { return _frameCount; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)_clock.Elapsed.TotalSeconds; }
		}

		internal static void Advance()
		{
			_frameCount++;
			_deltaTime = frameStep * _timeScale;
			_time += _deltaTime;
		}

		/// <summary>Whether another fixed step fits before the current time; advances fixed time when it does.</summary>
		internal static bool NextFixedStep()
		{
			float step = _fixedDeltaTime * _timeScale;
			if (step <= 0f || _fixedTime + step > _time + 1e-5f)
			{
				return false;
			}
			_fixedTime += step;
			return true;
		}

		internal static bool inFixedStep
		{
			get { return _inFixedStep; }
			set { _inFixedStep = value; }
		}

		internal static void ResetState()
		{
			_time = 0f;
			_deltaTime = 0f;
			_fixedTime = 0f;
			_frameCount = 0;
			_timeScale = 1f;
			_fixedDeltaTime = 1f / 30f;
			_inFixedStep = false;
		}
	}

	public static partial class Screen
	{
		private static int _width = 1280;
		private static int _height = 800;

		public static int width
		{
			get { return _width; }
			internal set { _width = value; }
		}

		public static int height
		{
			get { return _height; }
			internal set { _height = value; }
		}

		/// <summary>The host sets the screen size with it (nothing is drawn).</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			_width = width;
			_height = height;
		}

		/// <summary>SleepTimeout.NeverSleep (-1) or the system setting (-2); kept, nothing sleeps here.</summary>
		public static int sleepTimeout = -2;
	}

	public static partial class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
