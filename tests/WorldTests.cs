// J3 world map, J4 region map, J5 maze choice and wagers, J17 save and load (Egypt's region data in Resources/Regions).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game through GameHarness from boot, checking the world map, Egypt's region map, maze
/// choice with wagers, and saving and loading. Each test makes its own harness inside a using block
/// and, where a saved state is needed, seeds PlayerPrefs before StartSession. It then runs click
/// and wait commands by screen point or object name and polls with WaitFor on the scene name, game
/// state or shown text. Finally it asserts on PlayerPrefs keys, the current player and MapSystem.
/// EnterEgypt, DismissNotifications and LeaveRegion hold the shared route in and out of the region
/// map, and WithSave lets two harnesses in turn share one set of prefs.
/// </summary>
public class WorldTests
{
	// Screen points (1280x800): the world map's region buttons, and the Egypt map's landmarks as the
	// region camera (16 x 10 units, looking down) shows them.
	private const string EGYPT = "click 881 544";
	private const string EUROPE = "click 605 592";
	private const string SPHINX = "click 160 480";
	/// <summary>
	/// The camera's 16 units across 1280 pixels make 80 pixels a unit, so x 1120 lies (1120 - 640)
	/// / 80 = 6 units right of the screen's centre, and the Sphinx at 160 lies 6 units left.
	/// </summary>
	private const string PYRAMID = "click 1120 480";

	/// <summary>Clicks away the day's notifications the world map shows on arrival.</summary>
	private static void DismissNotifications(GameHarness game)
	{
		// The count bounds the loop at six clicks so a panel that never closes cannot stall a
		// test. Checking Shows before each click stops it as soon as no notification is left, and
		// the 20-frame wait lets the next one appear.
		for (int i = 0; i < 6 && game.Shows("NotificationPanel(Clone)"); i++)
		{
			game.Run("click OK");
			game.Wait(20);
		}
	}

	/// <summary>From boot to the Egypt region map with its paths opened.</summary>
	private static void EnterEgypt(GameHarness game)
	{
		game.StartSession();
		// The "0/45" progress text is the sign that the world map has finished loading with Egypt
		// open; clicking the region before then would miss.
		Assert.True(game.WaitFor(() => game.Shows("0/45"), 300), "Egypt not opened on the world map");
		DismissNotifications(game);
		game.Run(EGYPT);
		Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene"
			&& GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode, 300), "no region map");
		// Paths open over time, so a tap before every path reports open would not walk the player
		// to a landmark.
		Assert.True(game.WaitFor(() => MapSystem.GetMapPaths().GetPaths().All(p => p.IsPathOpen()), 60), "paths not opened");
	}

	/// <summary>The home menu's exit, answered Yes: back to the world map.</summary>
	private static void LeaveRegion(GameHarness game)
	{
		// The exit button sits in the pause menu, which is opened only when the exit is not
		// already on screen.
		if (!game.Shows("ExitButton_Up"))
		{
			game.Run("click PauseButton_Up", "wait 10");
		}
		game.Run("click ExitButton_Up", "wait 5", "click Yes");
		Assert.True(game.WaitFor(() => Application.loadedLevelName == "WorldMapScene", 300), "the region was not left");
	}

	/// <summary>
	/// The current player's map controller tells which path the player stands on and where it is.
	/// </summary>
	private static PlayerMapController Walker()
	{
		return GameManager.GetCurrentPlayer().GetComponent<PlayerMapController>();
	}

	[Fact]
	public void WorldMapShowsTheRegionsWithOnlyEgyptOpenOnANewSave()
	{
		using (GameHarness game = new GameHarness())
		{
			game.StartSession();
			Assert.True(game.Shows("World_Map_europe_lock") && game.Shows("World_Map_mayan_lock") && game.Shows("World_Map_asia_lock"));
			Assert.True(game.WaitFor(() => game.Shows("0/45") && game.Shows("0%"), 300));
			// On a new save only Egypt's key is 1. A missing key reads as 0, so Europe counts as
			// locked.
			Assert.Equal(1, PlayerPrefs.GetInt("Egypt_unlocked", 0));
			Assert.Equal(0, PlayerPrefs.GetInt("Europe_unlocked", 0));
			DismissNotifications(game);

			// Europe is locked, so the click leaves the world map in place even after 60 frames.
			game.Run(EUROPE);
			game.Wait(60);
			Assert.Equal("WorldMapScene", Application.loadedLevelName);

			game.Run(EGYPT);
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene", 300));
			Assert.Equal("Egypt", MapSystem.GetMapRegion()._regionName);
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void ABeatenRegionShowsTheNewRegionPanelAndOpensTheNextOne()
	{
		using (GameHarness game = new GameHarness())
		{
			// Seeded before the session starts, these keys make it boot straight into Egypt's
			// region map already beaten.
			PlayerPrefs.SetString("Player1_currentRegion", "Egypt");
			PlayerPrefs.SetInt("Egypt_unlocked", 1);
			PlayerPrefs.SetInt("Egypt_beat", 1);
			game.StartSession();
			Assert.Equal("RegionMapScene", Application.loadedLevelName);
			Assert.True(game.Shows("CONGRATULATIONS"));

			game.Run("click Take me there");
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "WorldMapScene", 300));
			Assert.Equal(1, PlayerPrefs.GetInt("Europe_unlocked", 0));
			// Beating Egypt opens only the next region, so Mayan stays locked.
			Assert.Equal(0, PlayerPrefs.GetInt("Mayan_unlocked", 0));
			Assert.True(game.WaitFor(() => game.Shows("0/60"), 300), "Europe's progress not shown");
			DismissNotifications(game);

			game.Run(EUROPE);
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene", 300));
			Assert.Equal("Europe", MapSystem.GetMapRegion()._regionName);
		}
	}

	[Fact]
	public void TappingALandmarkWalksTheOpenPathsThereOpensItsPanelAndLeavingSaves()
	{
		using (GameHarness game = new GameHarness())
		{
			EnterEgypt(game);
			Assert.Equal("PlayerStartPath", Walker().GetCurrentPath().name);
			// A path's open rate set in the inspector outlives the copy a prefab is loaded as.
			PathOpener opener = (PathOpener)Object.FindObjectOfType(typeof(PathOpener));
			// Instantiate copies the changed field into the new object, which shows that the value
			// set on the loaded copy carries over.
			opener._openRate = 0.5f;
			Assert.Equal(0.5f, ((GameObject)Object.Instantiate(opener.gameObject)).GetComponent<PathOpener>()._openRate);
			Assert.True(game.Shows("Landmark_Lock"), "the Pyramid's lock is not shown");
			Assert.True(game.Shows("0/2"), "the Sphinx's wager count is not shown");

			game.Run(PYRAMID);
			// Ten frames in, the player is still walking, so the panel must not show yet; it
			// appears only on arrival.
			game.Wait(10);
			Assert.False(game.Shows("Pyramid of Giza"));
			Assert.True(game.WaitFor(() => game.Shows("Pyramid of Giza"), 200), "no landmark panel on arrival");
			Assert.Equal("CrossroadsToPyramid", Walker().GetCurrentPath().name);
			// The walk ends at the Pyramid's point, (5, 0, -1), within 0.1 units.
			Assert.True(Vector3.Distance(new Vector3(5, 0, -1), Walker().transform.position) < 0.1f);
			Assert.True(game.Shows("Chamber of Kings") && game.Shows("Reach level 3"));

			game.Run("click X_button", "wait 5");
			LeaveRegion(game);
			// Leaving the region writes the path the player stands on, the walked share of that
			// path (1 for all of it) and the Sphinx's first maze unlocked. Keys join the region,
			// landmark and maze names, and the default of 1 makes a missing key fail.
			Assert.Equal("CrossroadsToPyramid", PlayerPrefs.GetString("Player1_Egypt_pathName"));
			Assert.Equal(1f, PlayerPrefs.GetFloat("Egypt_CrossroadsToPyramid_maxPercentage"));
			Assert.Equal(0, PlayerPrefs.GetInt("Egypt_The \"Great\" Sphinx_Scarabed Knees_isLocked", 1));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void LockedMazesAnswerWithTheirMessageAndGoTakesTheWagerAndLaunchesTheMaze()
	{
		using (GameHarness game = new GameHarness())
		{
			EnterEgypt(game);
			game.Run(PYRAMID);
			Assert.True(game.WaitFor(() => game.Shows("Chamber of Kings"), 200));
			game.Run("click Chamber of Kings");
			game.Wait(5);
			// The Chamber needs level 3, which a new player lacks, so its message comes first and
			// Yes leads to the panel for getting more.
			Assert.Contains(game.Screen(), i => i.Text.StartsWith("You aren't a high enough"));
			game.Run("click Yes");
			game.Wait(5);
			Assert.False(game.Shows("Chamber of Kings"));
			Assert.True(game.Shows("Get More"), "the level lock does not lead to the conversion panel");
			game.Run("click X_button");
			game.Wait(5);

			game.Run(SPHINX);
			Assert.True(game.WaitFor(() => game.Shows("Scarabed Knees"), 200));
			game.Run("click Scarabed Knees");
			game.Wait(5);
			Assert.True(game.Shows("Select Your Wagers"));
			game.Run("click Don't Take Damage");
			game.Wait(2);
			// Taking the 5-gold wager marks it with a star.
			Assert.True(game.Shows("star"), "the 5 gold wager is not taken");
			game.Run("click Open 2 Doors");
			game.Wait(2);
			// A wager costing more than the gold left is refused with a message, and No closes it.
			Assert.Contains(game.Screen(), i => i.Text.StartsWith("You don't have enough"));
			game.Run("click No");
			game.Wait(2);

			game.Run("click button_red_smaller_up");
			game.Wait(60);
			// A new save starts with 10 gold, and Go takes the 5-gold wager, leaving 5 both in
			// memory and in the saved key.
			Assert.Equal(5, GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold));
			Assert.Equal(5, PlayerPrefs.GetInt("Player1_gold"));
			Assert.Equal("Scarabed Knees", GameManager.GetCurrentMaze().GetMazeName());
			Assert.True(game.Logged("Launching maze Egypt_02_01"));
			Assert.True(game.Logged("Level 'Egypt_02_01'"), "the maze scene was not asked for");
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void QuitAndStartAgainBringsBackThePlayerAndTheRegion()
	{
		// Both harnesses get the same prefs, so the second one loads what the first one saved.
		GameHarness.WithSave(prefs =>
		{
			using (GameHarness game = new GameHarness(prefs))
			{
				EnterEgypt(game);
				game.Run(SPHINX);
				Assert.True(game.WaitFor(() => game.Shows("Scarabed Knees"), 200));
				game.Run("click Scarabed Knees", "wait 5", "click Don't Take Damage", "wait 2", "click button_red_smaller_up");
				game.Wait(60);
				// The maze ends as MazeLauncher ends it: played, back to the region.
				MazeCompletionInfo done = ScriptableObject.CreateInstance<MazeCompletionInfo>();
				done._beenPlayed = true;
				// The maze scene is skipped: a completion marked as played is handed straight to
				// the state manager, which returns to the region.
				GameStateManager.GetInstance().FinishMaze(done);
				Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene"
					&& GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode, 300));
				game.Wait(30);
				game.Run(PYRAMID);
				Assert.True(game.WaitFor(() => game.Shows("Pyramid of Giza"), 200));
				game.Run("click X_button", "wait 5");
				LeaveRegion(game);
				Assert.True(game.WaitFor(() => game.Shows("4%"), 60), "Egypt's progress is not shown");
				// Quitting ends the first session so its save is in the prefs before the second
				// harness boots.
				game.Player.Quit();
			}
			using (GameHarness game = new GameHarness(prefs))
			{
				game.StartSession();
				// A current region in the save makes the session start on the region map, not the
				// world map.
				Assert.Equal("RegionMapScene", Application.loadedLevelName);
				PlayerData player = GameManager.GetCurrentPlayer();
				Assert.Equal(5, player.GetItemCount(ItemType.Gold));
				Assert.Equal(1, player.GetLevel());
				Assert.Equal("A2_BasicSwordObject", player.GetEquippedItem(MountLocation.Weapons).name.Replace("(Clone)", ""));
				Assert.Equal("CrossroadsToPyramid", Walker().GetCurrentPath().name);
				Landmark sphinx = MapSystem.GetMapRegion().GetLandmarks().First(l => l.name.StartsWith("Sphinx"));
				Assert.True(sphinx.GetLevelByOrder(0).HasBeenPlayed());
				// Playing the Sphinx's first maze opens its second.
				Assert.True(sphinx.GetLevelByOrder(1).CanEnterMaze(sphinx), "the maze after a played one stays locked");
			}
		});
	}

	[Fact]
	public void AnOlderSaveIsWipedAndClearSaveDataResets()
	{
		using (GameHarness game = new GameHarness())
		{
			// A save version below the current 1 makes StartSession wipe the save: the seeded 500
			// gold gives way to the default 10, and the world map shows instead of Egypt.
			PlayerPrefs.SetFloat("saveDataVersion", 0.5f);
			PlayerPrefs.SetInt("Player1_gold", 500);
			PlayerPrefs.SetString("Player1_currentRegion", "Egypt");
			game.StartSession();
			Assert.Equal("WorldMapScene", Application.loadedLevelName);
			Assert.Equal(10, GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold));
			Assert.Equal(1f, PlayerPrefs.GetFloat("saveDataVersion"));

			GameManager.GetCurrentPlayer().SetItemQuantity(ItemType.Gold, 300);
			GameManager.GetInstance().SetRecentRegion("Egypt");
			// ClearSaveData brings gold back to 10 and removes the saved current region, undoing
			// both changes made just before.
			GameManager.GetInstance().ClearSaveData();
			Assert.Equal(10, GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold));
			Assert.Equal(string.Empty, PlayerPrefs.GetString("Player1_currentRegion", string.Empty));

			// With no recent region left, the region map falls back to Egypt.
			GameStateManager.GetInstance().StartRecentRegion();
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene", 300));
			game.Wait(30);
			Assert.NotNull(MapSystem.GetMapRegion());
			Assert.Equal("Egypt", MapSystem.GetMapRegion()._regionName);
		}
	}
}
