// J6 maze run, J7 interactables, J8 enemies and pre-battle, J13 boastings: the small maze in tests/Data/Maze.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own GameHarness inside a using block from NewGame, then enters the maze
/// through EnterMaze, so tests share no harness. The static helpers are internal or private;
/// TapAndWalk is internal because PreBattleTests walks with it too.
/// </summary>
public class MazeTests
{
	private static GameHarness NewGame()
	{
		// The harness starts at GamePlayer.FIRST_SCENE with the scenes option pointing at the Maze
		// test data, which holds the level Egypt_02_01 that EnterMaze loads.
		return new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Maze"));
	}

	/// <summary>
	/// Starts a session, then enters the test maze the way the maze card's Go does: the current
	/// MazeInfo (with the wagers given) and GameStateManager.StartMaze.
	/// </summary>
	private static void EnterMaze(GameHarness game, params BoastingType[] wagers)
	{
		game.StartSession();
		List<Boasting> boastings = new List<Boasting>();
		foreach (BoastingType type in wagers)
		{
			Boasting b = new Boasting();
			b._boastingType = type;
			// SetupBoasting runs on each new Boasting after its type is set and before it is
			// collected. The same list later goes to BoastingManager and to MazeInfo.Initialize.
			BoastingSetup.SetupBoasting(b);
			boastings.Add(b);
		}
		// As BoastingsPanel's Go does: the chosen wagers become the maze's boastings.
		BoastingManager.GetInstance().ResetBoastings();
		foreach (Boasting b in boastings)
		{
			// ResetBoastings runs first, so the manager holds only these wagers, in the order
			// given. J13 relies on that order when it indexes [0] and [1].
			BoastingManager.GetInstance().AddBoasting(b, true);
		}
		// A ScriptableObject subclass is created through CreateInstance, not new, in Unity.
		MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
		// The level name here must match the one passed to StartMaze and the one awaited below. J6
		// also reads a PlayerPrefs key built from the region, landmark and level strings given
		// here.
		maze.Initialize("Egypt", "Test Landmark", "Egypt_02_01", false, false, 0, boastings, 1, 600, false);
		GameManager.GetInstance().SetCurrentMaze(maze);
		GameStateManager.GetInstance().StartMaze("Egypt_02_01");
		// Both conditions must hold in the same check, a loaded Egypt_02_01 and mazeMode. If they
		// do not within the 900 limit, the test fails with "maze not started".
		Assert.True(game.WaitFor(() => Application.loadedLevelName == "Egypt_02_01"
			&& GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode, 900), "maze not started");
		game.Wait(10);
	}

	private static Vector3 At(string path)
	{
		// GameObject.Find returns null for a missing path, so a wrong path fails here with a
		// NullReferenceException, not an assertion.
		return GameObject.Find(path).transform.position;
	}

	private static float Flat(Vector3 a, Vector3 b)
	{
		// The distance is horizontal only: y is dropped. For example, (0,5,0) and (3,0,4) give
		// sqrt(9+16) = 5.
		return new Vector2(a.x - b.x, a.z - b.z).magnitude;
	}

	private static PlayerData Player
	{
		// The player is looked up again on every access, not cached, so each read sees the current
		// player object.
		get { return GameManager.GetCurrentPlayer(); }
	}

	/// <summary>Taps a scene object or a world point and waits until the player stops walking.</summary>
	/// <summary>
	/// Taps a target (an object path or a world point "x 0 z") and waits until the player stands
	/// still or the game leaves maze mode.
	/// </summary>
	internal static void TapAndWalk(GameHarness game, string target)
	{
		game.Run("tap " + target);
		// still counts consecutive checks in which the player's position did not change.
		int still = 0;
		Vector3 last = Player.transform.position;
		game.WaitFor(() =>
		{
			// Any movement at all resets the count to zero. Exact Vector3 equality is used, so
			// only a fully stopped player adds to it.
			still = Player.transform.position == last ? still + 1 : 0;
			last = Player.transform.position;
			// The wait ends after ten unchanged checks in a row, or as soon as the state is not
			// mazeMode (a pause, a pre-battle screen or a death screen). The WaitFor result is
			// ignored, so a timeout at 400 does not fail here; callers assert afterwards.
			return still >= 10 || GameStateManager.GetInstance().GetGameState() != GameStateManager.GameState.mazeMode;
		}, 400);
	}

	[Fact]
	public void J6_TapWalksAnAStarPathToTheExitAndTheSummaryReturnsToTheRegion()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			// The player spawns at exactly (5,0,7), and the timer shows 0:00 before any play time
			// passes.
			Assert.Equal(new Vector3(5, 0, 7), Player.transform.position);
			Assert.True(game.Shows("0:00"));

			game.Run("tap RoomA/ExitPlate");
			// A tap lays footprints as children of NavigationFeet. More than one child shows a
			// multi-step path was drawn.
			Assert.True(GameObject.Find("NavigationFeet").transform.childCount > 1, "no footprints laid");
			Assert.True(game.WaitFor(() => game.Shows("Would you like to leave?"), 300));
			// By the time the leave prompt appears, the timer has moved off 0:00.
			Assert.False(game.Shows("0:00"));
			Vector3 onPlate = Player.transform.position;
			game.Run("click No", "wait 5");
			// Answering No moves the player 1 unit horizontally off the plate (to two decimals)
			// and keeps mazeMode, so the second tap below can raise the prompt again.
			Assert.Equal(1f, Flat(onPlate, Player.transform.position), 2);
			Assert.Equal(GameStateManager.GameState.mazeMode, GameStateManager.GetInstance().GetGameState());

			game.Run("tap RoomA/ExitPlate");
			Assert.True(game.WaitFor(() => game.Shows("Would you like to leave?"), 300));
			game.Run("click Yes");
			Assert.True(game.WaitFor(() => game.Shows("Success!"), 300));
			// OK while the totals still count up shows them at once.
			game.Run("click OK");
			// OK during the count-up shows the full totals at once. The test expects "100" on
			// screen while the player's gold already reads 110.
			Assert.True(game.Shows("100"), "the gold total is not shown in full");
			Assert.Equal(110, Player.GetItemCount(ItemType.Gold));
			game.Run("wait 30", "click OK");
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene", 300));
			// The key is "Egypt_Test Landmark_Egypt_02_01_hasBeenPlayed", built from the three
			// strings passed to MazeInfo.Initialize in EnterMaze.
			Assert.Equal(1, PlayerPrefs.GetInt("Egypt_Test Landmark_Egypt_02_01_hasBeenPlayed", 0));
			Assert.True(PlayerPrefs.GetInt("score:Egypt_02_01", 0) > 0);
		}
	}

	[Fact]
	public void J7_KeyDoorChestLeverAndHazard()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			LockedDoor door = GameObject.Find("RoomA/LockedDoor").GetComponent<LockedDoor>();
			TapAndWalk(game, "RoomA/LockedDoor");
			// Without the key, the player only walks up to the door, ending within 3 units. The
			// door stays shut and its door_anim collider still blocks.
			Assert.True(Flat(Player.transform.position, door.transform.position) < 3f);
			Assert.False(door.isOpen);
			Assert.True(door.transform.FindChild("door_anim").collider.enabled);

			TapAndWalk(game, "RoomA/Key");
			MazeController maze = Player.GetComponent<MazeController>();
			// The key is held by the player's MazeController, not in PlayerData's items, and the
			// HUD shows its Key_Red icon.
			Assert.Equal(1, maze.GetItemCount(PuzzleItemType.RedKey));
			Assert.True(game.Shows("Key_Red"));
			TapAndWalk(game, "RoomA/LockedDoor");
			Assert.True(door.isOpen);
			// Opening the door uses up the key: the count goes from 1 back to 0.
			Assert.Equal(0, maze.GetItemCount(PuzzleItemType.RedKey));

			TapAndWalk(game, "RoomB/Spikes");
			// One walk over the spikes leaves health at exactly 90.
			Assert.Equal(90f, Player.GetHealth());

			TapAndWalk(game, "RoomB/Lever");
			Assert.True(GameObject.Find("RoomB/Lever").GetComponent<LeverSwitch>().isToggled);
			// TapAndWalk returned because the lever left mazeMode, so the state is checked as
			// paused right away. The camera pan and the door opening follow while paused.
			Assert.Equal(GameStateManager.GameState.paused, GameStateManager.GetInstance().GetGameState());
			ToggleDoorListener toggle = GameObject.Find("RoomC/ToggleDoor").GetComponent<ToggleDoorListener>();
			Assert.True(game.WaitFor(() => Flat(Camera.main.transform.position, toggle.transform.position) < 6f, 120), "camera did not pan");
			Assert.True(game.WaitFor(() => toggle.isOpen, 120));
			Assert.True(game.WaitFor(() => GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode, 300));
			TapAndWalk(game, "19 0 7");
			TapAndWalk(game, "29 0 7");
			// Two steps through room C. Ending beyond x 27 proves the toggled door no longer
			// blocks the path to x 29.
			Assert.True(Player.transform.position.x > 27f, "the opened door still blocks: " + Player.transform.position);

			int xp = Player.GetExperiencePoints();
			TapAndWalk(game, "RoomB/Chest");
			Assert.True(GameObject.Find("RoomB/Chest").GetComponent<TreasureChest>().isOpen);
			Assert.True(Player.GetExperiencePoints() > xp);
			// The chest spawns its coin exactly 0.5 above the chest's own y.
			Assert.Equal(GameObject.Find("RoomB/Chest").transform.position.y + 0.5f, At("RoomB/Coin").y);
			int gold = Player.GetItemCount(ItemType.Gold);
			TapAndWalk(game, "RoomB/Coin");
			// The coin flies to the HUD's gold slot, then counts.
			Assert.True(game.WaitFor(() => Player.GetItemCount(ItemType.Gold) > gold, 200), "the chest's coin was not collected");
		}
	}

	/// <summary>Takes the key and opens the locked door into room B.</summary>
	private static void OpenLockedDoor(GameHarness game)
	{
		// The key comes first. J7 shows that tapping the door without it only walks up to the
		// door.
		TapAndWalk(game, "RoomA/Key");
		TapAndWalk(game, "RoomA/LockedDoor");
		Assert.True(GameObject.Find("RoomA/LockedDoor").GetComponent<LockedDoor>().isOpen);
	}

	/// <summary>Walks up to the patrolling enemy until the pre-battle screen opens.</summary>
	private static void MeetEnemy(GameHarness game)
	{
		// A player who has played the combat tutorials (J22 covers their first showing).
		foreach (string hit in System.Enum.GetNames(typeof(HitType)).Concat(new[] { "Shield", "Dodge" }))
		{
			PlayerPrefs.SetInt(hit + "_used", 1);
		}
		// Run is used here, not TapAndWalk, because the walk toward 21 0 11 is cut short by the
		// enemy. The wait is for the pre-battle screen instead.
		game.Run("tap 21 0 11");
		Assert.True(game.WaitFor(() => game.Shows("Flee!"), 400), "no pre-battle screen");
	}

	[Fact]
	public void J8_PatrollingEnemyOpensPreBattleFleeStunsBargainRemovesFightStartsCombat()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			GameObject mummy = GameObject.Find("RoomB/Mummy");
			HashSet<float> xs = new HashSet<float>();
			// The mummy's x is rounded and collected until three distinct values are seen. The
			// WaitFor result is ignored; the next line asserts the count.
			game.WaitFor(() => { xs.Add(Mathf.Round(mummy.transform.position.x)); return xs.Count >= 3; }, 200);
			Assert.True(xs.Count >= 3, "the enemy does not patrol");

			// The mummy patrols room B, so the locked door is opened before meeting it.
			OpenLockedDoor(game);
			MeetEnemy(game);
			float health = Player.GetHealth();
			game.Run("click Flee!", "wait 60");
			// Fleeing costs exactly 16 health, stuns the mummy and returns to mazeMode.
			Assert.Equal(health - 16, Player.GetHealth());
			Assert.True(mummy.GetComponent<MazeBehaviorController>().isStunned());
			Assert.Equal(GameStateManager.GameState.mazeMode, GameStateManager.GetInstance().GetGameState());

			game.Run("wait 200");
			MeetEnemy(game);
			// Adding 50 gold ensures the price of 20 can be paid whatever the starting balance.
			// The button label has two spaces before the price and must match exactly.
			Player.AddGold(50);
			int gold = Player.GetItemCount(ItemType.Gold);
			game.Run("click Bargain", "wait 10", "click Bargain with  20", "wait 120");
			Assert.Equal(gold - 20, Player.GetItemCount(ItemType.Gold));
			// The Unity null check covers a destroyed mummy; activeInHierarchy covers one only
			// deactivated.
			Assert.True(mummy == null || !mummy.activeInHierarchy, "the bargained enemy is still there");
		}
	}

	[Fact]
	public void J8_FightAsksTheCombatLauncherForTheEnemysCorridor()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			OpenLockedDoor(game);
			MeetEnemy(game);
			game.Run("click Fight!");
			Assert.True(game.WaitFor(() => GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.combatMode, 300));
			// Fight first switches to combatMode, then an EgyptCorridor object must appear.
			Assert.True(game.WaitFor(() => GameObject.Find("EgyptCorridor") != null, 300), "the enemy's corridor is not loaded");
		}
	}

	[Fact]
	public void J13_WagersAreTrackedOnTheHudAndJudgedAtTheSummary()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game, BoastingType.TakeNoDamage, BoastingType.OpenDoors);
			// The doors wager is lowered to a target of 1, so opening the maze's one locked door
			// meets it. This is why the HUD text reads "Doors Opened: 1/1".
			BoastingManager.GetInstance().GetBoastings()[1]._condition._desiredValue = 1;
			List<Boasting> boastings = BoastingManager.GetInstance().GetBoastings();
			Assert.Equal(2, boastings.Count);
			OpenLockedDoor(game);
			Assert.Equal(BoastingStatus.Success, boastings[1].GetStatus());
			// Opening the door settles the doors wager as Success; the no-damage wager stays
			// InProgress until damage is taken.
			Assert.Equal(BoastingStatus.InProgress, boastings[0].GetStatus());
			// Each change slides in on the HUD with the wager's new status.
			Assert.True(game.WaitFor(() => game.Shows("Success") && game.Shows("Doors Opened: 1/1"), 60), "no slide-in for the doors");
			TapAndWalk(game, "RoomB/Spikes");
			// One touch of the spikes fails the no-damage wager at once.
			Assert.Equal(BoastingStatus.Failed, boastings[0].GetStatus());
			Assert.True(game.WaitFor(() => game.Shows("Failed") && game.Shows("Don't Take Damage"), 60), "no slide-in for the damage");
			// The harness counts exceptions thrown during play; none may occur while the wagers
			// change.
			Assert.Equal(0, game.Exceptions);

			// At the summary the kept wager pays its share of the maze's gold budget, the lost one nothing.
			int reward = boastings[1]._goldReward;
			// The reward is read before the summary, while the wager still holds it.
			Assert.True(reward > 0);
			TapAndWalk(game, "9 0 7");
			TapAndWalk(game, "RoomA/ExitPlate");
			Assert.True(game.WaitFor(() => game.Shows("Would you like to leave?"), 300));
			int gold = Player.GetItemCount(ItemType.Gold);
			game.Run("click Yes");
			int finish = MazeSystem.GetInstance().finishMazeReward;
			// The gold must grow by exactly finishMazeReward plus the kept wager's reward. The
			// failed wager adds nothing to that sum.
			Assert.True(game.WaitFor(() => Player.GetItemCount(ItemType.Gold) == gold + finish + reward, 900), "gold " + Player.GetItemCount(ItemType.Gold));
		}
	}

	[Fact]
	public void HealthReachingZeroInTheMazeShowsTheDeathScreen()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			OpenLockedDoor(game);
			// The harness's set command raises the spikes' DealDamage.damage to 150 before the
			// player walks onto them.
			game.Run("set RoomB/Spikes DealDamage.damage 150");
			TapAndWalk(game, "RoomB/Spikes");
			Assert.True(game.WaitFor(() => game.Shows("YOU DIED"), 300), "no death screen");
		}
	}

	[Fact]
	public void ALongStraightWalkNearTheMazeOriginReachesItsEnd()
	{
		using (GameHarness game = NewGame())
		{
			EnterMaze(game);
			// A low acceleration (the player console's field) still sets off from a standstill.
			game.Run("set PlayerObject(Clone) CharacterMovement.accelerationRate 0.5");
			TapAndWalk(game, "3 0 7");
			Assert.True(Flat(Player.transform.position, new Vector3(3, 0, 7)) < 0.2f, "stopped at " + Player.transform.position);
			// The rate goes back to 4 before the 10-unit straight walk from z 3 to z 13.
			game.Run("set PlayerObject(Clone) CharacterMovement.accelerationRate 4");
			TapAndWalk(game, "3 0 3");
			Assert.True(Flat(Player.transform.position, new Vector3(3, 0, 3)) < 0.2f);
			TapAndWalk(game, "3 0 13");
			Assert.True(Flat(Player.transform.position, new Vector3(3, 0, 13)) < 0.2f, "stopped at " + Player.transform.position);
		}
	}
}
