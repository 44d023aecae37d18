// J22 tutorials, J23 minimap, J24 cheat and player consoles, J25 debug-build tools.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ToolsTests
{
	private readonly ITestOutputHelper _out;

	public ToolsTests(ITestOutputHelper output)
	{
		_out = output;
	}

	/// <summary>Starts a session and enters the small test maze (tests/Data/Tools) the way the game does.</summary>
	private static GameHarness EnterMaze()
	{
		GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Tools"));
		game.StartSession();
		MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
		maze.Initialize("Egypt", "Test Landmark", "Egypt_Tools", false, false, 0, new List<Boasting>(), 1, 600, false);
		GameManager.GetInstance().SetCurrentMaze(maze);
		GameStateManager.GetInstance().StartMaze("Egypt_Tools");
		Assert.True(game.WaitFor(() => Application.loadedLevelName == "Egypt_Tools"
			&& GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode, 900), "maze not started");
		game.Wait(10);
		return game;
	}

	private static string FindCam(string name)
	{
		GameObject g = GameObject.Find(name);
		return g == null ? "none" : g.camera.orthographicSize + " en " + g.camera.enabled;
	}

	[Fact]
	public void Probe()
	{
		GameHarness game = null;
		try
		{
			game = EnterMaze();
			game.Run("wait 30", "click PauseButton_Up", "wait 20");
			for (int i = 0; i < 10; i++) game.Run("click 640 400");
			_out.WriteLine(game.Run("wait 5", "screen"));
			game.Run("click 640 216", "click 640 216", "click 640 216", "click 640 216", "wait 5");
			_out.WriteLine("info after dddd: " + string.Join("|", game.Screen().Select(i => i.Text).Where(t => t.Contains("Cheat") || t.Contains("code"))));
			game.Run("click 896 400", "click 896 400", "click 896 400", "click 896 400", "wait 5");
			_out.WriteLine("info after rrrr: " + string.Join("|", game.Screen().Select(i => i.Text).Where(t => t.Contains("Cheat") || t.Contains("code"))));
			game.Run("click 640 600", "click 640 600", "click 640 600", "click 640 600", "wait 5");
			_out.WriteLine("info after uuuu: " + string.Join("|", game.Screen().Select(i => i.Text).Where(t => t.Contains("Cheat") || t.Contains("code"))));
			game.Run("click 384 400", "click 384 400", "click 384 400", "click 384 400", "wait 5");
			_out.WriteLine("info after llll: " + string.Join("|", game.Screen().Select(i => i.Text).Where(t => t.Contains("Cheat") || t.Contains("code"))));
		}
		finally
		{
			if (game != null)
			{
				foreach (string l in game.Log) _out.WriteLine(l);
				_out.WriteLine(game.Run("screen", "objects"));
				game.Dispose();
			}
		}
	}
}
