// Stand-in for the game's server (part of the server stand-in): packet ids, names and classes of the client's protocol.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using PROTOCOL.WORLD.ID;

namespace ServerStandIn
{
	public static class PacketCatalog
	{
		private static Dictionary<int, string> s_kNames;

		private static Dictionary<string, Type> s_kTypes;

		private static void Build()
		{
			if (s_kNames != null)
			{
				return;
			}
			Dictionary<string, Type> types = new Dictionary<string, Type>();
			foreach (Type type in typeof(SendPacket).Assembly.GetTypes())
			{
				if (type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && !types.ContainsKey(type.Name))
				{
					types[type.Name] = type;
				}
			}
			// several names may share an id: the name of a packet class wins, then a GS_/WS_ name
			Dictionary<int, string> names = new Dictionary<int, string>();
			foreach (Type enumType in new Type[] { typeof(eGAME_PACKET_ID), typeof(eWORLD_PACKET_ID) })
			{
				foreach (string name in Enum.GetNames(enumType))
				{
					int id = Convert.ToInt32(Enum.Parse(enumType, name));
					string old;
					if (!names.TryGetValue(id, out old) || Rank(name, types) > Rank(old, types))
					{
						names[id] = name;
					}
				}
			}
			s_kTypes = types;
			s_kNames = names;
		}

		private static int Rank(string name, Dictionary<string, Type> types)
		{
			if (types.ContainsKey(name))
			{
				return 2;
			}
			return name.StartsWith("GS_") || name.StartsWith("WS_") ? 1 : 0;
		}

		public static string GetName(int id)
		{
			Build();
			string name;
			return s_kNames.TryGetValue(id, out name) ? name : null;
		}

		public static int GetId(string name)
		{
			int id;
			if (int.TryParse(name, out id))
			{
				return id;
			}
			foreach (Type enumType in new Type[] { typeof(eGAME_PACKET_ID), typeof(eWORLD_PACKET_ID) })
			{
				if (Enum.IsDefined(enumType, name))
				{
					return Convert.ToInt32(Enum.Parse(enumType, name));
				}
			}
			throw new ArgumentException("no packet id named " + name);
		}

		public static Type GetType(string name)
		{
			Build();
			Type type;
			return s_kTypes.TryGetValue(name, out type) ? type : null;
		}

		// "name field=value ..." of a decoded packet
		public static string Describe(string name, object packet)
		{
			StringBuilder text = new StringBuilder(name);
			if (packet != null)
			{
				foreach (FieldInfo field in NkPacketSerializer.GetFields(packet.GetType()))
				{
					text.Append(' ').Append(field.Name).Append('=').Append(Format(field.GetValue(packet)));
				}
			}
			return text.ToString();
		}

		private static string Format(object value)
		{
			if (value == null)
			{
				return "null";
			}
			if (value is char[])
			{
				return Quote(TKString.NEWString((char[])value));
			}
			if (value is string)
			{
				return Quote((string)value);
			}
			if (value is IFormattable)
			{
				return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
			}
			if (value is bool)
			{
				return (bool)value ? "true" : "false";
			}
			IList list = value as IList;
			if (list != null)
			{
				List<string> items = new List<string>();
				foreach (object item in list)
				{
					items.Add(Format(item));
				}
				return "[" + string.Join(",", items.ToArray()) + "]";
			}
			string inner = Describe(string.Empty, value).Trim();
			return "{" + inner + "}";
		}

		private static string Quote(string text)
		{
			return text.IndexOf(' ') >= 0 || text.Length == 0 ? "\"" + text + "\"" : text;
		}

		// sets a field (or a.b.c path; a number in it is an element of an array or list, from 0) of a packet from its text
		public static void SetField(object packet, string path, string text)
		{
			object target = packet;
			string[] parts = path.Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				IList list = target as IList;
				int index = -1;
				FieldInfo field = null;
				Type type;
				if (list != null && int.TryParse(parts[i], out index))
				{
					type = list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0];
				}
				else
				{
					field = target.GetType().GetField(parts[i], BindingFlags.Public | BindingFlags.Instance);
					if (field == null)
					{
						throw new ArgumentException(target.GetType().Name + " has no field " + parts[i]);
					}
					type = field.FieldType;
				}
				object value = i == parts.Length - 1 ? Parse(type, text) : (field != null ? field.GetValue(target) : list[index]) ?? Activator.CreateInstance(type);
				if (field != null)
				{
					field.SetValue(target, value);
				}
				else
				{
					list[index] = value;
				}
				target = value;
			}
		}

		private static object Parse(Type type, string text)
		{
			if (type == typeof(string))
			{
				return text;
			}
			if (type == typeof(char[]))
			{
				return text.ToCharArray();
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, text);
			}
			if (type == typeof(bool))
			{
				return text == "1" || text.ToLowerInvariant() == "true";
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string[] items = text.Length == 0 ? new string[0] : text.Split(',');
				IList list = type.IsArray ? (IList)Array.CreateInstance(elementType, items.Length) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Length; i++)
				{
					if (type.IsArray)
					{
						list[i] = Parse(elementType, items[i]);
					}
					else
					{
						list.Add(Parse(elementType, items[i]));
					}
				}
				return list;
			}
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
