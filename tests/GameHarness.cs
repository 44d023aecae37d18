// Drives the real game through the Player in-process: boot, frames, commands, and what the
// engine logged. One game at a time (the engine is one process-wide state).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameHarness : IDisposable
{
	public readonly GamePlayer Player;
	public readonly GamePlayerCommands Commands;
	public readonly StringWriter Output = new StringWriter();
	public readonly List<string> Log = new List<string>();
	public readonly string PrefsFile;
	private readonly bool _ownsPrefs;

	/// <summary>
	/// Boots the first scene (or the one given). Options are the Player's own settings
	/// ("--server=off", "--scenes=DIR" ...). PlayerPrefs go to a fresh temporary file unless one
	/// is given (to start again on the same save).
	/// </summary>
	public GameHarness(string prefsFile = null, string firstScene = GamePlayer.FIRST_SCENE, params string[] options)
	{
		_ownsPrefs = prefsFile == null;
		PrefsFile = prefsFile ?? NewPrefsFile();
		List<string> args = new List<string>(options);
		args.Add("--prefs=" + PrefsFile);
		if (!args.Any(a => a.StartsWith("--resources=")))
		{
			args.Add("--resources=" + Path.Combine(RepoRoot(), "Resources"));
		}
		if (!args.Any(a => a.StartsWith("--server-root=")))
		{
			args.Add("--server-root=" + Path.Combine(RepoRoot(), "stubs", "Server", "www"));
		}
		SdkStandIns.TestOnlyResetAll();
		Player = new GamePlayer(GamePlayer.Settings.Read(args.ToArray()), Output);
		Commands = new GamePlayerCommands(Player, Output);
		Player.Boot(firstScene);
		// The same throws of the dice on every run.
		UnityEngine.Random.seed = 20261214;
		Debug.logListener = (level, message) => { lock (Log) { Log.Add(message); } };
	}

	private static string NewPrefsFile()
	{
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	private static void DeletePrefs(string prefsFile)
	{
		File.Delete(prefsFile);
		File.Delete(prefsFile + ".cache");
	}

	/// <summary>
	/// A save file of its own for the games the body starts one after another (quit, start again),
	/// as a device keeps it between runs; deleted afterwards.
	/// </summary>
	public static void WithSave(Action<string> body)
	{
		string prefsFile = NewPrefsFile();
		try
		{
			body(prefsFile);
		}
		finally
		{
			DeletePrefs(prefsFile);
		}
	}

	public static string RepoRoot()
	{
		return Path.GetDirectoryName(Path.GetDirectoryName(SourceFile()));
	}

	private static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "")
	{
		return path;
	}

	/// <summary>The test data folder (tests/Data/...).</summary>
	public static string Data(string relative)
	{
		return Path.Combine(RepoRoot(), "tests", "Data", relative);
	}

	public void Wait(int frames)
	{
		Player.Frames(frames);
	}

	public bool WaitFor(Func<bool> condition, int maxFrames = 600)
	{
		return Player.WaitFor(condition, maxFrames);
	}

	/// <summary>Runs Player commands, one a line; returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		StringBuilder before = Output.GetStringBuilder();
		int start = before.Length;
		foreach (string command in commands)
		{
			Commands.Run(command);
		}
		return Output.GetStringBuilder().ToString(start, Output.GetStringBuilder().Length - start);
	}

	public List<GamePlayerCommands.ScreenItem> Screen()
	{
		return GamePlayerCommands.VisibleItems();
	}

	public bool Shows(string text)
	{
		return Screen().Any(i => i.Text == text || i.Name == text);
	}

	public bool Logged(string part)
	{
		lock (Log)
		{
			return Log.Any(l => l.Contains(part));
		}
	}

	public int Exceptions
	{
		get { return PlayerLoop.exceptionCount; }
	}

	/// <summary>Boots to the main menu (the six bundles downloaded).</summary>
	public void ToMainMenu()
	{
		Assert.True(WaitFor(() => Application.loadedLevelName == "MainMenuScene" && Shows("Start"), 900), "main menu not reached");
	}

	/// <summary>From boot, clicks Start and waits for the first map scene.</summary>
	public void StartSession()
	{
		ToMainMenu();
		Run("click Start");
		Assert.True(WaitFor(() => GameManager.GetCurrentPlayer() != null
			&& (Application.loadedLevelName == "WorldMapScene" || Application.loadedLevelName == "RegionMapScene"), 900),
			"no map scene after Start");
		Wait(30);
	}

	public void Dispose()
	{
		Debug.logListener = null;
		Environment.SetEnvironmentVariable("OPENFEINT_FRIENDS_FILE", null);
		Player.Dispose();
		PlayerLoop.Reset();
		if (_ownsPrefs)
		{
			DeletePrefs(PrefsFile);
		}
	}
}
