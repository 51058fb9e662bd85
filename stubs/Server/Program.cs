// Stand-in for the game's server: the console program around GameServerStandIn.
using System;
using System.IO;
using System.Threading;
using PROTOCOL;

namespace ServerStandIn
{
	public static class Program
	{
		// GameServer [--replies FILE] [--http FOLDER] [--login-port N] [--game-port N] [--http-port N]
		public static int Main(string[] args)
		{
			NetSettings.Load();
			string replies = null;
			string http = null;
			int loginPort = NetSettings.LoginPort;
			int gamePort = NetSettings.GamePort;
			int httpPort = NetSettings.HttpPort;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
				case "--replies":
					replies = args[i + 1];
					break;
				case "--http":
					http = args[i + 1];
					break;
				case "--login-port":
					loginPort = int.Parse(args[i + 1]);
					break;
				case "--game-port":
					gamePort = int.Parse(args[i + 1]);
					break;
				case "--http-port":
					httpPort = int.Parse(args[i + 1]);
					break;
				default:
					Console.Error.WriteLine("usage: GameServer [--replies FILE] [--http FOLDER] [--login-port N] [--game-port N] [--http-port N]");
					return 2;
				}
			}
			GameServerStandIn server = new GameServerStandIn(replies == null ? null : File.ReadAllText(replies), http, Console.Out);
			server.Start(loginPort, gamePort, httpPort);
			// the analytics SDK's web server, at the address of the SDK's config resource
			NxServer.NxAnalyticsServer analytics = new NxServer.NxAnalyticsServer(18630, null);
			try
			{
				analytics.Start();
			}
			catch (System.Net.HttpListenerException e)
			{
				Console.WriteLine("analytics stand-in not started (port 18630: " + e.Message + ")");
			}
			Console.WriteLine("type the name of an 'on' section of the reply file to send it to every client, 'quit' to stop");
			while (true)
			{
				string line = Console.ReadLine();
				if (line == null)
				{
					Thread.Sleep(Timeout.Infinite);
				}
				line = line.Trim();
				if (line == "quit")
				{
					break;
				}
				if (line.Length > 0)
				{
					server.SendToAll(line);
				}
			}
			server.Stop();
			analytics.Stop();
			return 0;
		}
	}
}
