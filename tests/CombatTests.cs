// J9 one-on-one combat, J10 boss, J11 swarm, J12 loot and the combat tutorial: fights started from
// the enemies of a one-room maze (tests/Data/Combat/CombatArena) through the game's own combat entry.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>
	/// A session, then the arena: a one-room maze with its enemies, started as the maze card's Go
	/// starts a maze (the current MazeInfo, then StartMaze).
	/// </summary>
	internal static GameObject EnterArena(GameHarness game, string enemy)
	{
		game.StartSession();
		MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
		maze.Initialize("Egypt", "Test Landmark", "CombatArena", false, false, 0, new List<Boasting>(), 1, 600, false);
		GameManager.GetInstance().SetCurrentMaze(maze);
		GameStateManager.GetInstance().StartMaze("CombatArena");
		Assert.True(game.WaitFor(() => GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode
			&& game.Shows("PauseButton_Up"), 900), "maze not started");
		return GameObject.Find(enemy);
	}

	/// <summary>The player walks into the enemy, pages through a first-fight tutorial if one shows, and answers Fight!.</summary>
	private static void Engage(GameHarness game, GameObject enemy)
	{
		GameManager.GetCurrentPlayer().transform.position = enemy.transform.position;
		game.Wait(5);
		for (int i = 0; i < 10 && game.Shows("Next"); i++)
		{
			game.Run("click Next");
			game.Wait(5);
		}
		Assert.True(game.Shows("Fight!"), "no pre-battle screen");
		game.Run("click Fight!");
		Assert.True(game.WaitFor(() => Object.FindObjectOfType(typeof(CombatCorridor)) != null, 300), "no corridor");
	}

	/// <summary>Every hotspot name seen while fighting.</summary>
	private static readonly HashSet<string> SpotsSeen = new HashSet<string>();

	/// <summary>
	/// Answers every good hotspot on the screen as a player would: a swipe across it, and a finger
	/// held on it when the swipe left it standing (tap and tap-and-hold spots). The finger keeps
	/// off the HUD: a swipe that ends on a HUD element leaves it indirectly pressed, and the game
	/// (UIManager) spends the next tap, wherever it lands, on releasing it.
	/// </summary>
	private static int HitGoodSpots(GameHarness game)
	{
		List<GamePlayerCommands.HotspotItem> all = GamePlayerCommands.VisibleHotspots();
		List<GamePlayerCommands.HotspotItem> spots = all.Where(h => h.Level != HotspotLevel.Bad).ToList();
		List<Rect> hud = game.Screen().Where(i => i.Enabled && !all.Any(h => h.Name == i.Name.Replace("(Clone)", ""))).Select(i => i.Rect).ToList();
		foreach (GamePlayerCommands.HotspotItem h in spots)
		{
			Vector2 across = new[] { new Vector2(60, 0), new Vector2(-60, 0), new Vector2(0, -60), new Vector2(0, 60) }
				.FirstOrDefault(d => !hud.Any(r => r.Contains(h.Centre + d)));
			if (across == Vector2.zero || hud.Any(r => r.Contains(h.Centre)))
			{
				continue;
			}
			SpotsSeen.Add(h.Name);
			game.Run(Cmd("swipe {0} {1} {2} {3}", h.Centre.x - across.x, h.Centre.y - across.y, h.Centre.x + across.x, h.Centre.y + across.y));
			if (GamePlayerCommands.VisibleHotspots().Any(v => Vector2.Distance(v.Centre, h.Centre) < 1f))
			{
				game.Run(Cmd("hold {0} {1} 15", h.Centre.x, h.Centre.y));
			}
		}
		return spots.Count;
	}

	private static string Cmd(string format, params object[] args)
	{
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args);
	}

	/// <summary>Plays the fight until the condition holds, hitting the spots as they come.</summary>
	private static bool FightUntil(GameHarness game, System.Func<bool> done, int maxFrames = 3000)
	{
		for (int frame = 0; frame < maxFrames; frame++)
		{
			if (done())
			{
				return true;
			}
			HitGoodSpots(game);
			game.Wait(1);
		}
		return done();
	}

	private static float Health(GameObject character)
	{
		return character.GetComponent<CharacterData>().GetHealth();
	}

	[Fact]
	public void OneOnOneFightIsWonByHittingTheSpotsAndReturnsToTheMaze()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject enemy = EnterArena(game, "Mummy");
			Engage(game, enemy);
			Assert.True(game.WaitFor(() => GamePlayerCommands.VisibleHotspots().Count > 0, 300), "no hotspots");
			// A swipe along the bottom edge, away from the spots, hits nothing.
			game.Run("swipe 40 40 300 40");
			Assert.Equal(60f, Health(enemy));
			// A hit of a tenth of the enemy's health or more stuns it.
			HitGoodSpots(game);
			Assert.True(Health(enemy) <= 54f, "the spots were not hit");
			Assert.True(enemy.GetComponent<EnemyCombatController>().IsStunned());
			Assert.True(FightUntil(game, () => game.Shows("You Defeated:")), "no battle summary");
			Assert.True(Health(enemy) <= 0);
			Assert.True(game.Shows("Mummy"));
			// The enemy's attacks were answered on their spots: the player took no harm.
			Assert.True(game.Logged("[anim] model: CrossFade attack1"), "the enemy never attacked");
			Assert.Equal(100f, GameManager.GetCurrentPlayer().GetHealth());
			game.Wait(30);
			game.Run("click OK");
			Assert.True(game.WaitFor(() => GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode, 120), "not back in the maze");
			Assert.Null(Object.FindObjectOfType(typeof(CombatSystem)));
			Assert.False(enemy.collider.enabled);
			game.Wait(200);
			Assert.True(enemy == null, "the killed enemy stays in the maze");
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void LosingShowsTheDeathScreenWhereGoldRevivesAndLeavingReturnsToTheRegion()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject enemy = EnterArena(game, "Mummy");
			PlayerData player = GameManager.GetCurrentPlayer();
			player.SetHealth(10);
			player.IncrementItem(ItemType.Gold, 1000);
			Engage(game, enemy);
			// The player answers nothing: the enemy's hits take the last health.
			Assert.True(game.WaitFor(() => game.Shows("YOU DIED"), 1200), "no death screen");
			Assert.True(game.Shows("Leave Maze"));
			game.Run("click 1000");
			game.Wait(30);
			Assert.Equal(GameStateManager.GameState.mazeMode, GameStateManager.GetInstance().GetGameState());
			Assert.Equal(100f, player.GetHealth());
			Assert.Equal(10, player.GetItemCount(ItemType.Gold));
			Assert.True(Health(enemy) > 0, "the enemy stays in the maze");
			Assert.Null(Object.FindObjectOfType(typeof(DeathScreen)));

			// Beaten again, without the gold now: leaving takes the player back to the region.
			player.SetHealth(10);
			player.transform.position = Vector3.zero;
			game.Wait(200);
			Engage(game, enemy);
			Assert.True(game.WaitFor(() => game.Shows("YOU DIED"), 1200), "no second death screen");
			game.Run("click Leave Maze");
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "RegionMapScene", 600), "not back in the region");
		}
	}

	private static readonly string[] BOSS_CUTSCENES = { "Intro", "Transformation1", "TargetCutscene1", "Win" };

	/// <summary>Notes the cutscenes the boss fight plays, in order.</summary>
	private class CutsceneLog : ICutsceneHandler
	{
		public readonly List<string> Played = new List<string>();

		public void Init()
		{
		}

		public bool HandleCutsceneEvent(CutsceneEvent e)
		{
			if (e.GetEventType() == CutsceneEventType.CutscenePlayed || e.GetEventType() == CutsceneEventType.CutsceneResumed)
			{
				Played.Add((string)e.GetObject());
			}
			return false;
		}
	}

	/// <summary>The player walks into the boss: no pre-battle screen, the curtains close on the fight.</summary>
	private static CutsceneLog EngageBoss(GameHarness game, GameObject boss)
	{
		GameManager.GetCurrentPlayer().transform.position = boss.transform.position;
		Assert.True(game.WaitFor(() => Object.FindObjectOfType(typeof(CombatCorridor)) != null, 300), "no boss corridor");
		CutscenePlayer cutscenes = (CutscenePlayer)Object.FindObjectOfType(typeof(CutscenePlayer));
		CutsceneLog log = new CutsceneLog();
		if (cutscenes.IsPlaying("Intro"))
		{
			log.Played.Add("Intro");
		}
		cutscenes.AddListenerImmediate(log);
		return log;
	}

	[Fact]
	public void BossFightPlaysItsIntroTransformsLosesItsTargetAndEndsWithWin()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject boss = EnterArena(game, "Dragon");
			CutsceneLog cutscenes = EngageBoss(game, boss);
			Assert.False(game.Shows("Fight!"));
			Assert.True(FightUntil(game, () => game.Shows("You Defeated:")), "no battle summary");
			Assert.Equal(BOSS_CUTSCENES, cutscenes.Played);
			Assert.True(game.Shows("Dragon"));
			Assert.Null(boss.GetComponent<BossData>().GetActiveAbility("BossFire"));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void AMissedBossTargetUndoesTheTransformation()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject boss = EnterArena(game, "Dragon");
			EngageBoss(game, boss);
			BossCombatController controller = boss.GetComponent<BossCombatController>();
			Assert.True(FightUntil(game, () => controller.GetCurrentTransformation() == 1), "no transformation");
			// The target's spot is left alone until its time runs out.
			Assert.True(game.WaitFor(() => controller.GetCurrentTransformation() == 0, 300), "the transformation stays");
			Assert.Equal(45f, Health(boss));
			Assert.NotNull(boss.GetComponent<BossData>().GetActiveAbility("BossFire"));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void SwarmFightRunsItsWavesUntilTheSwarmDies()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject swarm = EnterArena(game, "Scarabs");
			Engage(game, swarm);
			SwarmData data = swarm.GetComponent<SwarmData>();
			HashSet<int> wavesWithSpots = new HashSet<int>();
			Assert.True(FightUntil(game, () =>
			{
				if (GamePlayerCommands.VisibleHotspots().Any(h => h.Name == "HotspotSwarm"))
				{
					wavesWithSpots.Add(data.GetCurrentWave());
				}
				return game.Shows("You Defeated:");
			}), "no battle summary");
			Assert.Equal(new[] { 0, 1 }, wavesWithSpots.OrderBy(w => w));
			Assert.True(swarm.GetComponent<SwarmCombatController>().IsDead());
			Assert.Equal(0f, Health(swarm));
			Assert.Empty(Object.FindObjectsOfType(typeof(SwarmCharacterController)));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void UnhitSwarmersBiteAndAOneWaveSwarmDiesWithItsWave()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject swarm = EnterArena(game, "Scarabs");
			game.Run("set Scarabs SwarmData._numWaves 1");
			Engage(game, swarm);
			PlayerData player = GameManager.GetCurrentPlayer();
			Assert.True(game.WaitFor(() => game.Shows("You Defeated:") || game.Shows("YOU DIED"), 1200), "the fight does not end");
			Assert.True(player.GetHealth() < 100f);
			Assert.True(game.Shows("You Defeated:"));
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void ACriticalSwarmerAddedToAWaveIsSpawnedWhenTheSwarmSpawnsAllAtOnce()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject swarm = EnterArena(game, "Scarabs");
			game.Run("set Scarabs SwarmCombatController._spawnAllAtOnce true");
			Engage(game, swarm);
			PlayerCombatController player = GameManager.GetCurrentPlayer().GetComponent<PlayerCombatController>();
			// A spree of 3 asks the next wave for a critical swarmer.
			Assert.True(game.WaitFor(() =>
			{
				player.SetSpree(3);
				return swarm.GetComponent<SwarmCombatController>().GetSwarmObjects().Any(s => s.IsCritical());
			}, 300), "no critical swarmer");
			game.Wait(30);
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void AfterAWinTheLootSpotsFlyToTheInventory()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject enemy = EnterArena(game, "Mummy");
			Engage(game, enemy);
			PlayerData player = GameManager.GetCurrentPlayer();
			int gold = player.GetItemCount(ItemType.Gold);
			Assert.True(FightUntil(game, () => Health(enemy) <= 0), "the enemy does not die");
			SpotsSeen.Clear();
			Assert.True(FightUntil(game, () => game.Shows("You Defeated:")), "no battle summary");
			Assert.Contains("LowCollectible", SpotsSeen);
			Assert.True(player.GetItemCount(ItemType.Gold) > gold, "no gold collected");
			// The summary counts the gold gained up in a second.
			Assert.True(game.WaitFor(() => game.Shows((player.GetItemCount(ItemType.Gold) - gold).ToString()), 60), "the summary does not show the gold gained");
		}
	}

	[Fact]
	public void TheTapAndHoldTutorialFightsItsDummyPageByPage()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			EnterArena(game, "Mummy");
			// As the glossary replays it.
			TutorialSystem.GetInstance().StartTutorial("TapNHoldTutorial", true);
			Assert.True(game.WaitFor(() => game.Shows("Your weapon attacks with a tap and hold."), 300), "no first page");
			Assert.Equal(GameStateManager.GameState.combatMode, GameStateManager.GetInstance().GetGameState());
			Assert.True(game.Shows("Training Dummy"));
			game.Run("click Next");
			Assert.Contains(game.Screen(), i => i.Text.StartsWith("Hold your finger"));
			game.Run("click Next");
			// The page waits for the dummy's charge spots to be held full.
			Assert.True(game.WaitFor(() => GamePlayerCommands.VisibleHotspots().Any(h => h.Name == "HotspotMagic"), 120), "no spots to hold");
			Assert.False(game.Shows("Well done!"));
			Assert.True(FightUntil(game, () => game.Shows("Well done!"), 300), "holding the spots does not finish the page");
			game.Run("click Next");
			game.Wait(30);
			Assert.Equal(GameStateManager.GameState.mazeMode, GameStateManager.GetInstance().GetGameState());
			Assert.Null(GameObject.Find("TrainingDummy(Clone)"));
			Assert.Equal(0, game.Exceptions);
		}
	}

	/// <summary>Plays the player's turns until the enemy starts an attack the player must answer.</summary>
	private static void UntilTheEnemyAttacks(GameHarness game)
	{
		Assert.True(FightUntil(game, () => GameObject.Find("dodge_arrows_l(Clone)") != null, 900), "the enemy does not attack");
	}

	[Fact]
	public void AnEnemyLungeIsDodgedByAFlickAndStoppedByAPinchedShield()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject enemy = EnterArena(game, "Jackal");
			PlayerData player = GameManager.GetCurrentPlayer();
			Engage(game, enemy);
			// Unanswered, the lunge hurts.
			UntilTheEnemyAttacks(game);
			float health = player.GetHealth();
			Assert.True(game.WaitFor(() => player.GetHealth() < health, 60), "an unanswered lunge does no harm");
			// A flick of the device dodges it.
			UntilTheEnemyAttacks(game);
			health = player.GetHealth();
			game.Run("tilt 0 -1 -1", "tilt 0 0 -1");
			Assert.True(game.Logged("[anim] cameraModel: Play dodge_right"));
			game.Wait(45);
			Assert.Equal(health, player.GetHealth());

			Assert.Equal(0, game.Exceptions);

			// With a shield on, pinching it open stops the lunge.
			player.EquipItem(ItemStoreDataBase.getInstance().CreateItem("A3_BasicShieldObject"));
			UntilTheEnemyAttacks(game);
			health = player.GetHealth();
			game.Run("pinch 640 400 100 400 5");
			game.Wait(45);
			Assert.Equal(health, player.GetHealth());
		}
	}
}
