// Stand-in for SimpleJSON (JSON.Parse, JSONNode tree): parsing is handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            // Newtonsoft's default date handling applies here, so a string that looks like an ISO
            // 8601 date becomes a DateTime, and its Value is the invariant DateTime text rather
            // than the string as written. SimpleJSON keeps string values as written.
            return JSONNode.FromToken(JToken.Parse(aJSON));
        }
    }

    /// <summary>
    /// This stub only reads, through a string key, Value and AsInt. Unlike SimpleJSON, it has no
    /// setters, integer indexer, Count, enumeration or other As* conversions, so the items of a
    /// JSONArray can't be read back.
    /// </summary>
    public abstract class JSONNode
    {
        /// A missing key gives a node that equals null (as in SimpleJSON).
        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(); }
        }

        public virtual string Value
        {
            get { return string.Empty; }
        }

        public int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }

        internal static JSONNode FromToken(JToken token)
        {
            JObject obj = token as JObject;
            if (obj != null)
            {
                JSONClass node = new JSONClass();
                foreach (JProperty property in obj.Properties())
                {
                    node.m_dict[property.Name] = FromToken(property.Value);
                }
                return node;
            }
            JArray array = token as JArray;
            if (array != null)
            {
                JSONArray node = new JSONArray();
                foreach (JToken item in array)
                {
                    node.m_list.Add(FromToken(item));
                }
                return node;
            }
            JValue value = (JValue)token;
            string text = value.Type == JTokenType.Null ? "null"
                : value.Type == JTokenType.Boolean ? ((bool)value.Value ? "true" : "false")
                : System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            return new JSONData(text);
        }

        internal static string Quote(string text)
        {
            return new JValue(text).ToString(Newtonsoft.Json.Formatting.None);
        }

        public static implicit operator string(JSONNode d)
        {
            return (d == null) ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator)
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class JSONClass : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> m_dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return m_dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator();
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<string, JSONNode> pair in m_dict)
            {
                if (sb.Length > 1)
                {
                    sb.Append(", ");
                }
                sb.Append(Quote(pair.Key)).Append(':').Append(pair.Value.ToString());
            }
            return sb.Append('}').ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> m_list = new List<JSONNode>();

        public override string ToString()
        {
            List<string> items = new List<string>();
            foreach (JSONNode node in m_list)
            {
                items.Add(node.ToString());
            }
            return "[" + string.Join(", ", items) + "]";
        }
    }

    public class JSONData : JSONNode
    {
        private readonly string m_data;

        public JSONData(string aData)
        {
            m_data = aData;
        }

        public override string Value
        {
            get { return m_data; }
        }

        public override string ToString()
        {
            return Quote(m_data);
        }
    }

    internal class JSONLazyCreator : JSONNode
    {
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
