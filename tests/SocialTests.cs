// J18 stats and achievements, J19 future events and notifications, J20 calendar, log and glossary,
// J21 friends and party: through the game, the server stand-in and the SDK stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// Passed as a start-up option together with the OPENFEINT_USER value "1|Me", which the J21
	/// tests set before the harness starts and clear in their finally blocks, so the value does not
	/// carry over into other tests.
	/// </summary>
	private static readonly string Friends = "--friends=" + GameHarness.Data("Social/friends.txt");
	/// <summary>A server root whose events file has events today (the stand-in's own has none today).</summary>
	private static readonly string TodaysEvents = "--server-root=" + GameHarness.Data("Social/www");

	/// <summary>Dismisses today's notifications, waits out the world map's opening and opens Egypt.</summary>
	private static void ToEgypt(GameHarness game)
	{
		// WaitFor returns false once no OK has appeared within 60 frames, which ends the loop.
		// Each pass dismisses one notification, so any number of stacked notifications is cleared.
		while (game.WaitFor(() => game.Shows("OK"), 60))
		{
			game.Run("click OK");
		}
		// Textures is the screen item clicked to open Egypt. The 120-frame wait at the end gives
		// the home panel time before callers click its buttons.
		Assert.True(game.WaitFor(() => game.Shows("Textures"), 600), "Egypt not clickable");
		game.Run("click Textures");
		Assert.True(game.WaitFor(() => game.Shows("CalendarButton_Up"), 600), "no home panel");
		game.Wait(120);
	}

	private static GamePlayerCommands.ScreenItem Item(GameHarness game, string name)
	{
		// First throws when nothing matches, so an item that is not on screen fails the test here.
		// An item matches on either its Name or its Text.
		return game.Screen().First(i => i.Name == name || i.Text == name);
	}

	private static void Click(GameHarness game, Rect r)
	{
		// The invariant culture keeps '.' as the decimal separator. Under a culture that uses ','
		// a centre such as 12.5 would be written as "12,5" and the click command would no longer
		// read as two numbers.
		game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", r.center.x, r.center.y));
	}

	/// <summary>The texts of the log's open spread, in page order (page numbers close each page).</summary>
	private static List<string> Spread(GameHarness game)
	{
		// The panel's own item is kept as the first element. BulletPoint items are dropped so that
		// each page number comes straight after that page's last line, which lets the J20 test
		// read a page's last line at IndexOf(number) - 1.
		return game.Screen().SkipWhile(i => i.Name != "AdvLogPanel(Clone)").Where(i => i.Name != "BulletPoint").Select(i => i.Text).ToList();
	}

	private static bool Unlocked(string achievement)
	{
		long id = AchievementIDs.id[achievement];
		return OpenFeint.StandInUnlockedAchievements.Contains(id) && GameCenterBinding.StandInAchievements.ContainsKey(id.ToString());
	}

	private static bool Reported(GameHarness game, string part)
	{
		// The Reports list is locked for each scan. WaitFor retries the scan for up to 300 frames
		// until some report contains the given part.
		return game.WaitFor(() => { lock (game.Player.Server.Reports) { return game.Player.Server.Reports.Any(r => r.Contains(part)); } }, 300);
	}

	/// <summary>Beats a maze as the maze launcher does: the completion info goes into its MazeInfo.</summary>
	private static void BeatMaze(string scene, string landmark, bool lastOfLandmark)
	{
		// The tests expect the completion's effects (achievements, Egypt_beat, log lines) as soon
		// as SetMazeInfo below returns, with _currentLoadedMaze already naming the maze.
		GameStateManager.GetInstance()._currentLoadedMaze = scene;
		MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
		maze.Initialize("Egypt", landmark, scene, false, false, 0, new List<Boasting>(), 1, 100, lastOfLandmark);
		MazeCompletionInfo done = ScriptableObject.CreateInstance<MazeCompletionInfo>();
		done._beenPlayed = true;
		maze.SetMazeInfo(done);
	}

	[Fact]
	public void J18_GoldAndRegionBossUnlockAchievementsOnceAndReportThem()
	{
		using (GameHarness game = new GameHarness())
		{
			game.StartSession();
			GameManager.GetCurrentPlayer().IncrementItem(ItemType.Gold, 5000);
			// 5000 gold reaches OoooShiny but not TemplarStash. The next 10 gold tries the unlock
			// again and only logs "(already unlocked)", which shows the unlock happens once.
			Assert.True(Unlocked("OoooShiny"));
			Assert.False(Unlocked("TemplarStash"));
			GameManager.GetCurrentPlayer().IncrementItem(ItemType.Gold, 10);
			Assert.True(game.Logged("UnlockAchievement " + AchievementIDs.id["OoooShiny"] + " (already unlocked)"));

			Assert.Equal(0, PlayerPrefs.GetInt("Egypt_beat", 0));
			// Beating the last maze of the boss landmark unlocks EarlKarmaFun and moves Egypt_beat
			// from 0 to 1.
			BeatMaze("Egypt_05_06", "Dragon's Lair", true);
			Assert.True(Unlocked("EarlKarmaFun"));
			Assert.Equal(1, PlayerPrefs.GetInt("Egypt_beat", 0));
			Assert.True(Reported(game, "OoooShiny"), "no report reached the server");
			Assert.True(Reported(game, "EarlKarmaFun"));
		}
	}

	[Fact]
	public void J18_FirstArmorThenFirstWeaponUpgradeUnlockBothSmithies()
	{
		using (GameHarness game = new GameHarness())
		{
			game.StartSession();
			// The false argument (armor) unlocks only ArmorSmithy. The later true argument
			// (weapon) unlocks WeaponSmithy.
			StatsTracker.GetInstance().upgradeItem(false);
			Assert.True(Unlocked("ArmorSmithy"));
			Assert.False(Unlocked("WeaponSmithy"));
			StatsTracker.GetInstance().upgradeItem(true);
			Assert.True(Unlocked("WeaponSmithy"));
		}
	}

	[Fact]
	public void J19_TodaysEventsShowOneAfterAnotherEnterTheLogAndTheSaleHalvesAPrice()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, TodaysEvents))
		{
			game.StartSession();
			// Only one notification is on screen at a time. Friends Day comes first and lists
			// Double XP Day in its text; each OK brings the next one, until none is left.
			Assert.True(game.WaitFor(() => game.Shows("Friends Day"), 300), "no event notification");
			Assert.False(game.Shows("Half Price Day"));
			Assert.Contains(game.Screen(), i => i.Text.EndsWith(" - Double XP Day"));
			game.Run("click OK");
			Assert.True(game.WaitFor(() => game.Shows("Half Price Day"), 60));
			Assert.False(game.Shows("Friends Day"));
			game.Run("click OK");
			game.Wait(10);
			Assert.False(game.Shows("OK"));

			Assert.True(FutureEventsManager.GetInstance().DateHasFutureEvent(DateTime.Today.AddDays(3)));
			List<DateEvent> log = AdventurersLogManager.GetInstance().GetEventListForDate(DateTime.Today).GetEvents();
			Assert.Contains(log, e => e.GetTitleString() == "Friends Day");
			Assert.Contains(log, e => e.GetTitleString() == "Half Price Day");

			ToEgypt(game);
			game.Run("click EquipmentButton_Up", "wait 30", "click 960 560", "wait 30", "click B1_HelmetObject button", "wait 30");
			// The store item keeps its crystal price of 3, while the dialog shows 2 and not 3, so
			// the sale applies to the shown price only.
			Assert.Equal(3, ItemStoreDataBase.getInstance().getItem("B1_HelmetObject")._crystalPrice);
			string[] texts = GameObject.Find("B1_HelmetObject dialog").GetComponentsInChildren<UITextElement>().Select(t => t.GetText()).ToArray();
			Assert.Contains("2", texts);
			Assert.DoesNotContain("3", texts);
		}
	}

	[Fact]
	public void J19_ClockOutOfSyncWarnsAndUnreachableServerLeavesNoEvents()
	{
		using (GameHarness game = new GameHarness())
		{
			game.ToMainMenu();
			// The clock offset is set after the main menu but before StartSession, so the
			// session's date check sees a server clock 30 hours away.
			game.Player.Server.ClockOffset = TimeSpan.FromHours(30);
			game.StartSession();
			Assert.True(game.WaitFor(() => game.Shows("Date/Time out of sync"), 300));
			Assert.False(FutureEventsManager.GetInstance().IsEventActive(DateEventType.FutureDoubleFriendsDay));
		}
		using (GameHarness game = new GameHarness())
		{
			game.ToMainMenu();
			// With the server gone before the session starts, fetching the date fails. No
			// notification appears, no event is recorded for today, and the game stays on the
			// world map.
			game.Player.Server.Dispose();
			game.StartSession();
			Assert.True(game.WaitFor(() => game.Logged("Can't get today's date"), 300));
			game.Wait(60);
			Assert.False(game.Shows("OK"));
			Assert.False(FutureEventsManager.GetInstance().DateHasFutureEvent(DateTime.Today));
			Assert.Equal("WorldMapScene", Application.loadedLevelName);
		}
	}

	[Fact]
	public void J20_CalendarTabsShowTheLogTheMonthsAndTheGlossaryReplaysATutorial()
	{
		GameHarness.WithSave(prefs =>
		{
			// The prefs file is written before the harness starts, so the session loads the
			// movement tutorial as already played. The glossary still replays it further down.
			File.WriteAllText(prefs, "int\ttut_MovementTutorial_played\t1\n");
			using (GameHarness game = new GameHarness(prefs, GamePlayer.FIRST_SCENE, TodaysEvents))
			{
				game.StartSession();
				Assert.True(game.WaitFor(() => game.Shows("Friends Day"), 300));
				ToEgypt(game);
				game.Run("click CalendarButton_Up", "wait 20");
				Assert.True(game.Shows("Adventurer's Log"));
				Assert.True(game.Shows("- Today -"));
				Assert.True(game.Shows("Half Price Day"));

				game.Run("click Calendar", "wait 10");
				Assert.True(game.Shows(DateTime.Today.ToString("y")));
				// Event days of the events file: today, +3 and +35 days.
				int eventDays = new[] { 0, 3, 35 }.Count(d => DateTime.Today.AddDays(d).Month == DateTime.Today.Month);
				// Example: on the 28th of a 30-day month, +3 and +35 fall in later months, so only
				// today's button is enabled and the count is 1.
				Assert.Equal(eventDays, game.Screen().Count(i => i.Name == "button_1_up_calendar" && i.Enabled));
				game.Run("click PanelArrowRight", "wait 10");
				Assert.True(game.Shows(DateTime.Today.AddMonths(1).ToString("y")));
				// Dragging to the right goes back one month, to the current one.
				game.Run("drag 300 400 1000 400 15", "wait 10");
				Assert.True(game.Shows(DateTime.Today.ToString("y")));

				// The first tap after a swipe does not reach the tabs (seen in the Player too).
				game.Run("click Tutorials", "wait 10");
				if (!game.Shows("Moving"))
				{
					game.Run("click Tutorials", "wait 10");
				}
				game.Run("click Moving", "wait 30");
				Assert.True(game.Shows("Tap the floor to walk there."), game.Run("screen"));
				Assert.False(game.Shows("Tutorials"));
			}
		});
	}

	[Fact]
	public void J20_LongLogSplitsIntoTwelveLinePagesAndKeepsItsTitlesOverARestart()
	{
		GameHarness.WithSave(prefs =>
		{
			using (GameHarness game = new GameHarness(prefs, GamePlayer.FIRST_SCENE, TodaysEvents))
			{
				game.StartSession();
				Assert.True(game.WaitFor(() => game.Shows("Friends Day"), 300));
				PlayerData player = GameManager.GetCurrentPlayer();
				// Heading (2 lines) and today's 2 events fill lines 0-3; 19 level-ups fill 4-22.
				for (int i = 0; i < 19; i++)
				{
					// Each pass adds exactly enough XP to pass the threshold 5*(L+1)^3/4 by one.
					// Example: at level 1 with 0 XP, (int)(5*8/4) = 10, so 11 XP is added and the
					// total becomes 11.
					player.AddExperiencePoints((int)(5f * Mathf.Pow(player.GetLevel() + 1, 3) / 4) - player.GetExperiencePoints() + 1);
				}
				// Two lines, 23 and 24: across the end of page 2.
				BeatMaze("Egypt_01_02", "The \"Great\" Sphinx", true);
				ToEgypt(game);
				game.Run("click CalendarButton_Up", "wait 20");
				List<string> spread = Spread(game);
				Assert.Equal("Reached level 9", spread[spread.IndexOf("1") - 1]);
				Assert.Equal("Finished Landmark: The ", spread[spread.IndexOf("2") - 1]);
				game.Run("click PanelArrowRight", "wait 10");
				spread = Spread(game);
				Assert.Equal("\"Great\" Sphinx", spread[spread.IndexOf("3") - 1]);
				Assert.DoesNotContain("Finished Landmark: The ", spread);
				// The game is saved, with a few frames to write, before the harness is disposed.
				// The second harness reuses the same prefs to check that the titles survive the
				// restart.
				GameManager.GetInstance().SaveGame();
				game.Wait(3);
			}
			using (GameHarness game = new GameHarness(prefs, GamePlayer.FIRST_SCENE, TodaysEvents))
			{
				game.StartSession();
				List<DateEvent> log = AdventurersLogManager.GetInstance().GetAllEvents();
				Assert.Contains(log, e => e.GetEventType() == DateEventType.FutureDoubleFriendsDay && e.GetTitleString() == "Friends Day");
				Assert.Contains(log, e => e.GetTitleString() == "Reached level 20");
			}
		});
	}

	[Fact]
	public void J21_FriendsFromTheFileFillThePartyPinsAndDisplays()
	{
		Environment.SetEnvironmentVariable("OPENFEINT_USER", "1|Me");
		try
		{
			using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, Friends))
			{
				game.StartSession();
				SocialUser me = GameManager.GetCurrentUser();
				// The file holds four friends, but only three are slotted, in the order Ann, Bob,
				// Cid. The XP bonus goes from 0.075 with three to 0.05 with two, which is 0.025
				// per slotted friend.
				Assert.Equal(4, me.GetFriends().Count);
				Assert.Equal(12, me.GetFriendNamed("Ann").GetStatData()._level);
				Assert.True(game.WaitFor(() => me.GetFriendNamed("Ann").GetProfilePic().width == 4, 60), "picture not downloaded");
				Assert.Equal(new[] { "Ann", "Bob", "Cid" }, PartyManager.GetInstance().GetSlottedFriends().Select(f => f.GetName()));
				PassiveAbility bonus = GameManager.GetCurrentPlayer().GetPassiveAbilitiesOfType(PassiveAbilityType.XPIncrease)[0];
				Assert.Equal(0.075f, bonus._value, 3);

				while (game.WaitFor(() => game.Shows("OK"), 60))
				{
					game.Run("click OK");
				}
				Assert.True(game.WaitFor(() => game.Screen().Count(i => i.Name == "FriendPinWorldMapUp") == 3, 300), "no friend pins");
				// The pin furthest right on screen lists Ann and Bob but not Cid.
				Click(game, game.Screen().Where(i => i.Name == "FriendPinWorldMapUp").OrderByDescending(i => i.Rect.x).First().Rect);
				game.Wait(5);
				Assert.True(game.Shows("Ann") && game.Shows("Bob") && !game.Shows("Cid"));
				game.Run("click Ann", "wait 5");
				Assert.True(game.Shows("4500"));
				Assert.True(game.Shows("Scarabed Knees"));
				game.Run("click X_button", "wait 5", "click X_button", "wait 5");
				Assert.False(game.Shows("Bob"));

				ToEgypt(game);
				game.Run("click SocialButton_Up", "wait 10");
				Assert.True(game.Shows("Select Your Party Members"));
				Rect bob = Item(game, "Bob").Rect;
				// Clicks the star that lies left of Bob's name, nearest to it, on the same row
				// (within 40 pixels vertically). This unslots Bob, which leaves Ann, Cid and one
				// lock on screen.
				Click(game, game.Screen().Where(i => i.Name == "star" && Math.Abs(i.Rect.center.y - bob.center.y) < 40 && i.Rect.x < bob.x).OrderByDescending(i => i.Rect.x).First().Rect);
				game.Wait(5);
				Assert.Equal(new[] { "Ann", "Cid" }, PartyManager.GetInstance().GetSlottedFriends().Select(f => f.GetName()));
				Assert.Equal(0.05f, bonus._value, 3);
				Assert.Equal(1, game.Screen().Count(i => i.Name == "lock"));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("OPENFEINT_USER", null);
		}
	}

	[Fact]
	public void J21_SpendingAFriendRevivesThePlayer()
	{
		Environment.SetEnvironmentVariable("OPENFEINT_USER", "1|Me");
		try
		{
			using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, Friends))
			{
				game.StartSession();
				ToEgypt(game);
				PlayerData player = GameManager.GetCurrentPlayer();
				// With health at 0, the death screen offers Friend. Clicking the leftmost enabled
				// frame spends Ann: health comes back to 100, Ann is no longer slottable, and a
				// log entry names her.
				player.SetHealth(0);
				// As MazeSystem does when the player's health runs out.
				DeathScreen.CreateDeathScreen(1000, 1, 1);
				game.Run("wait 5", "click Friend");
				Assert.True(game.WaitFor(() => game.Shows("Spend a Friend"), 60));
				Click(game, game.Screen().Where(i => i.Name == "image_frame" && i.Enabled).OrderBy(i => i.Rect.x).First().Rect);
				game.Wait(10);
				Assert.Equal(100f, player.GetHealth());
				Assert.False(game.Shows("YOU DIED"));
				Assert.False(GameManager.GetCurrentUser().GetFriendNamed("Ann").IsSlottable());
				Assert.Equal(new[] { "Bob", "Cid" }, PartyManager.GetInstance().GetSlottedFriends().Select(f => f.GetName()));
				Assert.Contains(AdventurersLogManager.GetInstance().GetAllEvents(), e => e.GetEventType() == DateEventType.ResurrectWithFriend && e.GetText().Contains("Ann"));
				// Her day's wait counts down from now, in whole hours.
				game.Run("click PauseButton_Up", "wait 20", "click SocialButton_Up", "wait 10");
				// Ann's wait is shown in whole hours, so right after spending her it reads 23
				// hours.
				Assert.True(game.Shows("23 hours"));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("OPENFEINT_USER", null);
		}
	}
}
