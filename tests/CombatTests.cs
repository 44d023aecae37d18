// J9 one-on-one combat, J10 boss, J11 swarm, J12 loot and the combat tutorial: fights started from
// an enemy standing in a small arena scene (tests/Data/Combat), through the game's own combat entry.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class CombatTests
{
	private readonly ITestOutputHelper _out;

	public CombatTests(ITestOutputHelper output)
	{
		_out = output;
	}

	/// <summary>
	/// A session, then the arena scene standing in for a maze (what LevelLoader does once a maze is
	/// built: combat set up, maze mode, StartInMaze).
	/// </summary>
	private static GameObject EnterArena(GameHarness game, string enemy)
	{
		game.StartSession();
		Application.LoadLevel("CombatArena");
		game.Wait(3);
		GameStateManager.GetInstance().SetupForCombat();
		GameStateManager.GetInstance().SetGameState(GameStateManager.GameState.mazeMode);
		GameStateManager.GetInstance().StartInMaze();
		game.Wait(30);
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

	/// <summary>Answers every good hotspot on the screen as a player would: a swipe across it, then a tap on it.</summary>
	private static int HitGoodSpots(GameHarness game)
	{
		List<GamePlayerCommands.HotspotItem> spots = GamePlayerCommands.VisibleHotspots().Where(h => h.Level != HotspotLevel.Bad).ToList();
		foreach (GamePlayerCommands.HotspotItem h in spots)
		{
			game.Run(Cmd("swipe {0} {1} {2} {3}", h.Centre.x - 60, h.Centre.y, h.Centre.x + 60, h.Centre.y), Cmd("click {0} {1}", h.Centre.x, h.Centre.y));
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
			Assert.Equal(30f, Health(enemy));
			Assert.True(FightUntil(game, () => game.Shows("You Defeated:")), "no battle summary");
			Assert.True(Health(enemy) <= 0);
			Assert.True(game.Shows("Mummy"));
			game.Run("click OK");
			game.Wait(10);
			Assert.Equal(GameStateManager.GameState.mazeMode, GameStateManager.GetInstance().GetGameState());
			Assert.Null(Object.FindObjectOfType(typeof(CombatSystem)));
			Assert.False(enemy.collider.enabled);
			game.Wait(200);
			Assert.True(enemy == null, "the killed enemy stays in the maze");
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void LosingShowsTheDeathScreenWhereGoldRevivesThePlayerInTheMaze()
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
		}
	}

	private static readonly string[] BOSS_CUTSCENES = { "Intro", "Transformation1", "TargetCutscene1", "Win" };

	/// <summary>The cutscenes seen playing so far, in order.</summary>
	private static void NoteCutscene(List<string> seen)
	{
		CutscenePlayer cutscenes = (CutscenePlayer)Object.FindObjectOfType(typeof(CutscenePlayer));
		string playing = cutscenes == null ? null : BOSS_CUTSCENES.FirstOrDefault(c => cutscenes.IsPlaying(c));
		if (playing != null && (seen.Count == 0 || seen[seen.Count - 1] != playing))
		{
			seen.Add(playing);
		}
	}

	/// <summary>The player walks into the boss: no pre-battle screen, the curtains close on the fight.</summary>
	private static void EngageBoss(GameHarness game, GameObject boss, List<string> cutscenes)
	{
		GameManager.GetCurrentPlayer().transform.position = boss.transform.position;
		Assert.True(game.WaitFor(() => { NoteCutscene(cutscenes); return Object.FindObjectOfType(typeof(CombatCorridor)) != null; }, 300), "no boss corridor");
	}

	[Fact]
	public void BossFightPlaysItsIntroTransformsLosesItsTargetAndEndsWithWin()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
			GameObject boss = EnterArena(game, "Dragon");
			List<string> cutscenes = new List<string>();
			EngageBoss(game, boss, cutscenes);
			Assert.False(game.Shows("Fight!"));
			Assert.True(FightUntil(game, () => { NoteCutscene(cutscenes); return game.Shows("You Defeated:"); }), "no battle summary");
			Assert.Equal(BOSS_CUTSCENES, cutscenes);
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
			List<string> cutscenes = new List<string>();
			EngageBoss(game, boss, cutscenes);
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
	public void Explore()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Combat")))
		{
		}
	}
}
