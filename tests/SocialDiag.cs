// Temporary diagnostics (helper "social"), to be deleted.
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class SocialDiag
{
	private readonly ITestOutputHelper _o;
	public SocialDiag(ITestOutputHelper o) { _o = o; }

	[Fact]
	public void Diag()
	{
		System.Environment.SetEnvironmentVariable("OPENFEINT_USER", "1|Me");
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--friends=" + GameHarness.Data("Social/friends.txt")))
		{
			int mark = 0;
			try
			{
				game.StartSession();
				foreach (string line in File.ReadAllLines("/tmp/socialcmds.txt"))
				{
					if (line.StartsWith("!xp ")) { GameManager.GetCurrentPlayer().AddExperiencePoints(int.Parse(line.Substring(4)), true); continue; }
					if (line.StartsWith("!lvl")) { var pl = GameManager.GetCurrentPlayer(); pl.AddExperiencePoints((int)(5f * Mathf.Pow(pl.GetLevel() + 1, 3) / 4) - pl.GetExperiencePoints() + 1, false); continue; }
					if (line.StartsWith("!gold ")) { GameManager.GetCurrentPlayer().IncrementItem(ItemType.Gold, int.Parse(line.Substring(6))); continue; }
					if (line.StartsWith("!death")) { DeathScreen.CreateDeathScreen(1000, 1, 1); continue; }
					if (line.StartsWith("!log")) { foreach (DateEvent d in AdventurersLogManager.GetInstance().GetAllEvents()) _o.WriteLine("LOG " + d.GetRecordID() + " " + d.GetRecordStartPage() + "-" + d.GetRecordEndPage() + " " + d.GetEventType() + " [" + d.GetTitleString().Replace("\n", "\\n") + "]"); continue; }
					if (line.StartsWith("!party")) { _o.WriteLine("PARTY " + PartyManager.GetInstance().GetNumFriendsSlotted() + " xp " + GameManager.GetCurrentPlayer().GetPassiveAbilitiesOfType(PassiveAbilityType.XPIncrease)[0]._value + " health " + GameManager.GetCurrentPlayer().GetHealth()); continue; }
					if (line.StartsWith("!save")) { GameManager.GetInstance().SaveGame(); game.Wait(3); continue; }
					game.Run(line);
				}
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("OPENFEINT_USER", null);
				_o.WriteLine(game.Output.ToString());
				_o.WriteLine(string.Join("\n", game.Log));
			}
		}
	}
}
