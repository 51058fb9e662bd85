/*
 * Deep-copies packet objects. Copy stores a clone of each field that NkPacketSerializer.GetFields
 * lists. Clone recurses through arrays, lists and nested objects, so the copy shares no changeable
 * object with its source.
 */
using System;
using System.Collections;
using System.Reflection;

namespace PROTOCOL
{
	// Copies a packet struct into another of its type, arrays and nested structs included (value semantics of the structs).
	public static class PacketCopy
	{
		public static void Copy(object from, object to)
		{
			foreach (FieldInfo field in NkPacketSerializer.GetFields(from.GetType()))
			{
				field.SetValue(to, Clone(field.GetValue(from)));
			}
		}

		private static object Clone(object value)
		{
			// Null, strings, primitives and enums go across unchanged. A string cannot be changed,
			// so sharing it is harmless.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(Clone(array.GetValue(i)), i);
				}
				return copy;
			}
			IList list = value as IList;
			// Lists and nested objects need a parameterless constructor, or
			// Activator.CreateInstance throws.
			object result = Activator.CreateInstance(value.GetType());
			if (list != null)
			{
				foreach (object item in list)
				{
					((IList)result).Add(Clone(item));
				}
				return result;
			}
			Copy(value, result);
			return result;
		}
	}
}
