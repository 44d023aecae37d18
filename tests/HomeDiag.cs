// Temporary diagnostics (helper "home"), to be deleted.
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class HomeDiag
{
	private readonly ITestOutputHelper _o;
	public HomeDiag(ITestOutputHelper o) { _o = o; }

	[Fact]
	public void Diag()
	{
		if (!File.Exists("/tmp/homecmds.txt")) return;
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Maze")))
		{
			game.StartSession();
			try
			{
				foreach (string line in File.ReadAllLines("/tmp/homecmds.txt"))
				{
					if (line.StartsWith("!crystals ")) { GameManager.GetCurrentPlayer().IncrementItem(ItemType.Crystal, int.Parse(line.Substring(10))); continue; }
					if (line.StartsWith("!gold ")) { GameManager.GetCurrentPlayer().AddGold(int.Parse(line.Substring(6))); continue; }
					if (line.StartsWith("!tokens ")) { GameManager.GetCurrentPlayer().IncrementItem(ItemType.Upgrade, int.Parse(line.Substring(8))); continue; }
					if (line.StartsWith("!visible ")) { ItemStoreDataBase.getInstance().getItemByItemName(line.Substring(9)).isVisible = true; continue; }
					if (line.StartsWith("!eq")) { PlayerData pl = GameManager.GetCurrentPlayer(); _o.WriteLine("EQ weapon " + pl.GetEquippedItem(MountLocation.Weapons).name + " shield " + pl.GetEquippedItem(MountLocation.Shields).name + " gold " + pl.GetItemCount(ItemType.Gold) + " crystals " + pl.GetItemCount(ItemType.Crystal) + " tokens " + pl.GetItemCount(ItemType.Upgrade) + " potions " + pl.GetItemCount(ItemType.Potion) + " hp " + pl.GetHealthPercentage() + " lvl " + pl.GetLevel()); continue; }
					if (line.StartsWith("!try ")) {
						UnlockableItem it = ItemStoreDataBase.getInstance().getItemByItemName(line.Substring(5));
						_o.WriteLine("item " + it + " usable " + it.isUsable + " eq " + it.isEquipped); it.isEquipped = true;
						GameObject tmp = (GameObject)Object.Instantiate(it.gameObject);
						_o.WriteLine("tmp " + tmp.name + " md " + tmp.GetComponent<MountableData>());
						MountableData md = GameManager.GetCurrentPlayer().EquipItem(tmp.GetComponent<MountableData>());
						_o.WriteLine("md " + (md == null ? "null" : md.name));
						_o.WriteLine("ui " + md.GetComponent<UnlockableItem>());
						_o.WriteLine("nm " + md.GetComponent<UnlockableItem>().name);
						_o.WriteLine("db " + ItemStoreDataBase.getInstance().getItemByItemName(md.GetComponent<UnlockableItem>().name));
						continue; }
					if (line.StartsWith("!maze")) {
						System.Collections.Generic.List<Boasting> boastings = new System.Collections.Generic.List<Boasting>();
						Boasting b = new Boasting(); b._boastingType = BoastingType.OpenDoors; BoastingSetup.SetupBoasting(b); boastings.Add(b);
						BoastingManager.GetInstance().ResetBoastings(); BoastingManager.GetInstance().AddBoasting(b, true);
						MazeInfo maze = ScriptableObject.CreateInstance<MazeInfo>();
						maze.Initialize("Egypt", "Test Landmark", "Egypt_01_01", false, false, 0, boastings, 1, 600, false);
						GameManager.GetInstance().SetCurrentMaze(maze);
						GameStateManager.GetInstance().StartMaze("Egypt_01_01");
						continue; }
					if (line.StartsWith("!state")) { _o.WriteLine("STATE " + GameStateManager.GetInstance().GetGameState() + " muted " + GameStateManager.GetInstance().isMuted); continue; }
					game.Run(line);
				}
			}
			finally
			{
				_o.WriteLine(game.Output.ToString());
				_o.WriteLine(string.Join("\n", game.Log));
			}
		}
	}
}
