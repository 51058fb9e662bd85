// Stand-in for the Unity engine (UnityEngine.Resources, UnityEngine.TextAsset): loads the project's resource files (see ResourceFiles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset()
			: this(new byte[0])
		{
		}

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class Resources
	{
		// Loaded assets by path and type, as Unity hands out the same asset object each time.
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			string key = path.ToLowerInvariant() + "|" + systemTypeInstance.FullName;
			Object cached;
			if (s_loaded.TryGetValue(key, out cached) && cached)
			{
				return cached;
			}
			Object asset = LoadUncached(path, systemTypeInstance);
			if (asset != null)
			{
				s_loaded[key] = asset;
			}
			return asset;
		}

		static Object LoadUncached(string path, Type type)
		{
			string file = ResourceFiles.FindFile(path, null);
			if (file != null)
			{
				if (string.Equals(Path.GetExtension(file), ".view", StringComparison.OrdinalIgnoreCase))
				{
					if (type == typeof(GameObject))
					{
						return ResourceFiles.LoadView(file);
					}
					if (type == typeof(Object))
					{
						return Load(path, typeof(GameObject));
					}
					if (typeof(Component).IsAssignableFrom(type))
					{
						GameObject go = (GameObject)Load(path, typeof(GameObject));
						return go.GetComponent(type);
					}
				}
				else if (type.IsAssignableFrom(typeof(TextAsset)))
				{
					return ResourceFiles.LoadText(file);
				}
			}
			// In Unity, Load gives null when no asset is at the path. Here a missing file instead
			// yields a blank asset, named after the path's last part, for any type Placeholder can
			// build.
			Object placeholder = Placeholder(Path.GetFileName(path), type);
			RuntimeAnimatorController controller = placeholder as RuntimeAnimatorController;
			string clips = controller != null ? ResourceFiles.FindFile(path, ".list") : null;
			if (clips != null)
			{
				// an animator controller's clips: one name a line in "<path>.list"
				foreach (string line in File.ReadAllLines(clips))
				{
					if (line.Trim().Length > 0)
					{
						AnimationClip clip = new AnimationClip();
						clip.name = line.Trim();
						controller.m_clips.Add(clip);
					}
				}
			}
			return placeholder;
		}

		// A blank asset of a kind the project does not ship (art, sound, ...).
		static Object Placeholder(string name, Type type)
		{
			if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset)
				|| typeof(Component).IsAssignableFrom(type))
			{
				return null;
			}
			Object asset = (Object)Cloner.NewInstance(type);
			asset.name = name;
			return asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> result = new List<T>();
			// Unity loads every asset in the folder. Here the names come one per line from
			// "<path>.list", and each becomes a blank asset.
			string list = ResourceFiles.FindFile(path, ".list");
			if (list != null)
			{
				foreach (string line in File.ReadAllLines(list))
				{
					string name = line.Trim();
					T asset = name.Length > 0 ? Placeholder(name, typeof(T)) as T : null;
					if (asset != null)
					{
						result.Add(asset);
					}
				}
			}
			return result.ToArray();
		}

		internal static void ClearCache()
		{
			s_loaded.Clear();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded, unlike Unity, and the operation is done at once.
			AsyncOperation op = new AsyncOperation();
			op.m_isDone = true;
			return op;
		}
	}
}
