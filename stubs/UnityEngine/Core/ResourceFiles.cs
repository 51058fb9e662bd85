// Stand-in for the Unity engine's asset store (the host's part): finds the files behind Resources.Load and builds views.
//
// Resource files live in the folders of ResourceFiles.Folders (by default AppContext.BaseDirectory + "Resources").
// A resource path "A/B/name" is the file A/B/name.<any extension>, matched without regard to case:
//   name.view             a prefab: a GameObject template, see below
//   name.<anything else>  a TextAsset (text = the file as UTF-8, bytes = the raw file)
//   name.list             for Resources.LoadAll: each line names one placeholder asset of the requested type
//                         (for Resources.Load of an animator controller: each line names one of its clips)
// Art that is not shipped (Sprite, Texture2D, Material, AudioClip, ...) loads as a blank placeholder of the requested type.
//
// VIEW FORMAT (UTF-8 text, one statement per line; blank lines and lines starting with '#' are ignored):
//   Object line:  [!]<path> [: <Component> <Component> ...]
//       <path> is "/" for the root (named after the file) or a path of names below it, e.g. "Panel/BtnOk".
//       Missing parents are created. "!" makes the object inactive. Components are type names (short or full,
//       e.g. "RectTransform Image Button MyDlg_Controls"), separated by spaces or commas, looked up in every
//       loaded assembly (the game's Client assembly too). "RectTransform" turns the Transform into one.
//       A name "Item#2" in a path means the second child named "Item" (both are named "Item").
//   Value line:   [<path>:]<Component>.<member> = <value>
//       Sets a field or property of the component on the object at <path> (the root if no path). A field of the
//       game's own classes must be serialized (public or [SerializeField]), as only those are copied by Instantiate.
//       <value> by the member's type:
//         string               the rest of the line ("\n" is a line break)
//         number, bool, enum   as written ("12", "0.5", "true", "Center"; enum flags "A|B")
//         Vector2/3, Color     comma separated: "10,20"  "1,2,3"  "1,0,0,1"
//         GameObject           <path> of an object in this view ("/" = root)
//         Transform/Component  <path>[:<Component>] (the component of the member's type if none is named)
//         other Object (art)   a resource path, loaded with Resources.Load
//         AnimationClip        (no "/") the clip itself: "name [length] [Function@time ...]", e.g. "pop_in 1.5 EndPop@1.5":
//                              its length in seconds and the events sent to the object's components when played past;
//                              "+<child path>@<from>-<to>" animates a child's active flag: on from..to seconds, else off
//         RuntimeAnimatorController  (no "/") its clips, as above, separated by commas; the first is the default state
//         array / List<T>      values separated by commas, as for T
//   Example (Resources/UI/MyDlg.view):
//       / : RectTransform MyDlg_Controls
//       Panel : RectTransform Image
//       Panel/BtnOk : RectTransform Image Button
//       Panel/BtnOk/Label : RectTransform Text
//       Panel/BtnOk/Label:Text.text = OK
//       MyDlg_Controls.m_btnOk = Panel/BtnOk:Button
//       MyDlg_Controls.m_labels = Panel/BtnOk/Label, Panel/BtnOk/Label
//   A member of a [Serializable] class in a field of the component: <Component>.<field>.<member> = <value>
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class ResourceFiles
	{
		public static readonly List<string> Folders = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		// The file for a resource path (any extension, or exactly the given one), or null.
		internal static string FindFile(string path, string extension)
		{
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			foreach (string folder in Folders)
			{
				string dir = folder;
				for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				{
					dir = FindEntry(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i]);
				}
				if (dir == null || !Directory.Exists(dir))
				{
					continue;
				}
				string last = parts[parts.Length - 1];
				foreach (string file in Directory.GetFiles(dir))
				{
					string fileName = Path.GetFileName(file);
					string ext = Path.GetExtension(fileName);
					if (string.Equals(Path.GetFileNameWithoutExtension(fileName), last, StringComparison.OrdinalIgnoreCase)
						&& (extension == null ? !string.Equals(ext, ".list", StringComparison.OrdinalIgnoreCase)
							: string.Equals(ext, extension, StringComparison.OrdinalIgnoreCase)))
					{
						return file;
					}
				}
			}
			return null;
		}

		static string FindEntry(string[] entries, string name)
		{
			foreach (string e in entries)
			{
				if (string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase))
				{
					return e;
				}
			}
			return null;
		}

		internal static TextAsset LoadText(string file)
		{
			byte[] bytes = File.ReadAllBytes(file);
			TextAsset asset = new TextAsset(bytes);
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		// ---- views ----

		internal static GameObject LoadView(string file)
		{
			string rootName = Path.GetFileNameWithoutExtension(file);
			GameObject root = new GameObject(rootName, false, null);
			string[] lines = File.ReadAllLines(file, Encoding.UTF8);
			for (int n = 0; n < lines.Length; n++)
			{
				string line = lines[n].Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				try
				{
					int eq = line.IndexOf('=');
					if (eq > 0)
					{
						ApplyValue(root, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
					}
					else
					{
						AddObject(root, line);
					}
				}
				catch (Exception e)
				{
					throw new FormatException(file + ":" + (n + 1) + ": " + e.Message, e);
				}
			}
			return root;
		}

		static void AddObject(GameObject root, string line)
		{
			string path = line;
			string comps = "";
			int colon = line.IndexOf(':');
			if (colon >= 0)
			{
				path = line.Substring(0, colon).Trim();
				comps = line.Substring(colon + 1);
			}
			bool inactive = path.StartsWith("!");
			if (inactive)
			{
				path = path.Substring(1).Trim();
			}
			GameObject go = Resolve(root, path, true);
			if (inactive)
			{
				go.m_activeSelf = false;
			}
			foreach (string c in comps.Split(new char[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Type t = ComponentType(c);
				if (t != typeof(Transform))
				{
					go.AddComponent(t);
				}
			}
		}

		// The object at a path of the view ("/" or "" = root); with create, missing objects are made.
		static GameObject Resolve(GameObject root, string path, bool create)
		{
			Transform t = root.transform;
			foreach (string raw in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string name = raw.Trim();
				int index = 1;
				int hash = name.LastIndexOf('#');
				if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
				{
					name = name.Substring(0, hash);
				}
				else
				{
					index = 1;
				}
				Transform found = null;
				int seen = 0;
				foreach (Transform c in t.m_children)
				{
					if (c.name == name && ++seen == index)
					{
						found = c;
						break;
					}
				}
				while (found == null)
				{
					if (!create)
					{
						throw new FormatException("no object '" + path + "' in the view");
					}
					GameObject go = new GameObject(name, false, null);
					go.transform.SetParent(t, false);
					if (++seen == index)
					{
						found = go.transform;
					}
				}
				t = found;
			}
			return t.gameObject;
		}

		static void ApplyValue(GameObject root, string target, string value)
		{
			string path = "";
			int colon = target.IndexOf(':');
			if (colon >= 0)
			{
				path = target.Substring(0, colon).Trim();
				target = target.Substring(colon + 1).Trim();
			}
			int dot = target.LastIndexOf('.');
			if (dot <= 0)
			{
				throw new FormatException("expected <Component>.<member> in '" + target + "'");
			}
			// "<Component>.<field>.<member>": a member of a [Serializable] class held in a field of the component
			int first = target.IndexOf('.');
			Type firstType = first < dot ? Search(target.Substring(0, first)) : null;
			if (firstType != null && typeof(Component).IsAssignableFrom(firstType))
			{
				ApplyNestedValue(root, Resolve(root, path, false), firstType, target.Substring(first + 1).Split('.'), value);
				return;
			}
			GameObject go = Resolve(root, path, false);
			Type ct = ComponentType(target.Substring(0, dot));
			Component comp = go.GetComponent(ct);
			if (comp == null)
			{
				throw new FormatException("no " + ct.Name + " on '" + go.name + "'");
			}
			string member = target.Substring(dot + 1);
			for (Type t = comp.GetType(); t != null; t = t.BaseType)
			{
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(member, flags);
				if (f != null)
				{
					if (t.Assembly != typeof(Object).Assembly && !Cloner.IsSerialized(f))
					{
						throw new FormatException("'" + member + "' of " + t.Name + " is not serialized (public or [SerializeField]): Instantiate would not copy it");
					}
					f.SetValue(comp, Convert(root, value, f.FieldType));
					return;
				}
				PropertyInfo p = t.GetProperty(member, flags);
				if (p != null && p.CanWrite)
				{
					p.SetValue(comp, Convert(root, value, p.PropertyType), null);
					return;
				}
			}
			throw new FormatException("no member '" + member + "' in " + ct.Name);
		}

		static void ApplyNestedValue(GameObject root, GameObject go, Type componentType, string[] members, string value)
		{
			object holder = go.GetComponent(componentType);
			if (holder == null)
			{
				throw new FormatException("no " + componentType.Name + " on '" + go.name + "'");
			}
			for (int i = 0; i < members.Length; i++)
			{
				FieldInfo f = holder.GetType().GetField(members[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null || !Cloner.IsSerialized(f))
				{
					throw new FormatException("no serialized field '" + members[i] + "' in " + holder.GetType().Name);
				}
				if (i == members.Length - 1)
				{
					f.SetValue(holder, Convert(root, value, f.FieldType));
					return;
				}
				object inner = f.GetValue(holder);
				if (inner == null)
				{
					inner = Activator.CreateInstance(f.FieldType);
					f.SetValue(holder, inner);
				}
				holder = inner;
			}
		}

		static object Convert(GameObject root, string value, Type type)
		{
			Type element = null;
			if (type.IsArray)
			{
				element = type.GetElementType();
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				element = type.GetGenericArguments()[0];
			}
			if (element != null)
			{
				List<object> items = new List<object>();
				foreach (string item in value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					items.Add(Convert(root, item.Trim(), element));
				}
				if (type.IsArray)
				{
					Array a = Array.CreateInstance(element, items.Count);
					for (int i = 0; i < items.Count; i++)
					{
						a.SetValue(items[i], i);
					}
					return a;
				}
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object o in items)
				{
					list.Add(o);
				}
				return list;
			}
			if (type == typeof(string))
			{
				return value.Replace("\\n", "\n");
			}
			if (type == typeof(GameObject))
			{
				return Resolve(root, value, false);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				string path = value;
				Type ct = type;
				int colon = value.IndexOf(':');
				if (colon >= 0)
				{
					path = value.Substring(0, colon).Trim();
					ct = ComponentType(value.Substring(colon + 1).Trim());
				}
				Component c = Resolve(root, path, false).GetComponent(ct);
				if (c == null)
				{
					throw new FormatException("no " + ct.Name + " on '" + path + "'");
				}
				return c;
			}
			if (type == typeof(AnimationClip) && value.IndexOf('/') < 0)
			{
				return AnimationClip.Parse(value);
			}
			if (type == typeof(RuntimeAnimatorController) && value.IndexOf('/') < 0)
			{
				RuntimeAnimatorController controller = new RuntimeAnimatorController();
				foreach (string clip in value.Split(','))
				{
					controller.m_clips.Add(AnimationClip.Parse(clip));
				}
				return controller;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return Resources.Load(value, type);
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, value.Replace('|', ','), true);
			}
			if (type == typeof(bool))
			{
				return bool.Parse(value);
			}
			float[] f = Floats(value);
			if (type == typeof(Vector2))
			{
				return new Vector2(f[0], f[1]);
			}
			if (type == typeof(Vector3))
			{
				return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f);
			}
			if (type == typeof(Color))
			{
				return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		static float[] Floats(string value)
		{
			string[] parts = value.Split(',');
			float[] result = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
			}
			return result;
		}

		// A component type by short or full name, from every loaded assembly (and those the program references).
		internal static Type ComponentType(string name)
		{
			Type found;
			lock (s_types)
			{
				if (s_types.TryGetValue(name, out found))
				{
					return found;
				}
			}
			found = Search(name);
			if (found == null)
			{
				// The game's assembly may not be loaded yet: load what the loaded assemblies reference.
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					foreach (AssemblyName an in a.GetReferencedAssemblies())
					{
						try
						{
							Assembly.Load(an);
						}
						catch (Exception)
						{
						}
					}
				}
				found = Search(name);
			}
			if (found == null)
			{
				throw new FormatException("unknown component type '" + name + "'");
			}
			lock (s_types)
			{
				s_types[name] = found;
			}
			return found;
		}

		static Type Search(string name)
		{
			Type best = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null || !typeof(Component).IsAssignableFrom(t))
					{
						continue;
					}
					if (t.FullName == name)
					{
						return t;
					}
					// A short name: the engine's own UnityEngine / UnityEngine.UI types win over any other of that name.
					if (t.Name == name && (best == null || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))))
					{
						best = t;
					}
				}
			}
			return best;
		}
	}
}
