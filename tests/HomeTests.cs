// J14 home (pause) menu, J15 equipment, J16 economy and progress: played through the region map's HUD.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests start through InRegion on a fresh save. The artifact-set test shares one save between
/// two games, and the fight test boots into the combat scenes instead.
/// </summary>
public class HomeTests
{
	/// <summary>Boots, starts a session and taps the one open region (Egypt) on the world map.</summary>
	private static GameHarness InRegion(params string[] options)
	{
		// Builds a fresh harness with the given Player options and no prefs file, then hands it to
		// the overload below.
		return InRegion(new GameHarness(null, GamePlayer.FIRST_SCENE, options));
	}

	/// <summary>
	/// Taking a ready harness lets a caller reuse a given prefs file, as CompleteASet does. It
	/// waits 90 frames on the world map before the tap, and then up to 900 frames for the region
	/// map with its equipment button.
	/// </summary>
	private static GameHarness InRegion(GameHarness game)
	{
		game.StartSession();
		game.Wait(90);
		game.Run("click 881 544");
		Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene" && game.Shows("EquipmentButton_Up"), 900), "region map not reached");
		game.Wait(30);
		return game;
	}

	private static bool ShowsStart(GameHarness game, string start)
	{
		// A prefix match, for dialog texts whose ending changes with the place or item named.
		return game.Screen().Any(i => i.Text.StartsWith(start));
	}

	private static string Equipped(MountLocation location)
	{
		// Resolves the item in the given slot to the name of its UnlockableItem component, as the
		// store database names it.
		return GameManager.GetCurrentPlayer().GetEquippedItem(location).GetComponent<UnlockableItem>().name;
	}

	[Fact]
	public void HomeMenuOpensEachPanelTogglesSoundAndLeavesTheRegion()
	{
		using (GameHarness game = InRegion())
		{
			Assert.True(game.Shows("HideButton_Up"));
			// Hiding the HUD removes the equipment button, and ShowButton_Up brings it back before
			// the panel loop.
			game.Run("click HideButton_Up");
			game.Wait(30);
			Assert.False(game.Shows("EquipmentButton_Up"));
			game.Run("click ShowButton_Up");
			game.Wait(30);

			// Each pair is a HUD button and the pane it opens. Opening a pane must pause the game,
			// and BackButton_Up must close it and return to regionMode.
			foreach (var pane in new[] { ("EquipmentButton_Up", "CustomizationMenu(Clone)"), ("SummaryButton_Up", "TreasureHordeUI"),
				("CalendarButton_Up", "CalendarPanel(Clone)"), ("SocialButton_Up", "SocialDisplay(Clone)") })
			{
				game.Run("click " + pane.Item1);
				game.Wait(30);
				Assert.True(game.Shows(pane.Item2), pane.Item2 + " not opened");
				Assert.Equal(GameStateManager.GameState.paused, GameStateManager.GetInstance().GetGameState());
				game.Run("click BackButton_Up");
				game.Wait(30);
				Assert.False(game.Shows(pane.Item2), pane.Item2 + " not closed");
				Assert.Equal(GameStateManager.GameState.regionMode, GameStateManager.GetInstance().GetGameState());
			}

			// The sound-on button mutes and sets the listener volume to 0; the sound-off button
			// restores it to 1.
			game.Run("click SoundOnButton_Up");
			Assert.True(GameStateManager.GetInstance().isMuted);
			Assert.Equal(0f, AudioListener.volume);
			game.Run("click SoundOffButton_Up");
			Assert.Equal(1f, AudioListener.volume);

			game.Run("click MoreGamesButton_Up");
			Assert.True(game.Logged("ContentRequest moregames"));

			// Exit first asks for confirmation; only "Yes" goes back to the world map, within 600
			// frames.
			game.Run("click ExitButton_Up");
			game.Wait(10);
			Assert.True(ShowsStart(game, "Do you want to return to "));
			game.Run("click Yes");
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "WorldMapScene", 600));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void EquipmentBuysWithCrystalsFollowsTwoHandRulesUpgradesAndSaves()
	{
		using (GameHarness game = InRegion())
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			// Resources are granted directly, and the baselines are read after that, so every
			// expected value below is a difference from these counts.
			player.IncrementItem(ItemType.Crystal, 20);
			player.AddGold(1000);
			player.IncrementItem(ItemType.Upgrade, 2);
			ItemStoreDataBase db = ItemStoreDataBase.getInstance();
			int crystals = player.GetItemCount(ItemType.Crystal);
			int gold = player.GetItemCount(ItemType.Gold);

			// The click at 1152 400 opens the list in which the weapon buttons, such as the
			// two-handed sword, appear.
			game.Run("click EquipmentButton_Up", "wait 30", "click 1152 400", "wait 30");
			Assert.True(game.Shows("A5_2HSword1Object button"));
			game.Run("click A5_2HSword1Object button", "wait 30", "click Buy Now!", "wait 10");
			// The expected count uses the item's own _crystalPrice from the database, so the test
			// follows the data rather than a fixed price.
			crystals -= db.getItem("A5_2HSword1Object")._crystalPrice;
			Assert.Equal(crystals, player.GetItemCount(ItemType.Crystal));
			game.Run("click Equip!", "wait 40");
			Assert.Equal("A5_2HSword1Object", Equipped(MountLocation.Weapons));
			// Equipping the two-handed sword puts the empty-shield item into the shield slot.
			Assert.Equal("A1_EmptyShieldObject", Equipped(MountLocation.Shields));

			// A shield while a two-handed weapon is held leaves bare fists.
			game.Run("click X_button", "wait 40", "click 768 400", "wait 30");
			game.Run("click A2_TrashShieldObject button", "wait 30", "click Buy Now!", "wait 10", "click Equip!", "wait 40");
			Assert.Equal("A2_TrashShieldObject", Equipped(MountLocation.Shields));
			Assert.Equal("A1_FistObject", Equipped(MountLocation.Weapons));

			// Upgrading costs the upgrade's gold price and two tokens, and wears the upgrade.
			game.Run("click X_button", "wait 40", "click 1152 400", "wait 30");
			game.Run("click A3_Dagger1Object button", "wait 30", "click Buy Now!", "wait 10", "click Upgrade!", "wait 40");
			Assert.True(game.Shows("Would you like to upgrade?"));
			game.Run("click Yes", "wait 40");
			Assert.Equal("Dagger2Obejct", Equipped(MountLocation.Weapons));
			Assert.True(db.getItem("A3_Dagger1Object").isUpgraded);
			// Gold drops by the price of the upgraded item, Dagger2Obejct, not by that of the
			// dagger bought.
			Assert.Equal(gold - db.getItem("Dagger2Obejct")._goldPrice, player.GetItemCount(ItemType.Gold));
			Assert.Equal(0, player.GetItemCount(ItemType.Upgrade));

			game.Run("click BackButton_Up", "wait 30");
			Assert.False(game.Shows("CustomizationMenu(Clone)"));
			// Leaving the menu writes the save: the equipped weapon, the gold count and the
			// dagger's item record, whose text starts with three True flags.
			Assert.Equal("Dagger2Obejct", PlayerPrefs.GetString("Player1_equipWeapons"));
			Assert.Equal(player.GetItemCount(ItemType.Gold), PlayerPrefs.GetInt("Player1_gold"));
			Assert.StartsWith("True,True,True", PlayerPrefs.GetString("I-A3_Dagger1Object"));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void ResourcePanelConvertsCrystalsTheStoreIsUnpaidPotionsHealAndXpLevels()
	{
		using (GameHarness game = InRegion())
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			Assert.True(game.Shows("10") && game.Shows("1") && game.Shows("0"));
			player.IncrementItem(ItemType.Crystal, 20);

			// The HUD labels follow the new balances, so 2010 and 19 are shown right after the
			// buy.
			game.Run("click Resource_Gold", "wait 10");
			Assert.True(game.Shows("1000"));
			game.Run("click Customization_UI_arrow_up", "wait 5", "click Buy", "wait 10");
			Assert.Equal(2010, player.GetItemCount(ItemType.Gold));
			Assert.Equal(19, player.GetItemCount(ItemType.Crystal));
			Assert.True(game.Shows("2010") && game.Shows("19"));

			game.Run("click Resource_Crystal", "wait 10", "click 346 456", "wait 10");
			Assert.True(ShowsStart(game, "Could not Connect to"));
			Assert.Empty(IABAndroid.StandInPurchaseRequests);
			Assert.Equal(19, player.GetItemCount(ItemType.Crystal));
			game.Run("click ok", "wait 10", "click X_button", "wait 10");

			Assert.True(player.GetHealthPercentage() < 1f);
			// One potion brings health back to full and leaves none.
			game.Run("click PotionButton", "wait 10");
			Assert.Equal(1f, player.GetHealthPercentage());
			Assert.Equal(0, player.GetItemCount(ItemType.Potion));

			Assert.False(game.Shows("3"));
			// 40 experience points take the player to level 3, and the HUD shows the new level
			// within 120 frames.
			player.AddExperiencePoints(40);
			Assert.Equal(3, player.GetLevel());
			Assert.True(game.WaitFor(() => game.Shows("3"), 120), "the level shown did not change");
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void ConversionsFollowTheirRatesCapsAndLevelCosts()
	{
		using (GameHarness game = InRegion())
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			player.IncrementItem(ItemType.Crystal, 50);
			// Gold is raised close to the 999999 cap so that one conversion step reaches it.
			player.AddGold(998490);
			player.IncrementItem(ItemType.Upgrade, 97);

			// Gold comes 1000 a crystal and stops at 999999 held.
			CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToGold, 0);
			game.Run("wait 5", "click Customization_UI_arrow_up", "wait 5");
			Assert.True(game.Shows("1499"));
			game.Run("click Buy", "wait 5");
			Assert.Equal(999999, player.GetItemCount(ItemType.Gold));
			// The buy at the cap leaves the crystals at 50.
			Assert.Equal(50, player.GetItemCount(ItemType.Crystal));

			// Tokens cost 5 crystals each and stop at 99 held; stepping below zero resets both sides.
			CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToUpgrade, 0);
			game.Run("wait 5", "click Customization_UI_arrow_up", "wait 5", "click Customization_UI_arrow_up", "wait 5");
			// Two steps show 2 tokens for 10 crystals. Three steps down go below zero, after which
			// "10" is no longer shown.
			Assert.True(game.Shows("2") && game.Shows("10"));
			game.Run("click Customization_UI_arrow_down", "wait 5", "click Customization_UI_arrow_down", "wait 5", "click Customization_UI_arrow_down", "wait 5");
			Assert.False(game.Shows("10"));
			game.Run("click Customization_UI_arrow_up", "wait 5", "click Buy", "wait 5");
			// One step and Buy: 97 tokens become 98, and 50 crystals become 45.
			Assert.Equal(98, player.GetItemCount(ItemType.Upgrade));
			Assert.Equal(45, player.GetItemCount(ItemType.Crystal));

			// Each level bought costs ceil(level / 3) crystals: levels 1, 2 and 3 cost 1 each.
			CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToLevel, 0);
			game.Run("wait 5", "click Customization_UI_arrow_up", "wait 5", "click Customization_UI_arrow_up", "wait 5", "click Buy", "wait 5");
			Assert.Equal(4, player.GetLevel());
			// Two steps up buy three levels at one crystal each, so 45 crystals become 42.
			Assert.Equal(42, player.GetItemCount(ItemType.Crystal));

			// A potion costs 300 gold; too little gold offers the gold conversion for the missing part.
			player.DecrementItem(ItemType.Gold, 999999);
			player.SetItemQuantity(ItemType.Potion, 0);
			// Gold and potions are both emptied first, so the potion's price cannot be met.
			game.Run("click Resource_Potion", "wait 5", "click Buy", "wait 5");
			Assert.True(ShowsStart(game, "You don't have enough "));
			game.Run("click Yes", "wait 5");
			// "Yes" opens the gold conversion, which shows its rate of 1000.
			Assert.True(game.Shows("1000"));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void ShortfallsOfferTheConversionOrTheCrystalPanelAndRepairCostsGold()
	{
		using (GameHarness game = InRegion())
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			ItemStoreDataBase db = ItemStoreDataBase.getInstance();
			// The bat was found in a maze, broken: it is repaired with gold.
			db.getItem("A4_Bat1Object").isVisible = true;
			game.Run("click EquipmentButton_Up", "wait 30", "click 1152 400", "wait 30", "click A4_Bat1Object button", "wait 30");
			Assert.True(game.Shows("Repair!"));
			// Removing one crystal makes the conversion's Buy unpayable as well, so it falls
			// through to the crystal panel.
			player.DecrementItem(ItemType.Crystal, 1);
			game.Run("click Repair!", "wait 10");
			Assert.True(ShowsStart(game, "You don't have enough "));
			game.Run("click Yes", "wait 10");
			Assert.True(game.Shows("CurrencyConversionPanel") && game.Shows("1000"));
			game.Run("click Buy", "wait 10", "click Yes", "wait 10");
			Assert.True(game.Shows("Need Crystals?"));
			// Closes the crystal panel, then the conversion panel.
			game.Run("click 1094 684", "wait 10", "click 1024 624", "wait 10");
			Assert.False(game.Shows("CurrencyConversionPanel"));

			player.AddGold(200);
			game.Run("click Repair!", "wait 10");
			Assert.True(db.getItem("A4_Bat1Object").isUsable);
			// 200 gold added to the 10 held makes 210, and the repair takes the bat's _goldPrice
			// from it.
			Assert.Equal(210 - db.getItem("A4_Bat1Object")._goldPrice, player.GetItemCount(ItemType.Gold));
			Assert.True(game.Shows("Equip!"));

			// Crystals short on a crystal item: "Yes" opens the crystal panel.
			game.Run("click X_button", "wait 40", "click A6_ASword1Object button", "wait 30", "click Buy Now!", "wait 10");
			Assert.True(ShowsStart(game, "You don't have enough "));
			game.Run("click Yes", "wait 10");
			Assert.True(game.Shows("Need Crystals?"));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void ACompletedArtifactSetPaysItsRewardAndShowsCompleteInTheTreasureHoard()
	{
		// The prefs file outlives both games and is deleted when the body ends. The first game
		// completes the set and quits, and the second boots on the same save to check what was
		// kept.
		GameHarness.WithSave(prefs =>
		{
			CompleteASet(prefs);
			// At the next start the hoard shows the set's artifacts found and the set complete.
			using (GameHarness game = new GameHarness(prefs))
			{
				game.StartSession();
				ArtifactSet set = ItemStoreDataBase.getInstance()._artifactSets[0];
				// After the restart the set reads as complete and its reward item is still
				// visible, so both came from the save.
				Assert.True(set.IsComplete() && set._itemReward.isVisible);
				game.Run("click SummaryButton_Up", "wait 30", "click PanelArrowRight", "wait 30");
				Assert.True(set._artifacts.All(a => game.Shows(a.name)), "a found artifact shows as unknown");
				// Exactly one overlay marks a complete set.
				Assert.Single(game.Screen().Where(i => i.Name == "CompleteOverlay"));
			}
		});
	}

	private static void CompleteASet(string prefs)
	{
		// Runs on the caller's prefs file, so whatever this game writes is what the second game
		// loads.
		using (GameHarness game = InRegion(new GameHarness(prefs)))
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			ArtifactSet set = ItemStoreDataBase.getInstance()._artifactSets[0];
			foreach (UnlockableItem artifact in set._artifacts)
			{
				artifact.isVisible = true;
			}
			int gold = player.GetItemCount(ItemType.Gold);
			int xp = player.GetExperiencePoints();

			// What the maze summary opens when the last artifact of a set was found.
			ArtifactSetPopup.CreateArtifactPopup(set, true);
			game.Wait(5);
			Assert.True(game.Shows(set._setName + " Completed"));
			game.Run("click OK", "wait 5");
			// Gold is only checked as a lower bound, while the XP must grow by exactly the set's
			// _XPreward.
			Assert.True(player.GetItemCount(ItemType.Gold) >= gold + set._goldReward);
			Assert.Equal(xp + set._XPreward, player.GetExperiencePoints());
			Assert.True(set._itemReward.isUsable && set._itemReward.isVisible);
			// Paying the reward also brings up the popup for the reward item, which needs its own
			// OK.
			Assert.True(game.Shows("FindItemPopup"));
			game.Run("click OK", "wait 5");

			game.Run("click SummaryButton_Up", "wait 30", "click PanelArrowRight", "wait 30");
			Assert.True(game.Shows(set._setName));
			Assert.Single(game.Screen().Where(i => i.Name == "CompleteOverlay"));
			Assert.Equal(0, game.Exceptions);
			// The Player is quit inside the block, before Dispose, and the shared prefs file stays
			// in place for the next game.
			game.Player.Quit();
		}
	}

	[Fact]
	public void InAMazeHomePausesWithItsPanesOpensTheMinimapAndLeavingFailsTheMaze()
	{
		// The maze scene folder replaces the default scenes for this boot.
		using (GameHarness game = InRegion("--scenes=" + GameHarness.Data("Maze")))
		{
			// As the maze card's Go does: the current MazeInfo, then StartMaze.
			List<Boasting> boastings = new List<Boasting>();
			MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
			maze.Initialize("Egypt", "Test Landmark", "Egypt_02_01", false, false, 0, boastings, 1, 600, false);
			GameManager.GetInstance().SetCurrentMaze(maze);
			// SetCurrentMaze must come before StartMaze. The maze may take up to 900 frames to
			// reach mazeMode with its pause button shown.
			GameStateManager.GetInstance().StartMaze("Egypt_02_01");
			Assert.True(game.WaitFor(() => GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode
				&& game.Shows("PauseButton_Up"), 900), "maze not started");

			game.Run("click PauseButton_Up", "wait 30");
			Assert.Equal(GameStateManager.GameState.paused, GameStateManager.GetInstance().GetGameState());
			Assert.True(game.Shows("ResumeButton_Up") && game.Shows("Social Pause Background"));
			// The map button opens the minimap with the player marker, and Back closes it again.
			game.Run("click MapButton_Up", "wait 30");
			Assert.True(game.Shows("MiniMap Overlay") && game.Shows("Minimap_Player"));
			game.Run("click BackButton_Up", "wait 30");
			Assert.False(game.Shows("MiniMap Overlay"));

			game.Run("click ExitButton_Up", "wait 10");
			Assert.True(ShowsStart(game, "Do you want to return to "));
			game.Run("click Yes");
			// Leaving through Exit and "Yes" returns to the region map in regionMode. The log
			// shows the maze finished with reason=quit.
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene"
				&& GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode, 900), "region not reached");
			Assert.True(game.Logged("reason=quit"));
			Assert.True(game.Logged("Finished maze Egypt_02_01"));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void InAFightTheHomeButtonIsHiddenSoTheFightIsNotLeftThroughTheHomeMenu()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject mummy = CombatTests.EnterArena(game, "Mummy");
			// The pause button's centre is taken before the fight, so it can be tapped later as
			// raw coordinates once the button is hidden.
			Vector2 home = game.Screen().Last(i => i.Name == "PauseButton_Up").Rect.center;
			// Moving the player onto the mummy starts the encounter. At most ten "Next" dialogs
			// are then stepped through before Fight!.
			GameManager.GetCurrentPlayer().transform.position = mummy.transform.position;
			game.Wait(5);
			for (int i = 0; i < 10 && game.Shows("Next"); i++)
			{
				game.Run("click Next", "wait 5");
			}
			game.Run("click Fight!");
			Assert.True(game.WaitFor(() => Object.FindObjectOfType(typeof(CombatCorridor)) != null, 300), "no corridor");

			// The combat launch hides the home panel for the whole fight: a tap where its button was
			// neither pauses nor asks "return to the maze?"; a fight is left by winning, dying or fleeing.
			game.Wait(20);
			Assert.False(game.Shows("PauseButton_Up"));
			// Invariant culture keeps the decimal point, so the click coordinates parse the same
			// on every locale.
			game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", home.x, home.y), "wait 10");
			Assert.False(ShowsStart(game, "Do you want to return to "));
			Assert.Equal(GameStateManager.GameState.combatMode, GameStateManager.GetInstance().GetGameState());
			Assert.NotNull(Object.FindObjectOfType(typeof(CombatCorridor)));
			Assert.Equal(0, game.Exceptions);
		}
	}
}
