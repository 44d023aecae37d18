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

	[Fact]
	public void Probe()
	{
		GameHarness game = null;
		try
		{
			game = EnterMaze();
			PlayerData player = GameManager.GetCurrentPlayer();
			game.Run("tap 5 0 10", "wait 60", "click Next", "wait 5", "click Next", "wait 5", "click Next", "wait 5");
			_out.WriteLine("player at " + player.transform.position + " state " + GameStateManager.GetInstance().GetGameState());
			_out.WriteLine(game.Run("tap 12 0 10"));
			for (int i = 0; i < 12; i++)
			{
				game.Wait(10);
				_out.WriteLine("player at " + player.transform.position + " mummy " + GameObject.Find("Mummy").transform.position + " state " + GameStateManager.GetInstance().GetGameState());
			}
			_out.WriteLine(game.Run("screen", "click Next", "wait 5", "screen", "click Next", "wait 30", "screen"));
			_out.WriteLine("swipe used " + PlayerPrefs.GetInt("Swipe_used", 0) + " state " + GameStateManager.GetInstance().GetGameState());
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
