// temporary diagnostics (editor helper), removed before the report
using System.Linq;
using UnityEngine;
using Xunit;
public class EditorDiagTmp
{
	[Fact]
	public void Diag()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Editor")))
		{
			game.ToMainMenu();
			game.Run("load CutsceneTester", "wait 3");
			foreach (UITextButton b in Object.FindObjectsOfType(typeof(UITextButton)))
			{
				System.Console.WriteLine(b.GetText() + " pos " + b.GetRelativeScreenPosition().x+","+b.GetRelativeScreenPosition().y + " dim " + b.GetRelativeScreenDimensions().x+","+b.GetRelativeScreenDimensions().y + " ui " + UIManager.GetInstance().GetType() + " showing " + b.IsShowing() + " hit " + b.DoesHitElement(new Vector2(222f/1280, 747f/800)));
			}
			System.Console.WriteLine(game.Run("click Intro", "wait 5"));
			System.Console.WriteLine(string.Join("\n", game.Log.Skip(game.Log.Count - 20)));
		}
	}
}
