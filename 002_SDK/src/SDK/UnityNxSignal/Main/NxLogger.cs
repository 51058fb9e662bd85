/*
 * One shared logger, created with the class, that writes to Unity's Debug log at info, warning or
 * error level with an "[NxAnalytics] " prefix.
 */
using UnityEngine;

namespace Cyletix.UnityNxSignal
{
	internal class NxLogger {
		private static readonly NxLogger _instance = new NxLogger();

		public static NxLogger Instance {
			get {
				return _instance;
			}
		}

		public void LogInfo(string message) {
			Debug.Log("[NxAnalytics] " + message);
		}

		public void LogWarning(string message) {
			Debug.LogWarning("[NxAnalytics] " + message);
		}

		public void LogError(string message) {
			Debug.LogError("[NxAnalytics] " + message);
		}
	}
}
