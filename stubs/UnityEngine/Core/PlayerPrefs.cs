// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): key/value settings kept in a JSON file, written on every change.
// The file is $UNITY_PLAYERPREFS, or playerprefs.json in the player's folder under the temp dir. PlayerLoop.Reset
// forgets the values in memory, so the next read loads the file again (as a restarted player would).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_lock = new object();
		// Each value is an int, a float or a string, as it was set.
		static Dictionary<string, object> s_values;
		static string s_file;

		static string FilePath()
		{
			string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
			return string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "unity-player", "playerprefs.json") : env;
		}

		static Dictionary<string, object> Values()
		{
			if (s_values == null)
			{
				s_file = FilePath();
				s_values = new Dictionary<string, object>();
				if (File.Exists(s_file))
				{
					Dictionary<string, string[]> stored = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(File.ReadAllText(s_file));
					foreach (KeyValuePair<string, string[]> kv in stored)
					{
						string kind = kv.Value[0];
						string v = kv.Value[1];
						if (kind == "int")
						{
							s_values[kv.Key] = int.Parse(v, CultureInfo.InvariantCulture);
						}
						else if (kind == "float")
						{
							s_values[kv.Key] = float.Parse(v, CultureInfo.InvariantCulture);
						}
						else
						{
							s_values[kv.Key] = v;
						}
					}
				}
			}
			return s_values;
		}

		static void Write()
		{
			Dictionary<string, string[]> stored = new Dictionary<string, string[]>();
			foreach (KeyValuePair<string, object> kv in s_values)
			{
				string kind = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				stored[kv.Key] = new string[] { kind, System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture) };
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_file));
			Directory.CreateDirectory(dir);
			File.WriteAllText(s_file, JsonConvert.SerializeObject(stored, Formatting.Indented));
		}

		static void Set(string key, object value)
		{
			lock (s_lock)
			{
				Values()[key] = value;
				Write();
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (s_lock)
			{
				object v;
				return Values().TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
			}
		}

		internal static void Forget()
		{
			lock (s_lock)
			{
				s_values = null;
			}
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static int GetInt(string key)
		{
			return Get(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key)
		{
			return Get(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static string GetString(string key)
		{
			return Get(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static bool HasKey(string key)
		{
			lock (s_lock)
			{
				return Values().ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (s_lock)
			{
				if (Values().Remove(key))
				{
					Write();
				}
			}
		}

		public static void DeleteAll()
		{
			lock (s_lock)
			{
				Values().Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (s_lock)
			{
				// Save rewrites the whole file even though every change has already been written.
				// Unity's Save is what flushes pending changes to disk, so here it only creates
				// the file or rewrites the same content.
				Values();
				Write();
			}
		}
	}
}
