// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to the console (errors and warnings to stderr).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (kind.Length == 0)
			{
				Console.WriteLine(text);
			}
			else
			{
				Console.Error.WriteLine("[" + kind + "] " + text);
			}
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception", exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}
}
