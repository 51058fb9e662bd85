/*
 * Wraps a Newtonsoft JObject behind named getters and put. Every getter goes through get, which
 * throws JSONException when the key is missing, and then converts the token with JSONValue, which
 * also turns put values into tokens. Nested objects and arrays come back as new wrappers around
 * the same tokens, so edits through them change this object too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyletix.JSON
{
	public class JSONObject
	{
		private JObject m_object;

		public JSONObject()
		{
			m_object = new JObject();
		}

		/// <summary>
		/// Parse failures that are JsonException are rethrown as JSONException keeping only the
		/// message.
		/// </summary>
		public JSONObject(string json)
		{
			try
			{
				m_object = JObject.Parse(json);
			}
			catch (JsonException ex)
			{
				throw new JSONException(ex.Message);
			}
		}

		/// <summary>
		/// Each entry goes through put, so a null value becomes JSON null and a nested
		/// Dictionary&lt;string, object&gt; becomes a nested object.
		/// </summary>
		public JSONObject(Dictionary<string, object> map)
		{
			m_object = new JObject();
			foreach (KeyValuePair<string, object> entry in map)
			{
				put(entry.Key, entry.Value);
			}
		}

		internal JSONObject(JObject jsonObject)
		{
			m_object = jsonObject;
		}

		internal JObject Token
		{
			get
			{
				return m_object;
			}
		}

		public bool has(string key)
		{
			return m_object.ContainsKey(key);
		}

		public bool ContainsKey(string key)
		{
			return m_object.ContainsKey(key);
		}

		public IList<string> getKeySet()
		{
			List<string> keys = new List<string>();
			foreach (JProperty property in m_object.Properties())
			{
				keys.Add(property.Name);
			}
			return keys;
		}

		public object getObject(string key)
		{
			return JSONValue.ToObject(get(key));
		}

		/// <summary>
		/// JSON null gives null, an object or array gives its compact JSON text, and numbers are
		/// formatted in the invariant culture, so 1.5 gives "1.5" in any locale.
		/// </summary>
		public string getString(string key)
		{
			return JSONValue.ToText(get(key));
		}

		/// <summary>
		/// Accepts a JSON boolean or a string "true"/"false" in any case, such as "TRUE"; a number
		/// such as 1 throws JSONException.
		/// </summary>
		public bool getBool(string key)
		{
			return JSONValue.ToBool(get(key), key);
		}

		public JSONObject getJSONObject(string key)
		{
			JObject value = get(key) as JObject;
			if (value == null)
			{
				throw new JSONException("JSONObject[" + key + "] is not a JSONObject.");
			}
			return new JSONObject(value);
		}

		public JSONArray getJSONArray(string key)
		{
			JArray value = get(key) as JArray;
			if (value == null)
			{
				throw new JSONException("JSONObject[" + key + "] is not a JSONArray.");
			}
			return new JSONArray(value);
		}

		/// <summary>
		/// Replaces any value already under key.
		/// </summary>
		public void put(string key, object value)
		{
			m_object[key] = JSONValue.ToToken(value);
		}

		/// <summary>
		/// Formatting.None writes no whitespace, for example {"a":1,"b":[2]}.
		/// </summary>
		public string convertToString()
		{
			return m_object.ToString(Formatting.None);
		}

		public override string ToString()
		{
			return convertToString();
		}

		private JToken get(string key)
		{
			JToken value;
			if (!m_object.TryGetValue(key, out value))
			{
				throw new JSONException("JSONObject[" + key + "] not found.");
			}
			return value;
		}
	}

	/// <summary>
	/// Conversions between plain values, the wrappers and Newtonsoft tokens, used by both
	/// JSONObject and JSONArray.
	/// </summary>
	internal static class JSONValue
	{
		public static JToken ToToken(object value)
		{
			if (value == null)
			{
				return JValue.CreateNull();
			}
			// A wrapper is stored as its own token rather than serialized.
			if (value is JSONObject)
			{
				return ((JSONObject)value).Token;
			}
			if (value is JSONArray)
			{
				return ((JSONArray)value).Token;
			}
			if (value is Dictionary<string, object>)
			{
				return new JSONObject((Dictionary<string, object>)value).Token;
			}
			// Any other value is serialized by Newtonsoft's default serializer.
			return JToken.FromObject(value);
		}

		public static object ToObject(JToken token)
		{
			if (token is JObject)
			{
				return new JSONObject((JObject)token);
			}
			if (token is JArray)
			{
				return new JSONArray((JArray)token);
			}
			// Primitive tokens give their raw value: a parsed integer such as 3 comes back as a
			// long, JSON null as null.
			return ((JValue)token).Value;
		}

		public static string ToText(JToken token)
		{
			JValue value = token as JValue;
			if (value == null)
			{
				return token.ToString(Formatting.None);
			}
			if (value.Value == null)
			{
				return null;
			}
			return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// index only names the entry in the error message.
		/// </summary>
		public static bool ToBool(JToken token, object index)
		{
			JValue value = token as JValue;
			if (value != null)
			{
				if (value.Value is bool)
				{
					return (bool)value.Value;
				}
				string text = value.Value as string;
				if (text != null && (text.ToLower() == "true" || text.ToLower() == "false"))
				{
					return text.ToLower() == "true";
				}
			}
			throw new JSONException("JSON[" + index + "] is not a Boolean.");
		}
	}
}
