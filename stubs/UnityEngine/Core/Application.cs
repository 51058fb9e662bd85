// Stand-in for the Unity engine (UnityEngine.Application, RuntimePlatform, NetworkReachability, SystemLanguage): the running player.
// The player is a desktop Linux player unless $UNITY_PLATFORM names another RuntimePlatform (e.g. Android).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WebGLPlayer = 17
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		English = 10,
		Unknown = 42
	}

	public static class Application
	{
		static string s_persistentDataPath;

		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform p;
				string env = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
				return !string.IsNullOrEmpty(env) && Enum.TryParse(env, true, out p) ? p : RuntimePlatform.LinuxPlayer;
			}
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static string version
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_APP_VERSION");
				return string.IsNullOrEmpty(env) ? "1.0" : env;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// the frame rate the game asks for (the console player runs frames as commands come, unpaced)
		public static int targetFrameRate { get; set; }

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		// A folder under the temp dir that stays between runs.
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					string path = Path.Combine(Path.GetTempPath(), "unity-player", "persistent");
					Directory.CreateDirectory(path);
					s_persistentDataPath = path;
				}
				return s_persistentDataPath;
			}
		}

		// Raised by Quit; the player program ends its loop on it.
		public static event Action quitting;

		public static void Quit()
		{
			PlayerPrefs.Save();
			Action handler = quitting;
			if (handler != null)
			{
				handler();
			}
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
		}

		// Loads the scene "Scenes/<levelName>" (a view) into the running scene; done at once.
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			SceneManagement.SceneManager.LoadScene(levelName, SceneManagement.LoadSceneMode.Additive);
			AsyncOperation op = new AsyncOperation();
			op.m_isDone = true;
			return op;
		}
	}
}
