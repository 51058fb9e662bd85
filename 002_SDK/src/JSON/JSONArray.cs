/*
 * Wraps a Newtonsoft JArray for index reads and appends; every read goes through get, which throws
 * JSONException for an index outside 0..length()-1, and values convert through the JSONValue
 * helpers shared with JSONObject.
 */
using Newtonsoft.Json.Linq;

namespace Cyletix.JSON
{
	public class JSONArray
	{
		private JArray m_array;

		public JSONArray()
		{
			m_array = new JArray();
		}

		/// <summary>
		/// Shares the given JArray, so changes made through this wrapper show in the tree it came
		/// from.
		/// </summary>
		internal JSONArray(JArray jsonArray)
		{
			m_array = jsonArray;
		}

		internal JArray Token
		{
			get
			{
				return m_array;
			}
		}

		public int length()
		{
			return m_array.Count;
		}

		public string getString(int index)
		{
			return JSONValue.ToText(get(index));
		}

		public JSONObject getJSONObject(int index)
		{
			JObject value = get(index) as JObject;
			if (value == null)
			{
				throw new JSONException("JSONArray[" + index + "] is not a JSONObject.");
			}
			return new JSONObject(value);
		}

		public void addValue(object value)
		{
			m_array.Add(JSONValue.ToToken(value));
		}

		private JToken get(int index)
		{
			if (index < 0 || index >= m_array.Count)
			{
				throw new JSONException("JSONArray[" + index + "] not found.");
			}
			return m_array[index];
		}
	}
}
