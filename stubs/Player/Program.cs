// The Player's entry point (the engine's player executable, not the engine): boots the game and
// runs the commands read from a file given on the command line or from standard input.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		GamePlayer.Settings settings = GamePlayer.Settings.Read(args);
		string commandFile = null;
		foreach (string arg in args)
		{
			if (!arg.StartsWith("--"))
			{
				commandFile = arg;
			}
		}
		using (GamePlayer player = new GamePlayer(settings))
		{
			player.Boot();
			GamePlayerCommands commands = new GamePlayerCommands(player, Console.Out);
			if (commandFile != null)
			{
				using (StreamReader reader = new StreamReader(commandFile))
				{
					commands.RunAll(reader);
				}
			}
			else
			{
				commands.RunAll(Console.In);
			}
			player.Quit();
		}
		return 0;
	}
}
