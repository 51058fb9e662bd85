/*
 * Turns packet objects into body bytes and back by reflection over their public instance fields.
 * Serialize hands the object to Write, which recurses through enums, primitives, text, arrays,
 * lists and nested structs; MakePacket then puts a PacketHeader in front. Read walks the same
 * types against a buffer bounded by end and reports false when the data runs out, keeping whatever
 * was read. Write and Read share the per-type field list from GetFields, so both sides see fields
 * in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace PROTOCOL
{
	// The one wire format of the game protocol, the same both ways:
	// a PacketHeader (size, type, sequence) then the packet's public fields in declaration order,
	// little endian: bool/byte 1, short/char 2, int/float 4, long/double 8, enums as their base type,
	// strings and char[] as an int count of UTF-8 bytes then the bytes (char[] ends at its first '\0'),
	// other arrays and lists as an int count then the elements, nested structs field by field.
	public static class NkPacketSerializer
	{
		/// <summary>
		/// Field lists per type, filled on first use and shared by Write and Read; the lock guards
		/// it against concurrent callers.
		/// </summary>
		private static readonly Dictionary<Type, FieldInfo[]> s_kFields = new Dictionary<Type, FieldInfo[]>();

		public static FieldInfo[] GetFields(Type type)
		{
			lock (s_kFields)
			{
				FieldInfo[] fields;
				if (!s_kFields.TryGetValue(type, out fields))
				{
					fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
					// Reflection does not promise any field order, so the fields are sorted by
					// metadata token to follow declaration order, which the wire format depends
					// on.
					Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
					s_kFields[type] = fields;
				}
				return fields;
			}
		}

		public static byte[] Serialize(object packet)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// A null packet gives an empty body, so MakePacket sends a header alone of
			// PacketHeader.SIZE bytes.
			if (packet != null)
			{
				Write(writer, packet.GetType(), packet);
			}
			writer.Flush();
			return stream.ToArray();
		}

		// header + body of one packet
		public static byte[] MakePacket(int type, long sequence, byte[] body)
		{
			byte[] data = new byte[PacketHeader.SIZE + body.Length];
			PacketHeader header = new PacketHeader();
			// The size counts the header too: an 8-byte body gives 16 + 8 = 24.
			header.size = data.Length;
			header.type = type;
			header.sequence = sequence;
			header.Write(data, 0);
			Buffer.BlockCopy(body, 0, data, PacketHeader.SIZE, body.Length);
			return data;
		}

		private static void Write(BinaryWriter writer, Type type, object value)
		{
			if (type.IsEnum)
			{
				type = Enum.GetUnderlyingType(type);
				// An enum is written as its base type, so an int-based enum takes 4 bytes.
				value = Convert.ChangeType(value, type);
			}
			if (type == typeof(bool)) { writer.Write((bool)value); }
			else if (type == typeof(byte)) { writer.Write((byte)value); }
			else if (type == typeof(sbyte)) { writer.Write((sbyte)value); }
			else if (type == typeof(short)) { writer.Write((short)value); }
			else if (type == typeof(ushort)) { writer.Write((ushort)value); }
			else if (type == typeof(char)) { writer.Write((ushort)(char)value); }
			else if (type == typeof(int)) { writer.Write((int)value); }
			else if (type == typeof(uint)) { writer.Write((uint)value); }
			else if (type == typeof(long)) { writer.Write((long)value); }
			else if (type == typeof(ulong)) { writer.Write((ulong)value); }
			else if (type == typeof(float)) { writer.Write((float)value); }
			else if (type == typeof(double)) { writer.Write((double)value); }
			else if (type == typeof(string) || type == typeof(char[]))
			{
				// A null string is written as a count of 0 and no bytes.
				string text = type == typeof(string) ? (string)value : TKString.NEWString((char[])value);
				byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
				writer.Write(bytes.Length);
				writer.Write(bytes);
			}
			else if (type.IsArray || IsList(type))
			{
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)value;
				int count = list == null ? 0 : list.Count;
				writer.Write(count);
				for (int i = 0; i < count; i++)
				{
					// A null element is written as a newly created default instance, so the reader
					// finds as many elements as the count says.
					Write(writer, elementType, list[i] ?? Activator.CreateInstance(elementType));
				}
			}
			else
			{
				if (value == null)
				{
					// A null nested struct is written with default values, so its fields still
					// take their bytes.
					value = Activator.CreateInstance(type);
				}
				foreach (FieldInfo field in GetFields(type))
				{
					Write(writer, field.FieldType, field.GetValue(value));
				}
			}
		}

		private static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		// Reads one value of the type at pos (up to end); a value cut off by the end keeps its default.
		// Returns false when the data ran out.
		public static bool Read(byte[] data, ref int pos, int end, Type type, ref object value)
		{
			Type baseType = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
			if (baseType.IsPrimitive)
			{
				int size = PrimitiveSize(baseType);
				if (pos + size > end)
				{
					// Moving pos to end makes every later read fail too, instead of reading past
					// the data.
					pos = end;
					return false;
				}
				object number = ReadPrimitive(data, pos, baseType);
				pos += size;
				value = type.IsEnum ? Enum.ToObject(type, number) : number;
				return true;
			}
			if (type == typeof(string) || type == typeof(char[]))
			{
				if (pos + 4 > end)
				{
					pos = end;
					return false;
				}
				int length = BitConverter.ToInt32(data, pos);
				pos += 4;
				// For example, a length of 10 with 6 bytes left reads those 6 bytes and returns
				// false; a negative length reads everything that is left.
				bool whole = length >= 0 && pos + length <= end;
				int take = whole ? length : Math.Max(0, end - pos);
				string text = Encoding.UTF8.GetString(data, pos, take);
				pos += take;
				value = type == typeof(string) ? (object)text : text.ToCharArray();
				return whole;
			}
			if (type.IsArray || IsList(type))
			{
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				if (pos + 4 > end)
				{
					pos = end;
					return false;
				}
				int count = BitConverter.ToInt32(data, pos);
				pos += 4;
				// Array elements are collected in an ArrayList first, because the final typed
				// array can only be created once the count actually read is known.
				IList list = type.IsArray ? (IList)new ArrayList() : (IList)Activator.CreateInstance(type);
				bool whole = true;
				for (int i = 0; i < count && whole; i++)
				{
					// Strings and arrays have no parameterless constructor, so they start as null;
					// Read builds them itself.
					object element = elementType.IsArray || elementType == typeof(string) ? null : Activator.CreateInstance(elementType);
					int before = pos;
					whole = Read(data, ref pos, end, elementType, ref element);
					// A cut-off element that consumed some bytes is kept with its defaults; one
					// that consumed nothing is dropped.
					if (whole || pos > before)
					{
						list.Add(element);
					}
				}
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(elementType, list.Count);
					list.CopyTo(array, 0);
					value = array;
				}
				else
				{
					value = list;
				}
				// A negative count reads no elements and returns false, because the list's 0
				// elements do not match the count.
				return whole && list.Count == count;
			}
			if (value == null)
			{
				value = Activator.CreateInstance(type);
			}
			foreach (FieldInfo field in GetFields(type))
			{
				object fieldValue = field.GetValue(value);
				// Other null fields get a default instance, so the nested Read fills that object's
				// fields.
				if (fieldValue == null && !field.FieldType.IsArray && field.FieldType != typeof(string))
				{
					fieldValue = Activator.CreateInstance(field.FieldType);
				}
				bool whole = Read(data, ref pos, end, field.FieldType, ref fieldValue);
				// The field is set even when it was cut off, so its partly read value stays in the
				// packet.
				field.SetValue(value, fieldValue);
				if (!whole)
				{
					return false;
				}
			}
			return true;
		}

		private static int PrimitiveSize(Type type)
		{
			if (type == typeof(bool) || type == typeof(byte) || type == typeof(sbyte)) { return 1; }
			if (type == typeof(short) || type == typeof(ushort) || type == typeof(char)) { return 2; }
			if (type == typeof(int) || type == typeof(uint) || type == typeof(float)) { return 4; }
			// Every other primitive here is long, ulong or double, each 8 bytes.
			return 8;
		}

		private static object ReadPrimitive(byte[] data, int pos, Type type)
		{
			if (type == typeof(bool)) { return data[pos] != 0; }
			if (type == typeof(byte)) { return data[pos]; }
			if (type == typeof(sbyte)) { return (sbyte)data[pos]; }
			if (type == typeof(short)) { return BitConverter.ToInt16(data, pos); }
			if (type == typeof(ushort)) { return BitConverter.ToUInt16(data, pos); }
			if (type == typeof(char)) { return (char)BitConverter.ToUInt16(data, pos); }
			if (type == typeof(int)) { return BitConverter.ToInt32(data, pos); }
			if (type == typeof(uint)) { return BitConverter.ToUInt32(data, pos); }
			if (type == typeof(float)) { return BitConverter.ToSingle(data, pos); }
			if (type == typeof(long)) { return BitConverter.ToInt64(data, pos); }
			if (type == typeof(ulong)) { return BitConverter.ToUInt64(data, pos); }
			return BitConverter.ToDouble(data, pos);
		}
	}
}
