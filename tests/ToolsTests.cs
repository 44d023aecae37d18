// J22 tutorials, J23 minimap, J24 cheat and player consoles, J25 debug-build tools: the small maze in tests/Data/Tools.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolsTests
{
	private static GameHarness NewGame(params string[] options)
	{
		return new GameHarness(null, GamePlayer.FIRST_SCENE, options.Concat(new[] { "--scenes=" + GameHarness.Data("Tools") }).ToArray());
	}

	/// <summary>Starts a session and enters the test maze the way the maze card's Go does (a MazeInfo, then StartMaze).</summary>
	private static void EnterMaze(GameHarness game)
	{
		game.StartSession();
		MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
		maze.Initialize("Egypt", "Test Landmark", "Egypt_Tools", false, false, 0, new List<Boasting>(), 1, 600, false);
		GameManager.GetInstance().SetCurrentMaze(maze);
		GameStateManager.GetInstance().StartMaze("Egypt_Tools");
		Assert.True(game.WaitFor(() => Application.loadedLevelName == "Egypt_Tools"
			&& GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode, 900), "maze not started");
		game.Wait(40);
	}

	/// <summary>Ten quick taps on an empty spot (the cheat controller counts any tap).</summary>
	private static void TenTaps(GameHarness game, int count = 10)
	{
		for (int i = 0; i < count; i++)
		{
			game.Run("click 640 400");
		}
		game.Wait(5);
	}

	/// <summary>A four-letter code on the cheat console's arrow buttons.</summary>
	private static void Code(GameHarness game, string code)
	{
		Dictionary<char, string> at = new Dictionary<char, string> { { 'u', "640 600" }, { 'd', "640 216" }, { 'l', "384 400" }, { 'r', "896 400" } };
		foreach (char c in code)
		{
			game.Run("click " + at[c]);
		}
		game.Wait(3);
	}

	private static bool Paused()
	{
		return GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.paused;
	}

	[Fact]
	public void J22_EnteringATutorialAreaPausesShowsItsPagesWithNextAndSavesThePlayedFlag()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			game.Run("tap 5 0 10");
			Assert.True(game.WaitFor(() => game.Shows("Tap the floor to walk there."), 90));
			Assert.True(Paused());
			game.Run("click Next", "wait 3");
			Assert.True(game.Shows("Drag your finger to keep walking."));
			game.Run("click Next", "wait 3");
			Assert.True(game.Shows("Tap the home button to see your map."));
			game.Run("click Next", "wait 3");
			Assert.False(game.Shows("Next"));
			Assert.Equal(GameStateManager.GameState.mazeMode, GameStateManager.GetInstance().GetGameState());
			Assert.Equal(1, PlayerPrefs.GetInt("tut_MovementTutorial_played"));

			// Walking out and back in does not start it again, nor does a forced replay check of the area.
			game.Run("tap 5 0 5", "wait 45", "tap 5 0 10", "wait 45");
			Assert.False(game.Shows("Next"));
			Assert.Null(TutorialSystem.GetInstance().StartTutorial("MovementTutorial"));
		}
	}

	[Fact]
	public void AnAbilityTutorialStartsBeforeTheFirstFightAndIsMarkedUsed()
	{
		using (GameHarness game = NewGame())
		{
			PlayerPrefs.SetInt("tut_MovementTutorial_played", 1);
			EnterMaze(game);
			// The patrolling mummy walks into the player on its way.
			game.Run("tap 12 0 10");
			Assert.True(game.WaitFor(() => game.Shows("Your weapon attacks with a swipe."), 200));
			Assert.True(Paused());
			Assert.False(game.Shows("PreBattleScreen"));
			game.Run("click Next", "wait 3", "click Next", "wait 10");
			Assert.Equal(1, PlayerPrefs.GetInt("Swipe_used"));
			// The engage is tried again: the next unseen ability (the player's Dodge) comes first.
			Assert.True(game.Shows("You can dodge attacks."));
		}
	}

	[Fact]
	public void J23_TheMapButtonOpensTheMinimapWhichZoomsPansAndRestoresTheMazeView()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			Camera mazeCamera = Camera.main;
			GameObject fog = GameObject.FindGameObjectWithTag("FOG");
			Vector3 fogAt = fog.transform.position;
			game.Run("click PauseButton_Up", "wait 20", "click MapButton_Up", "wait 10");

			MinimapController map = (MinimapController)Object.FindObjectOfType(typeof(MinimapController));
			Camera mapCamera = map.GetComponentsInChildren<Camera>().First(c => c.gameObject != map.gameObject);
			Assert.True(mapCamera.enabled && mapCamera.orthographic);
			Assert.False(mazeCamera.enabled);
			foreach (string icon in new[] { "Minimap_Player", "Minimap_Exit", "HazardIcon" })
			{
				Assert.True(game.Shows(icon), icon);
			}
			Assert.Equal(new Color(0.82f, 0.71f, 0.55f, 1f), fog.renderer.material.GetColor("_Color"));
			Assert.Equal(30f, mapCamera.orthographicSize);

			// Each step sets the zoom held at the pinch's start plus the fingers' change since then
			// over 50, so the steps do not add up.
			game.Run("pinch 640 400 300 100 10", "wait 3");
			Assert.Equal(33.6f, mapCamera.orthographicSize, 3);
			game.Run("pinch 640 400 100 900 10", "wait 3");
			Assert.Equal(18.4f, mapCamera.orthographicSize, 3);

			// Rooms centre on x = 7 and 19: the pan stops 6 either side of 13.
			game.Run("drag 640 400 1000 400 10", "wait 3");
			Assert.Equal(7f, map.transform.position.x, 3);
			game.Run("drag 300 400 1200 400 10", "drag 300 400 1200 400 10", "wait 3");
			Assert.True(map.transform.position.x >= 7f && map.transform.position.x <= 19f);

			game.Run("click BackButton_Up", "wait 5");
			Assert.True(mazeCamera.enabled);
			Assert.Equal(fogAt, fog.transform.position);
			Assert.Equal(Color.black, fog.renderer.material.GetColor("_Color"));
			Assert.True(Object.FindObjectOfType(typeof(MinimapController)) == null);
		}
	}

	[Fact]
	public void J24_TenTapsOnTheOpenHomeMenuOpenTheCheatConsoleWhoseCodesActAndThePlayerConsoleSetsValues()
	{
		using (GameHarness game = NewGame())
		{
			game.StartSession();
			Assert.True(game.WaitFor(() => game.Shows("0/45"), 300), "Egypt not opened on the world map");
			for (int i = 0; i < 6 && game.Shows("NotificationPanel(Clone)"); i++)
			{
				game.Run("click OK", "wait 20");
			}
			game.Run("click 881 544");
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene"
				&& GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode, 300), "no region map");
			game.Wait(20);
			// The menu comes up open on the map; hiding and showing it arms the ten taps.
			game.Run("click HideButton_Up", "wait 30", "click ShowButton_Up", "wait 20");
			TenTaps(game);
			Assert.True(game.Shows("Cheat Console"));

			PlayerData player = GameManager.GetCurrentPlayer();
			int gold = player.GetItemCount(ItemType.Gold);
			int potions = player.GetItemCount(ItemType.Potion);
			Code(game, "uuuu");
			Assert.True(game.Shows("1000 Gold Cheat!"));
			Assert.Equal(gold + 1000, player.GetItemCount(ItemType.Gold));
			Code(game, "dddd");
			Assert.Equal(potions + 10, player.GetItemCount(ItemType.Potion));
			Code(game, "urdl");
			Assert.True(player.HasAbilityOfType(PassiveAbilityType.GodModeCheat));
			Code(game, "ulll");
			Assert.True(game.Shows("Only Change Fog in Maze"));

			Code(game, "udlr");
			Assert.True(game.Shows("Unlocked all levels!"));
			Assert.Equal(1, PlayerPrefs.GetInt("Europe_unlocked"));
			Code(game, "ulul");
			Assert.Equal(0, PlayerPrefs.GetInt("Europe_unlocked"));

			Code(game, "lrlr");
			Assert.True(game.Shows("Not a valid code"));
			Assert.Equal(gold + 1000, player.GetItemCount(ItemType.Gold));

			Code(game, "uldr");
			Assert.True(game.Shows("Player Console"));
			Assert.False(game.Shows("Cheat Console"));
			// The Gold field's box, then the on-screen keyboard.
			game.Run("click 845 480", "wait 2", "type 500\\n", "wait 3");
			Assert.Equal(500, player.GetItemCount(ItemType.Gold));
		}
	}

	[Fact]
	public void InAMazeTheFogWallAndDoorCodesActButSlowTapsOpenNothing()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			// Opening and closing the menu leaves the taps armed (only hiding the panel disarms).
			game.Run("click PauseButton_Up", "wait 20", "click ResumeButton_Up", "wait 70");
			TenTaps(game, 9);
			game.Wait(70);
			TenTaps(game, 2);
			Assert.False(game.Shows("Cheat Console"));
			// Ten quick taps on the open home menu: its side panes make room for the console.
			game.Run("click PauseButton_Up", "wait 70");
			TenTaps(game);
			Assert.True(game.Shows("Cheat Console"));

			GameObject fog = GameObject.FindGameObjectWithTag("FOG");
			Code(game, "ulll");
			Assert.Equal(0.5f, fog.renderer.material.GetColor("_Color").a);
			Code(game, "urrr");
			Assert.Equal(0.95f, fog.renderer.material.GetColor("_Color").a, 3);
			Code(game, "dduu");
			Assert.True(game.Shows("Disabled walls"));
			Assert.False(GameObject.Find("RoomA/Walls/WestWall").collider.enabled);
			Code(game, "uudd");
			Assert.True(game.Shows("Destroyed Doors"));
		}
	}

	[Fact]
	public void J25_TheDebugBuildOpensTheTweakerPanelAtLoadingAndItsTogglesAct()
	{
		using (GameHarness game = NewGame("--debug-build=true"))
		{
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "AssetLoadingScene", 300));
			game.Wait(2);
			Assert.True(game.Shows("Show") && game.Shows("FPS Info"));
			EnterMaze(game);
			GameObject mummy = GameObject.Find("Mummy");
			game.Run("click Show", "wait 2", "click Disable Enemies", "wait 2");
			Assert.False(mummy.activeSelf);
			Assert.True(game.Shows("Hide") && game.Shows("Enable Enemies"));

			game.Run("click FPS Info", "wait 5");
			Assert.Contains(game.Screen(), i => i.Text.EndsWith(" fps"));
			game.Run("click Objects", "wait 5");
			Assert.Contains(game.Screen(), i => i.Text.StartsWith("UnityEngine.GameObject: "));
			game.Run("click Memory Sizes", "wait 5");
			Assert.Contains(game.Screen(), i => i.Text.StartsWith("Total Usage: "));
			game.Run("click Memory Sizes", "click Objects", "click FPS Info", "wait 2");
			Assert.DoesNotContain(game.Screen(), i => i.Text.StartsWith("Total Usage: ") || i.Text.EndsWith(" fps"));

			game.Run("click Set fog to 256", "wait 2");
			Assert.Equal(0.5f, FogOfWarFast.FOG_MULTIPLIER);
			game.Run("click Set fog to 512", "wait 2");
			Assert.Equal(1f, FogOfWarFast.FOG_MULTIPLIER);

			game.Run("click Reload Bundles", "wait 3");
			Assert.Equal("AssetLoadingScene", Application.loadedLevelName);
			game.ToMainMenu();
			Assert.True(game.Shows("Hide"));

			// At quit the icons' textures seen are reported where the editor's project keeps them.
			string folder = System.IO.Path.Combine("Assets", "Resources", "DebugFiles");
			System.IO.Directory.CreateDirectory(folder);
			game.Player.Quit();
			string report = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "TextureInformation" + PlayerPrefs.GetInt("DebugInfo_id") + ".txt"));
			Assert.Contains("-------------MainMenuSplash-------------", report);
		}
	}
}
