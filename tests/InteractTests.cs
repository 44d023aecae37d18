// J7 maze interactables beyond keys, chests and levers: small mazes in tests/Data/Interact.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InteractTests
{
	/// <summary>Starts a session and enters a test maze the way the maze card's Go does.</summary>
	private static GameHarness EnterMaze(string scene)
	{
		GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Interact"));
		try
		{
			game.StartSession();
			BoastingManager.GetInstance().ResetBoastings();
			MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
			maze.Initialize("Egypt", "Test Landmark", scene, false, false, 0, new List<Boasting>(), 1, 600, false);
			GameManager.GetInstance().SetCurrentMaze(maze);
			GameStateManager.GetInstance().StartMaze(scene);
			Assert.True(game.WaitFor(() => Application.loadedLevelName == scene
				&& GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode, 900), "maze not started");
			game.Wait(10);
		}
		catch
		{
			game.Dispose();
			throw;
		}
		return game;
	}

	private static PlayerData Player
	{
		get { return GameManager.GetCurrentPlayer(); }
	}

	private static T Find<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	private static float Flat(Vector3 a, Vector3 b)
	{
		return new Vector2(a.x - b.x, a.z - b.z).magnitude;
	}

	private static bool InMaze
	{
		get { return GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode; }
	}

	/// <summary>Taps a scene object or a world point and waits until the player stops walking (and any camera pan ends).</summary>
	private static void TapAndWalk(GameHarness game, string target)
	{
		game.Run("tap " + target);
		int still = 0;
		Vector3 last = Player.transform.position;
		game.WaitFor(() =>
		{
			still = Player.transform.position == last && InMaze ? still + 1 : 0;
			last = Player.transform.position;
			return still >= 10;
		}, 600);
	}

	[Fact]
	public void PlatesTriggersSecretAreasAndTimersSwitchTheirLinkedDoors()
	{
		using (GameHarness game = EnterMaze("Switches"))
		{
			// The plate pauses the maze, the camera pans to its door and opens it; stepping off shuts it.
			ToggleDoorListener plateDoor = Find<ToggleDoorListener>("Room/PlateDoor");
			game.Run("tap 9 0 7");
			Assert.True(game.WaitFor(() => !InMaze && Flat(Camera.main.transform.position, plateDoor.transform.position) < 6f, 200), "camera did not pan");
			Assert.True(game.WaitFor(() => plateDoor.isOpen, 200), "the plate did not open its door");
			Assert.True(game.WaitFor(() => InMaze, 300));
			TapAndWalk(game, "5 0 7");
			Assert.False(plateDoor.isOpen);

			// The invisible trigger fires once only; the secret area toggles its door without a pan.
			ToggleDoorListener triggerDoor = Find<ToggleDoorListener>("Room/TriggerDoor");
			TapAndWalk(game, "5 0 11");
			TapAndWalk(game, "9 0 11");
			TapAndWalk(game, "9 0 7");
			TapAndWalk(game, "13 0 7");
			Assert.True(triggerDoor.isOpen);
			TapAndWalk(game, "9 0 7");
			TapAndWalk(game, "13 0 7");
			Assert.True(triggerDoor.isOpen, "the trigger fired twice");
			GameObject wall = GameObject.Find("Room/ToggleWall");
			TapAndWalk(game, "17 0 7");
			Assert.True(Find<ToggleDoorListener>("Room/SecretDoor").isOpen);
			Assert.False(wall.activeSelf, "the toggle wall is still up");

			// The one-push plate lets its door go timeDelay (2 s) after the press and never presses again.
			ToggleDoorListener pushDoor = Find<ToggleDoorListener>("Room/OnePushDoor");
			game.Run("tap 21 0 7");
			Assert.True(game.WaitFor(() => pushDoor.isOpen, 300), "the one-push plate did not open its door");
			Assert.True(game.WaitFor(() => InMaze && !pushDoor.isOpen, 300), "the door was not let go");
			TapAndWalk(game, "17 0 7");
			TapAndWalk(game, "21 0 7");
			Assert.False(pushDoor.isOpen);
			TapAndWalk(game, "27 0 7");
			Assert.True(Flat(Player.transform.position, new Vector3(27, 0, 7)) < 0.1f, "held at " + Player.transform.position);

			// The timer flips its door every 2 s (60 frames), timed from the frame that fired.
			ToggleDoorListener timerDoor = Find<ToggleDoorListener>("Room/TimerDoor");
			bool was = timerDoor.isOpen;
			Assert.True(game.WaitFor(() => timerDoor.isOpen != was, 70));
			int frames = 0;
			game.WaitFor(() => { frames++; return timerDoor.isOpen == was; }, 70);
			Assert.InRange(frames, 60, 62);
		}
	}

	[Fact]
	public void BreakableDoorsTokensAndNonFarmables()
	{
		using (GameHarness game = EnterMaze("Switches"))
		{
			// hitsToOpen 2: the first hit only damages the door (and gives XP), the second breaks it open.
			BreakableDoor door = Find<BreakableDoor>("Room/BreakDoor");
			int xp = Player.GetExperiencePoints();
			TapAndWalk(game, "Room/BreakDoor");
			Assert.True(Vector3.Distance(Player.transform.position, door.transform.position) < 3f);
			Assert.False(door.isOpen);
			Assert.True(Player.GetExperiencePoints() > xp);
			TapAndWalk(game, "Room/BreakDoor");
			Assert.True(door.isOpen);
			Assert.False(door.collider.enabled, "the broken door still blocks");

			// The token flies to the HUD, counts as an upgrade token and is remembered for this maze.
			int tokens = Player.GetItemCount(ItemType.Upgrade);
			TapAndWalk(game, "13 0 3");
			Assert.True(game.WaitFor(() => GameObject.Find("Room/Token") == null, 200), "the token was not collected");
			Assert.Equal(tokens + 1, Player.GetItemCount(ItemType.Upgrade));
			Assert.Equal(1, PlayerPrefs.GetInt("Token:Switches7"));

			// The non-farmable artifact is recorded and shown at once; after OK it flies to the HUD.
			TapAndWalk(game, "17 0 3");
			Assert.True(game.Shows("FindItemPopup"));
			Assert.Contains(MazeSystem.GetInstance()._foundItems, i => i.name == "A-1-Object");
			game.Run("click button_red_smaller_up");
			Assert.True(game.WaitFor(() => GameObject.Find("Room/Artifact") == null, 300), "the artifact did not reach the HUD");
		}
	}

	/// <summary>Taps a point and waits until the player's health has dropped by the given damage.</summary>
	private static void TapAndTakeDamage(GameHarness game, string target, float damage, string hazard)
	{
		Assert.True(game.WaitFor(() => InMaze, 300));
		float health = Player.GetHealth();
		game.Run("tap " + target);
		Assert.True(game.WaitFor(() => Player.GetHealth() < health, 300), hazard + " did not hurt");
		Assert.Equal(health - damage, Player.GetHealth());
	}

	[Fact]
	public void HazardsHurtThePlayer()
	{
		using (GameHarness game = EnterMaze("Hazards"))
		{
			// The precipice: the player falls, then is put on the safe point with the damage.
			TapAndWalk(game, "3 0 3");
			TapAndTakeDamage(game, "7 0 3", 12, "the precipice");
			Assert.Equal(new Vector3(3, 0, 3), Player.transform.position);
			game.Run("tap 3 0 7");
			TapAndWalk(game, "3 0 7");

			TapAndTakeDamage(game, "5 0 11", 10, "the lit fire pit");
			TapAndWalk(game, "5 0 7");
			TapAndWalk(game, "9 0 7");
			TapAndWalk(game, "9 0 9");
			// The pot goes off 0.2 s after the tap and hurts all within its radius.
			TapAndTakeDamage(game, "Room/Pot", 15, "the exploding pot");
			Assert.True(Find<ExplodingPot>("Room/Pot").isBroken);

			// Plates set off a dart, a box of fireworks and a rolling barrel at the player on them.
			TapAndTakeDamage(game, "13 0 7", 5, "the dart");
			TapAndTakeDamage(game, "19 0 7", 6, "the fireworks");
			TapAndTakeDamage(game, "23 0 7", 8, "the barrel");
			Assert.True(game.WaitFor(() => InMaze, 300));

			// The evil eye's turning ray hits once each time it sweeps over the player.
			TapAndTakeDamage(game, "27 0 9", 5, "the evil eye");
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void SlidingAndIceBlocksPlatformsAndTeleporters()
	{
		using (GameHarness game = EnterMaze("Blocks"))
		{
			// Tapping the block in line takes hold of it (moves along its axis only); walking
			// pushes it onto the plate; a second tap lets go on the odd grid point.
			TapControl tap = Player.GetComponent<TapControl>();
			Transform block = GameObject.Find("slidebox").transform;
			TapAndWalk(game, "5 0 7");
			TapAndWalk(game, "slidebox");
			Assert.Equal(TapControl.MovementConstraint.EAST | TapControl.MovementConstraint.WEST, tap.movementConstraint);
			TapAndWalk(game, "9 0 7");
			Assert.True(game.WaitFor(() => Find<ToggleDoorListener>("Room/BlockDoor").isOpen, 300), "the pushed block did not press the plate");
			TapAndWalk(game, "slidebox");
			Assert.Equal(TapControl.MovementConstraint.NONE, tap.movementConstraint);
			Assert.Equal(new Vector3(11, 0, 7), block.position);
			Assert.Equal(new Vector3(9, 0, 7), Player.transform.position);

			// The trigger launches an ice block south over a plate; it melts after 4 s.
			TapAndWalk(game, "9 0 3");
			game.Run("tap 3 0 3");
			Assert.True(game.WaitFor(() => GameObject.Find("IceBlock(Clone)") != null, 300), "no ice block");
			Assert.True(game.WaitFor(() => Find<ToggleDoorListener>("Room/IceDoor").isOpen, 300), "the ice block did not press the plate");
			Assert.True(game.WaitFor(() => GameObject.Find("IceBlock(Clone)") == null, 600), "the ice block did not melt");

			// Standing on the platform when the trigger on it fires: the platform carries the player.
			Transform mover = GameObject.Find("Room/Mover").transform;
			TapAndWalk(game, "19 0 3");
			TapAndWalk(game, "23 0 3");
			Assert.True(game.WaitFor(() => mover.position == new Vector3(27, 0, 3), 300), "the platform did not move");
			Assert.True(Player.transform.position.x > 26f, "the player was left behind at " + Player.transform.position);

			// A second on the pad sends the player to the coupled pad.
			TapAndWalk(game, "19 0 9");
			TapAndWalk(game, "3 0 9");
			game.Run("tap 3 0 11");
			Assert.True(game.WaitFor(() => Flat(Player.transform.position, new Vector3(27, 0, 11)) < 0.1f, 300), "not teleported");

			// The changing teleporter sends to its targets in turn, changing every 2 s.
			ChangingTeleporter changing = Find<ChangingTeleporter>("Room/TeleSwitch");
			int target = changing.currentTarget;
			Assert.True(game.WaitFor(() => changing.currentTarget != target, 70));
			TapAndWalk(game, "21 0 9");
			TapAndWalk(game, "7 0 9");
			game.Run("tap 7 0 11");
			Assert.True(game.WaitFor(() => Player.transform.position.x > 20f, 300), "not teleported");
			Assert.Equal(changing.targets[changing.currentTarget].transform.position, Player.transform.position);
		}
	}

	[Fact]
	public void ALightBeamOnItsSensorOpensTheLinkedDoorWithACameraPan()
	{
		using (GameHarness game = EnterMaze("Blocks"))
		{
			// The trigger turns the emitter on; its beam turns at the mirror and lights the sensor.
			LightSensor sensor = Find<LightSensor>("Room/LightSensor");
			ToggleDoorListener door = Find<ToggleDoorListener>("Room/LightDoor");
			TapAndWalk(game, "5 0 9");
			// Nearer, so that the trigger is on the screen to tap.
			TapAndWalk(game, "17 0 9");
			game.Run("tap 25 0 9");
			Assert.True(game.WaitFor(() => sensor._lit, 300), "the sensor was not lit");
			Assert.True(game.WaitFor(() => !InMaze && Flat(Camera.main.transform.position, sensor.transform.position) < 6f, 300), "camera did not pan to the sensor");
			Assert.True(game.WaitFor(() => door.isOpen, 300));
			Assert.True(game.WaitFor(() => InMaze, 300));

			// The player standing in the beam puts the sensor out and shuts the door; leaving it lights it again.
			TapAndWalk(game, "13 0 9");
			TapAndWalk(game, "13 0 5");
			Assert.False(sensor._lit);
			Assert.False(door.isOpen);
			TapAndWalk(game, "17 0 5");
			Assert.True(game.WaitFor(() => sensor._lit && door.isOpen, 300));
		}
	}

	[Fact]
	public void TimedFirePitAndDartSpawnerKeepTheirClocksAndAMovingWallPushesThePlayer()
	{
		using (GameHarness game = EnterMaze("Timed"))
		{
			// The timed pit flips its flames every second (30 frames); standing in it burns once per lighting.
			FirePit pit = Find<FirePit>("Room/FirePit");
			TapAndWalk(game, "5 0 11");
			Assert.True(game.WaitFor(() => !pit.on, 40), "the flames do not go out");
			float health = Player.GetHealth();
			Assert.True(game.WaitFor(() => pit.on, 32), "the flames are not lit again");
			game.Wait(25);
			Assert.True(pit.on);
			Assert.Equal(health - 10, Player.GetHealth());
			Assert.True(game.WaitFor(() => !pit.on, 10));
			Assert.True(game.WaitFor(() => pit.on, 32));
			game.Wait(2);
			Assert.Equal(health - 20, Player.GetHealth());

			// The timed spawner shoots down its line every 2 s (60 frames) with no switch.
			TapAndWalk(game, "13 0 7");
			health = Player.GetHealth();
			Assert.True(game.WaitFor(() => Player.GetHealth() < health, 70), "no dart");
			Assert.Equal(health - 5, Player.GetHealth());
			int frames = 0;
			Assert.True(game.WaitFor(() => { frames++; return Player.GetHealth() < health - 5; }, 70), "no second dart");
			Assert.InRange(frames, 59, 62);
			Assert.Equal(health - 10, Player.GetHealth());

			// The wall patrols row z=3; a player standing in its way is pushed ahead of it to its turning point.
			Transform wall = GameObject.Find("Room/WallMover").transform;
			TapAndWalk(game, "21 0 5");
			Assert.True(game.WaitFor(() => wall.position.x < 17.5f && wall.forward.x > 0.5f, 300), "the wall does not come back");
			game.Run("tap 21 0 3");
			Assert.True(game.WaitFor(() => wall.forward.x < -0.5f, 200), "the wall does not turn");
			Assert.True(Player.transform.position.x > 25.5f, "the player was not pushed: " + Player.transform.position);
			Assert.Equal(0, game.Exceptions);
		}
	}
}
