/*
 * Holds the server addresses as static fields. They start with local defaults, and Load can
 * overwrite them once from a key=value file beside the program. Parse also marks the settings as
 * loaded, so values given to it directly are not replaced by a later Load. DownloadBase builds an
 * http base from LoginHost and HttpPort, and MapUrl moves addresses under the shipped download
 * base onto that base.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PROTOCOL
{
	// Addresses of the servers the client talks to: Resources/Settings/server.txt ("key=value" lines).
	public static class NetSettings
	{
		public const string SETTINGS_PATH = "Resources/Settings/server.txt";

		// the base the shipped client downloads maintenance.txt / version.txt from
		public const string ORIGINAL_DOWNLOAD_BASE = "https://s3.dualstack.us-west-2.amazonaws.com/soc.maintenance/";

		public static string LoginHost = "127.0.0.1";

		public static int LoginPort = 6000;

		public static string GameHost = "127.0.0.1";

		public static int GamePort = 6001;

		public static int HttpPort = 6080;

		private static bool s_bLoaded;

		public static string DownloadBase
		{
			get
			{
				Load();
				return "http://" + LoginHost + ":" + HttpPort + "/";
			}
		}

		public static void Load()
		{
			if (s_bLoaded)
			{
				return;
			}
			// This is set before the file is read, so a missing file, or one that throws while
			// being read, is not tried again.
			s_bLoaded = true;
			string path = Path.Combine(AppContext.BaseDirectory, SETTINGS_PATH);
			if (File.Exists(path))
			{
				Parse(File.ReadAllLines(path));
			}
		}

		public static void Parse(IEnumerable<string> lines)
		{
			s_bLoaded = true;
			foreach (string line in lines)
			{
				string text = line.Trim();
				int pos = text.IndexOf('=');
				// The line is split at its first '=', so "a=b=c" gives the key a and the value
				// "b=c". Unknown keys fall through the switch unused.
				if (text.Length == 0 || text[0] == '#' || pos < 0)
				{
					continue;
				}
				string key = text.Substring(0, pos).Trim();
				string value = text.Substring(pos + 1).Trim();
				switch (key)
				{
				case "login_host":
					LoginHost = value;
					break;
				case "login_port":
					// int.Parse throws on a value that is not a number. That ends the parse, and
					// every key after it keeps its earlier value.
					LoginPort = int.Parse(value);
					break;
				case "game_host":
					GameHost = value;
					break;
				case "game_port":
					GamePort = int.Parse(value);
					break;
				case "http_port":
					HttpPort = int.Parse(value);
					break;
				}
			}
		}

		// The download URL the client should use for one of the shipped addresses.
		public static string MapUrl(string url)
		{
			if (url.StartsWith(ORIGINAL_DOWNLOAD_BASE))
			{
				return DownloadBase + url.Substring(ORIGINAL_DOWNLOAD_BASE.Length);
			}
			return url;
		}
	}
}
