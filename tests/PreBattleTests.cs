// J8 maze enemies and pre-battle, J21 spend a friend: the one-room maze tests/Data/PreBattle/PreBattleArena
// (an idle Mummy, an aggro-idle Guard behind a pillar, an aggro Patroller between two waypoints).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test builds its own harness on the PreBattle data, and EnterArena starts the one-room
/// arena.
/// </summary>
public class PreBattleTests
{
	/// <summary>
	/// The scenes option is shared by every harness built in this class.
	/// </summary>
	private static readonly string Scenes = "--scenes=" + GameHarness.Data("PreBattle");

	private static PlayerData Player
	{
		get { return GameManager.GetCurrentPlayer(); }
	}

	private static GameStateManager.GameState State
	{
		get { return GameStateManager.GetInstance().GetGameState(); }
	}

	/// <summary>A session, then the arena started as the maze card's Go starts a maze; the combat tutorials count as played.</summary>
	private static void EnterArena(GameHarness game)
	{
		game.StartSession();
		// Every HitType name plus Shield and Dodge gets a "_used" flag in PlayerPrefs, so no
		// ability tutorial comes between an engage and the pre-battle screen.
		foreach (string hit in Enum.GetNames(typeof(HitType)).Concat(new[] { "Shield", "Dodge" }))
		{
			PlayerPrefs.SetInt(hit + "_used", 1);
		}
		MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
		// The maze is started with an empty boasting list, so there are no wagers.
		maze.Initialize("Egypt", "Test Landmark", "PreBattleArena", false, false, 0, new List<Boasting>(), 1, 600, false);
		GameManager.GetInstance().SetCurrentMaze(maze);
		GameStateManager.GetInstance().StartMaze("PreBattleArena");
		// Readiness here means mazeMode plus a visible PauseButton_Up, not a check of the loaded
		// level's name.
		Assert.True(game.WaitFor(() => State == GameStateManager.GameState.mazeMode && game.Shows("PauseButton_Up"), 900), "maze not started");
	}

	/// <summary>Taps a point or an object and waits for the pre-battle screen.</summary>
	private static void Meet(GameHarness game, string tap)
	{
		// The tap is sent without waiting for the walk to end. The engage interrupts it, and the
		// 60 wait afterwards lets the screen settle before buttons are clicked.
		game.Run("tap " + tap);
		Assert.True(game.WaitFor(() => game.Shows("Flee!"), 400), "no pre-battle screen");
		game.Wait(60);
	}

	private static bool Gone(GameObject enemy)
	{
		// The Unity null check catches a destroyed enemy; activeInHierarchy catches one that is
		// deactivated.
		return enemy == null || !enemy.activeInHierarchy;
	}

	[Fact]
	public void BargainsWithCrystalsAndWithAFriendRemoveTheEnemy()
	{
		// The variable is set before the harness is built and cleared in the finally block, so
		// later tests do not see it.
		Environment.SetEnvironmentVariable("OPENFEINT_USER", "1|Me");
		try
		{
			using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, Scenes, "--friends=" + GameHarness.Data("Social/friends.txt")))
			{
				EnterArena(game);
				GameObject mummy = GameObject.Find("Mummy");
				Meet(game, "Mummy");
				game.Run("click Bargain", "wait 10");
				Assert.True(game.Shows("Bargain with Friend"));
				// One crystal does not pay a price of two: the screen stays.
				Assert.Equal(1, Player.GetItemCount(ItemType.Crystal));
				game.Run("click Bargain with  2", "wait 10");
				Assert.True(game.Shows("Bargain with  2"));
				game.Run("click Back", "wait 10");
				Assert.True(game.Shows("Fight!"));
				Player.IncrementItem(ItemType.Crystal, 4);
				int xp = Player.GetExperiencePoints();
				game.Run("click Bargain", "wait 10", "click Bargain with  2", "wait 60");
				// With 4 crystals added, 1 + 4 = 5, and paying 2 leaves 3.
				Assert.Equal(3, Player.GetItemCount(ItemType.Crystal));
				Assert.True(Player.GetExperiencePoints() > xp);
				Assert.True(Gone(mummy), "the bargained enemy is still there");
				Assert.Equal(GameStateManager.GameState.mazeMode, State);

				GameObject guard = GameObject.Find("Guard");
				// The player is moved onto the Guard directly, not walked there, so the engage
				// comes within 60.
				Player.transform.position = guard.transform.position;
				Assert.True(game.WaitFor(() => game.Shows("Flee!"), 60), "no pre-battle screen");
				game.Run("wait 60", "click Bargain", "wait 10", "click Bargain with Friend", "wait 10");
				Assert.True(game.Shows("Spend a Friend"));
				// The first friend's frame, on the left.
				Rect ann = game.Screen().Where(i => i.Name == "image_frame" && i.Enabled).OrderBy(i => i.Rect.x).First().Rect;
				// The invariant culture keeps a '.' decimal separator in the click coordinates
				// whatever the machine's locale.
				game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", ann.center.x, ann.center.y), "wait 60");
				Assert.True(Gone(guard), "the bargained enemy is still there");
				Assert.Equal(GameStateManager.GameState.mazeMode, State);
				// Spending a friend leaves the crystals at 3; Ann is no longer slottable, and the
				// slotted friends are Bob then Cid.
				Assert.Equal(3, Player.GetItemCount(ItemType.Crystal));
				Assert.False(GameManager.GetCurrentUser().GetFriendNamed("Ann").IsSlottable());
				Assert.Equal(new[] { "Bob", "Cid" }, PartyManager.GetInstance().GetSlottedFriends().Select(f => f.GetName()));
				Assert.Contains(AdventurersLogManager.GetInstance().GetAllEvents(), e => e.GetEventType() == DateEventType.EnemyBargainedWithFriend && e.GetText().Contains("Ann"));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("OPENFEINT_USER", null);
		}
	}

	[Fact]
	public void AFacedEnemyIsNotSurprisedButThePassiveSurprisesItAndStunsItInTheFight()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, Scenes))
		{
			EnterArena(game);
			// The Mummy faces north: met from the north it sees the player coming.
			MazeTests.TapAndWalk(game, "13 0 21");
			MazeTests.TapAndWalk(game, "17 0 21");
			Meet(game, "Mummy");
			Assert.False(game.Shows("Surprise!"));
			// The flee, then a 200 wait, come before the same approach is tried again.
			game.Run("click Flee!", "wait 200");

			PassiveAbility sneak = new PassiveAbility();
			sneak._abilityType = PassiveAbilityType.SurpriseAttackChance;
			sneak._value = 1f;
			// With a SurpriseAttackChance passive of value 1 on the player, the same northern
			// approach now shows Surprise!.
			Player.AddPassiveAbility(sneak);
			MazeTests.TapAndWalk(game, "13 0 21");
			MazeTests.TapAndWalk(game, "17 0 21");
			Meet(game, "Mummy");
			Assert.True(game.Shows("Surprise!"));
			game.Run("click Fight!");
			Assert.True(game.WaitFor(() => Object.FindObjectOfType(typeof(CombatCorridor)) != null, 300), "no corridor");
			EnemyCombatController mummy = GameObject.Find("Mummy").GetComponent<EnemyCombatController>();
			Assert.True(game.WaitFor(() => mummy.IsStunned(), 120), "the surprised enemy is not stunned");
			// Once the corridor exists, the surprised mummy must be stunned and the player's spree
			// must be at CombatSystem.GetMaxSprees().
			Assert.Equal(CombatSystem.GetMaxSprees(), Player.GetComponent<PlayerCombatController>().GetSpree());
		}
	}

	[Fact]
	public void ChangeWeaponEquipsFromThePreBattleScreenAndShowsTheNewWeapon()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, Scenes))
		{
			EnterArena(game);
			// The 10 crystals pay for the spear bought below.
			Player.IncrementItem(ItemType.Crystal, 10);
			while (Player.GetLevel() < 5)
			{
				// Each pass adds just enough experience to be 1 above 5*(level+1)^3/4, truncated
				// to int. From level 1, 5*8/4 = 10, so experience becomes 11; at level 2, 5*27/4 =
				// 33.75, truncated to 33, gives 34. The loop repeats until GetLevel() reports 5.
				Player.AddExperiencePoints((int)(5f * Mathf.Pow(Player.GetLevel() + 1, 3) / 4) - Player.GetExperiencePoints() + 1);
			}
			Meet(game, "Mummy");
			// The starting weapon's use text is Slice. After equipping the spear it is Tap, and
			// the state stays paused behind the pre-battle screen.
			Assert.Equal("Slice", Use(game));
			game.Run("click Change Weapon", "wait 30");
			Assert.True(game.Shows("A1_FistObject button"));
			// The spear's button is reached by scrolling the list down once.
			game.Run("click Customization_UI_arrow_down", "wait 10");
			game.Run("click B2_Spear1Object button", "wait 30", "click Buy Now!", "wait 10", "click Equip!", "wait 40");
			Assert.Equal("B2_Spear1Object", Player.GetEquippedItem(MountLocation.Weapons).GetComponent<UnlockableItem>().name);
			game.Run("click X_button", "wait 40");
			Assert.True(game.Shows("Fight!"), "the fight controls did not come back");
			Assert.Equal("Tap", Use(game));
			Assert.Equal(GameStateManager.GameState.paused, State);
		}
	}

	/// <summary>The text beside the player's weapon icons ("My Weapon:" ... "Slice").</summary>
	private static string Use(GameHarness game)
	{
		// The anchor is the "My Weapon:" label; First throws if the label is missing.
		GamePlayerCommands.ScreenItem mine = game.Screen().First(i => i.Text == "My Weapon:");
		// The result is the first non-empty text whose centre y is below the label's rect y and
		// whose right edge is under x 400. FirstOrDefault gives null when none matches, so the
		// caller's Assert.Equal fails.
		return game.Screen().Where(i => i.Rect.center.y < mine.Rect.y && i.Rect.xMax < 400 && !string.IsNullOrEmpty(i.Text)).Select(i => i.Text).FirstOrDefault();
	}

	[Fact]
	public void AggroEnemiesChaseThePlayerOnAStarPathsAndEngage()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, Scenes))
		{
			EnterArena(game);
			// The Guard faces south, a pillar between it and the player's stop.
			GameObject guard = GameObject.Find("Guard");
			List<Vector3> steps = new List<Vector3>();
			game.Run("tap 7 0 15");
			// The Guard's position is recorded at every check until Flee! appears. This gives the
			// path it took while chasing.
			Assert.True(game.WaitFor(() => { steps.Add(guard.transform.position); return game.Shows("Flee!"); }, 400), "the guard did not engage");
			// The pre-battle screen's _enemy must be the Guard's own EngageEnemy component.
			Assert.Same(guard.GetComponent<EngageEnemy>(), ((PreBattleScreen)Object.FindObjectOfType(typeof(PreBattleScreen)))._enemy);
			// Round the pillar (x 6-8, z 18-20), not through it.
			Assert.Contains(steps, p => Mathf.Abs(p.x - 7) >= 1.5f);
			// At least one step is 1.5 or more off x 7, so the Guard went round. No step is within
			// 1 of the pillar centre (7, 19).
			Assert.DoesNotContain(steps, p => Mathf.Abs(p.x - 7) < 1f && Mathf.Abs(p.z - 19) < 1f);
			game.Run("wait 60", "click Flee!", "wait 10");

			// The Patroller walks between x 15 and 21 on z 7; it leaves its beat for a player it faces.
			GameObject patroller = GameObject.Find("Patroller");
			HashSet<float> xs = new HashSet<float>();
			// The Patroller's rounded x is collected until both ends of its beat, 15 and 21, have
			// been seen.
			game.WaitFor(() => { xs.Add(Mathf.Round(patroller.transform.position.x)); return xs.Contains(15) && xs.Contains(21); }, 400);
			Assert.True(xs.Contains(15) && xs.Contains(21), "the enemy does not patrol: " + string.Join(",", xs));
			// South past the stunned Guard first, then to the patroller's row once it is in view.
			MazeTests.TapAndWalk(game, "7 0 11");
			MazeTests.TapAndWalk(game, "13 0 7");
			Assert.True(game.WaitFor(() => game.Shows("Flee!"), 400), "the patroller did not engage");
			// The second engage must come from the Patroller's own EngageEnemy, not the stunned
			// Guard's.
			Assert.Same(patroller.GetComponent<EngageEnemy>(), ((PreBattleScreen)Object.FindObjectOfType(typeof(PreBattleScreen)))._enemy);
		}
	}
}
