// Stand-in for the Unity player (the host's part): the console program that starts the game and reads the player's commands.
//
//   Player [--script <file>] [--frames-per-command N]
//
// Commands: click <path> | hold <path> <frames> | type <path> <text> | slide <path> <value> | tap <x> <y> | drag <x1> <y1> <x2> <y2> | frames <n> | show | quit
using System;
using System.Collections.Generic;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string script = null;
			int framesPerCommand = 10;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--script" && i + 1 < args.Length)
				{
					script = args[++i];
				}
				else if (args[i] == "--frames-per-command" && i + 1 < args.Length && int.TryParse(args[i + 1], out framesPerCommand))
				{
					i++;
				}
				else
				{
					Console.Error.WriteLine("usage: Player [--script <file>] [--frames-per-command N]");
					return 2;
				}
			}

			// the game quits (Application.Quit): the player ends after the command
			bool quit = false;
			UnityEngine.Application.quitting += () => quit = true;
			PlayerConsole console = new PlayerConsole(framesPerCommand, true);
			PlayerConsole.BuildStartScene();
			// the tutorial FSM the start scene holds as a PlayMaker asset
			TutorialExample.AddToScene();
			Console.WriteLine(PlayerConsole.AddBootstrap());
			console.RunFrames(Math.Max(1, framesPerCommand));

			IEnumerable<string> lines = script != null ? File.ReadLines(script) : ReadConsole();
			foreach (string line in lines)
			{
				if (script != null)
				{
					Console.WriteLine("> " + line);
				}
				string output = console.Execute(line);
				if (output == null)
				{
					break;
				}
				if (output.Length > 0)
				{
					Console.WriteLine(output);
				}
				if (quit)
				{
					Console.WriteLine("the game quit");
					break;
				}
			}
			return 0;
		}

		static IEnumerable<string> ReadConsole()
		{
			while (true)
			{
				Console.Write("> ");
				string line = Console.ReadLine();
				if (line == null)
				{
					yield break;
				}
				yield return line;
			}
		}
	}
}
