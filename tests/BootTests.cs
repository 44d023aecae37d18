// J1 boot to the main menu, J2 main menu and session start.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game through a harness and checks boot and the main menu: the logos movie and six
/// bundle downloads before the main menu, the failure screen and Retry when the server is off, a
/// session start that reaches the world map with a new player, and the quit prompt on Escape. Each
/// test owns its GameHarness in a using block, so it is disposed when the test ends.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootShowsTheSixDownloadsThenTheMainMenu()
	{
		using (GameHarness game = new GameHarness())
		{
			HashSet<string> progress = new HashSet<string>();
			// The predicate runs on every poll, so download texts seen on the way are collected
			// until the main menu scene loads.
			bool menu = game.WaitFor(() =>
			{
				foreach (var item in game.Screen().Where(i => i.Text.StartsWith("Downloading ")))
				{
					// Cutting each text at its first colon drops the changing progress part, so
					// repeated updates for one download count once in the set.
					progress.Add(item.Text.Substring(0, item.Text.IndexOf(':')));
				}
				return Application.loadedLevelName == "MainMenuScene";
			}, 900);
			Assert.True(menu);
			Assert.True(game.Logged("[movie] Play lol_logos.mp4"));
			foreach (string bundle in new[] { "Resources", "Region1", "Region2", "Region3", "Region4", "CombatScenes" })
			{
				Assert.True(game.Logged("LoL" + bundle + ".unity3d"), bundle + " not fetched");
			}
			Assert.True(progress.Count >= 6, "progress shown for: " + string.Join(", ", progress));
		}
	}

	[Fact]
	public void UnreachableServerShowsTheFailureAndRetryTriesAgain()
	{
		// With the server switched off by this argument, every bundle download fails and the
		// loading scene stays up.
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--server=off"))
		{
			Assert.True(game.WaitFor(() => game.Shows("Retry"), 600));
			Assert.Contains(game.Screen(), i => i.Text.StartsWith("Download Failed"));
			Assert.Equal("AssetLoadingScene", Application.loadedLevelName);
			// Counting the bundle attempts before the click lets the check after it prove that
			// Retry started a new attempt.
			int tries = game.Log.Count(l => l.StartsWith("Using Bundle"));
			game.Run("click Retry");
			game.Wait(10);
			Assert.True(game.Log.Count(l => l.StartsWith("Using Bundle")) > tries);
			// The server is still off, so the new attempt fails and Retry shows again.
			Assert.True(game.WaitFor(() => game.Shows("Retry"), 600));
		}
	}

	[Fact]
	public void StartCreatesTheManagersLoadsPlayerOneAndOpensTheWorldMap()
	{
		using (GameHarness game = new GameHarness())
		{
			game.ToMainMenu();
			Assert.True(game.Shows("MainMenuSplash"));
			Assert.True(game.Shows("MoreGamesButton_Up"));
			game.StartSession();
			Assert.Equal("WorldMapScene", Application.loadedLevelName);
			Assert.True(StatsTracker.GetInstance() != null);
			Assert.True(ItemStoreDataBase.Exists());
			Assert.True(FutureEventsManager.GetInstance() != null);
			PlayerData player = GameManager.GetCurrentPlayer();
			Assert.Equal("Player1", player._characterName);
			Assert.Equal(10, player.GetItemCount(ItemType.Gold));
			Assert.Equal(1, PlayerPrefs.GetInt("initialUnlock", 0));
			Assert.NotNull(player.GetEquippedItem(MountLocation.Weapons));
			// Only a debug build keeps the texture report.
			Assert.Null(Object.FindObjectOfType(typeof(DebugInfo)));
		}
	}

	[Fact]
	public void EscapeOnTheMainMenuAsksToQuit()
	{
		using (GameHarness game = new GameHarness())
		{
			game.ToMainMenu();
			game.Run("key Escape");
			game.Wait(2);
			Assert.Contains(game.Screen(), i => i.Text.StartsWith("Are you sure"));
			game.Run("click Yes");
			Assert.True(game.WaitFor(() => Application.quitRequested, 30));
		}
	}
}
