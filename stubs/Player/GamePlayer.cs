// The Player: the engine's host program (not the engine). It does the engine player's part: boots
// the first scene, builds the boot scenes (the host's scene table), runs frames, feeds input from
// commands and prints what a player would see. Tests drive it in-process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class GamePlayer : IDisposable
{
	/// <summary>The first scene of the build: it carries LogoMovie.</summary>
	public const string FIRST_SCENE = "LogoScene";

	/// <summary>
	/// The boot scenes and what each carries: its game script, with the engine components that
	/// script uses from its own object (the engine's scenes are not written: this table is the
	/// host's part). Any other scene is read from the scene folder.
	/// </summary>
	public static readonly Dictionary<string, string[]> BootScenes = new Dictionary<string, string[]>
	{
		{ FIRST_SCENE, new[] { "LogoMovie" } },
		{ "IntroMovieScene", new[] { "OpeningMovie" } },
		{ "AssetLoadingScene", new[] { "AssetLoadingScreen" } },
		{ "MainMenuScene", new[] { "MainMenu", "AudioSource" } },
		{ "WorldMapScene", new[] { "WorldMap" } },
		{ "RegionMapScene", new[] { "@RegionMap/RegionCamera", "@RegionMap/MapSystem" } },
		{ "EmptyScene", new string[0] },
	};

	private GameServer _server;
	private TextWriter _out;

	public GameServer Server { get { return _server; } }

	/// <summary>
	/// Settings: command-line options (--name=value) override environment variables.
	/// </summary>
	public class Settings
	{
		public int Width = 1280;
		public int Height = 800;
		public RuntimePlatform Platform = RuntimePlatform.IPhonePlayer;
		public string PrefsFile = "playerprefs.txt";
		public string SceneFolder = null;
		public string ResourcesFolder = null;
		public bool StartServer = true;
		public int ServerPort = 0;
		public string ServerRoot = null;
		public string Hosts = null;
		public bool DebugBuild = false;
		public string FriendsFile = null;
		/// <summary>--scene=NAME: the first scene (a boot scene or one from the scene folder) instead of the boot chain.</summary>
		public string Scene = null;
		/// <summary>--edit-mode=true: the scene runs as in the engine's editor (Application.isPlaying false: only ExecuteInEditMode scripts run).</summary>
		public bool EditMode = false;

		public static Settings Read(string[] args)
		{
			Settings s = new Settings();
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (System.Collections.DictionaryEntry e in Environment.GetEnvironmentVariables())
			{
				values[(string)e.Key] = (string)e.Value;
			}
			foreach (string arg in args)
			{
				if (arg.StartsWith("--") && arg.Contains("="))
				{
					int eq = arg.IndexOf('=');
					values[arg.Substring(2, eq - 2).Replace('-', '_')] = arg.Substring(eq + 1);
				}
			}
			string v;
			if (values.TryGetValue("screen", out v))
			{
				string[] wh = v.ToLowerInvariant().Split('x');
				s.Width = int.Parse(wh[0]);
				s.Height = int.Parse(wh[1]);
			}
			if (values.TryGetValue("platform", out v)) s.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), v, true);
			if (values.TryGetValue("prefs", out v) || values.TryGetValue("PLAYERPREFS_FILE", out v)) s.PrefsFile = v;
			if (values.TryGetValue("scenes", out v) || values.TryGetValue("SCENE_FOLDER", out v)) s.SceneFolder = v;
			if (values.TryGetValue("resources", out v) || values.TryGetValue("RESOURCES_DIR", out v)) s.ResourcesFolder = v;
			if (values.TryGetValue("server", out v)) s.StartServer = v != "off";
			if (values.TryGetValue("server_port", out v)) s.ServerPort = int.Parse(v);
			if (values.TryGetValue("server_root", out v)) s.ServerRoot = v;
			if (values.TryGetValue("hosts", out v)) s.Hosts = v;
			if (values.TryGetValue("debug_build", out v)) s.DebugBuild = v == "1" || v.ToLowerInvariant() == "true";
			if (values.TryGetValue("friends", out v) || values.TryGetValue("OPENFEINT_FRIENDS_FILE", out v)) s.FriendsFile = v;
			if (values.TryGetValue("scene", out v)) s.Scene = v;
			if (values.TryGetValue("edit_mode", out v)) s.EditMode = v == "1" || v.ToLowerInvariant() == "true";
			return s;
		}
	}

	public Settings Options { get; private set; }

	public GamePlayer(Settings settings, TextWriter output = null)
	{
		Options = settings;
		_out = output ?? Console.Out;
	}

	/// <summary>
	/// Sets the engine up as the settings say, starts the server stand-in, points the game's hosts
	/// at it and loads the first scene. Nothing runs until the first frame.
	/// </summary>
	public void Boot(string firstScene = FIRST_SCENE)
	{
		PlayerLoop.Reset();
		Application.isPlaying = !Options.EditMode;
		firstScene = Options.Scene ?? firstScene;
		Screen.SetResolution(Options.Width, Options.Height, true);
		Application.platform = Options.Platform;
		PlayerPrefs.filePath = Path.GetFullPath(Options.PrefsFile);
		// The bundle cache is kept on the device like the prefs: beside them.
		Caching.RecordFile = PlayerPrefs.filePath + ".cache";
		Application.sceneFolder = Options.SceneFolder == null ? null : Path.GetFullPath(Options.SceneFolder);
		if (Options.ResourcesFolder != null) Resources.root = Path.GetFullPath(Options.ResourcesFolder);
		if (Options.FriendsFile != null) Environment.SetEnvironmentVariable("OPENFEINT_FRIENDS_FILE", Path.GetFullPath(Options.FriendsFile));
		GameManager.IS_DEBUG_BUILD = Options.DebugBuild;
		PointHosts();
		Application.sceneBuilder = BuildBootScene;
		Application.LoadLevel(firstScene);
	}

	/// <summary>
	/// The game's hosts (download, time, events and report servers) all resolve to the server
	/// stand-in on this machine, or, with the server off, to a closed port here.
	/// </summary>
	private void PointHosts()
	{
		int port;
		if (Options.StartServer)
		{
			string root = Options.ServerRoot ?? FindServerRoot();
			_server = new GameServer(root, Options.ServerPort);
			port = _server.Port;
		}
		else
		{
			port = GameServer.FreePort();
		}
		string local = "127.0.0.1:" + port;
		string[] hosts = (Options.Hosts ?? DefaultHosts()).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		WWW.hostMap.Clear();
		foreach (string host in hosts)
		{
			WWW.hostMap[host.Trim()] = local;
		}
	}

	/// <summary>The hosts the game's code names (GameManager, FutureEventsManager, ReportingManager).</summary>
	private static string DefaultHosts()
	{
		List<string> hosts = new List<string>();
		foreach (string url in new[] { GameManager.BASE_HOST, GameManager.PHP_HOST, FutureEventsManager.EVENTS_URL })
		{
			Uri uri = new Uri(url);
			hosts.Add(uri.Authority);
		}
		hosts.Add("reports.example:8090");
		return string.Join(",", hosts);
	}

	private static string FindServerRoot()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			DirectoryInfo dir = new DirectoryInfo(start);
			while (dir != null)
			{
				string candidate = Path.Combine(dir.FullName, "stubs", "Server", "www");
				if (Directory.Exists(candidate)) return candidate;
				dir = dir.Parent;
			}
		}
		return Directory.GetCurrentDirectory();
	}

	/// <summary>
	/// Builds a boot scene: one object carrying the scene's game script, or, for entries written
	/// "@Path", the scene's objects as Resources prefabs (named after the path's last part, in order).
	/// </summary>
	private bool BuildBootScene(string scene)
	{
		string[] scripts;
		if (!BootScenes.TryGetValue(scene, out scripts))
		{
			return false;
		}
		if (scripts.Length > 0 && scripts[0].StartsWith("@"))
		{
			foreach (string path in scripts)
			{
				GameObject placed = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path.Substring(1), typeof(GameObject)));
				placed.name = path.Substring(path.LastIndexOf('/') + 1);
			}
		}
		else if (scripts.Length > 0)
		{
			GameObject go = new GameObject(scripts[0]);
			foreach (string script in scripts)
			{
				go.AddComponent(typeof(GameManager).Assembly.GetType(script) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + script));
			}
		}
		return true;
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			PlayerLoop.Frame();
		}
	}

	/// <summary>Runs frames until the condition holds, at most the count given; true if it held.</summary>
	public bool WaitFor(Func<bool> condition, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return true;
			PlayerLoop.Frame();
		}
		return condition();
	}

	/// <summary>Quits as the engine does when the player closes the game: OnApplicationQuit, prefs saved.</summary>
	public void Quit()
	{
		PlayerLoop.Quit();
	}

	public void Dispose()
	{
		if (_server != null)
		{
			_server.Dispose();
			_server = null;
		}
	}
}
