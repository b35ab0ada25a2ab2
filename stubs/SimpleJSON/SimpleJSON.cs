// Stand-in for the SimpleJSON library: a JSON node tree (objects, arrays, strings, numbers, bools, null) with parsing and compact output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Imitates SimpleJSON: JSON.Parse turns System.Text.Json's tree into JSONObject, JSONArray,
    /// JSONString, JSONNumber, JSONBool and JSONNull nodes, and ToString writes them back as
    /// compact text; an absent key or index reads as a JSONMissing node that equals null.
    /// </summary>
    public static class JSON
    {
        // Throws on text that is not JSON.
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                return Convert(doc.RootElement);
            }
        }

        private static JSONNode Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    {
                        JSONObject obj = new JSONObject();
                        foreach (JsonProperty p in e.EnumerateObject())
                        {
                            obj.Add(p.Name, Convert(p.Value));
                        }
                        return obj;
                    }
                case JsonValueKind.Array:
                    {
                        JSONArray arr = new JSONArray();
                        foreach (JsonElement item in e.EnumerateArray())
                        {
                            arr.Add(Convert(item));
                        }
                        return arr;
                    }
                case JsonValueKind.String:
                    return new JSONString(e.GetString());
                case JsonValueKind.Number:
                    return new JSONNumber(e.GetDouble());
                case JsonValueKind.True:
                    return new JSONBool(true);
                case JsonValueKind.False:
                    return new JSONBool(false);
                default:
                    return new JSONNull();
            }
        }
    }

    public abstract class JSONNode
    {
        // The node's scalar text: a string's characters, a number's digits, "true"/"false".
        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        // A key that is not there reads as a node that equals null.
        public virtual JSONNode this[string key]
        {
            // The indexers only read here; in SimpleJSON they also set, and assigning to a missing
            // key adds it, which this stub cannot do.
            get { return new JSONMissing(); }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONMissing(); }
        }

        public int AsInt
        {
            get { return (int)AsDouble; }
        }

        public float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                {
                    return b;
                }
                // Falls back to the number, so "abc" and "0" both read false; SimpleJSON instead
                // counts any non-empty non-bool value as true.
                return AsDouble != 0.0;
            }
        }

        // Not an array: an empty array.
        public JSONArray AsArray
        {
            // SimpleJSON itself returns null here for a node that is not an array; this stub never
            // does.
            get { return this as JSONArray ?? new JSONArray(); }
        }

        internal double AsDouble
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return d;
                }
                return 0.0;
            }
        }

        internal virtual bool IsNull
        {
            get { return false; }
        }

        internal abstract void Write(StringBuilder sb);

        // Compact JSON text.
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // null, a JSON null and a missing key all equal null.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool aNull = a is null || a.IsNull;
            JSONNode bNode = b as JSONNode;
            bool bNull = b is null || (bNode is not null && bNode.IsNull);
            return aNull && bNull;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? new JSONNull() : new JSONString(s);
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNumber(n);
        }

        // A float keeps its shortest text, so 0.3f is written as 0.3 and reads back as the same float.
        public static implicit operator JSONNode(float n)
        {
            return new JSONNumber(double.Parse(n.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
        }

        public static implicit operator JSONNode(long n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(double n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(bool b)
        {
            return new JSONBool(b);
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public static implicit operator int(JSONNode d)
        {
            return d == null ? 0 : d.AsInt;
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONObject : JSONNode
    {
        /// <summary>
        /// There is no enumeration or Children here, unlike SimpleJSON, so callers reach items only
        /// by key or index.
        /// </summary>
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public override int Count
        {
            get { return items.Count; }
        }

        public override JSONNode this[string key]
        {
            get
            {
                int i = IndexOf(key);
                return i < 0 ? new JSONMissing() : items[i].Value;
            }
        }

        // An existing key is replaced in place.
        public void Add(string key, JSONNode item)
        {
            item = item ?? new JSONNull();
            int i = IndexOf(key);
            if (i < 0)
            {
                items.Add(new KeyValuePair<string, JSONNode>(key, item));
            }
            else
            {
                items[i] = new KeyValuePair<string, JSONNode>(key, item);
            }
        }

        private int IndexOf(string key)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Key == key)
                {
                    return i;
                }
            }
            return -1;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, items[i].Key);
                sb.Append(':');
                items[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override int Count
        {
            get { return items.Count; }
        }

        public override JSONNode this[int index]
        {
            get { return index < 0 || index >= items.Count ? new JSONMissing() : items[index]; }
        }

        public void Add(JSONNode item)
        {
            items.Add(item ?? new JSONNull());
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        private readonly string data;

        public JSONString(string data)
        {
            this.data = data;
        }

        public override string Value
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            WriteString(sb, data);
        }
    }

    public class JSONNumber : JSONNode
    {
        private readonly double data;

        public JSONNumber(double data)
        {
            this.data = data;
        }

        public override string Value
        {
            get { return data.ToString("R", CultureInfo.InvariantCulture); }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }

    public class JSONBool : JSONNode
    {
        private readonly bool data;

        public JSONBool(bool data)
        {
            this.data = data;
        }

        public override string Value
        {
            get { return data ? "true" : "false"; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }

    public class JSONNull : JSONNode
    {
        internal override bool IsNull
        {
            get { return true; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }

    // What reading a key or index that is not there gives: equal to null, empty value, written as null.
    internal sealed class JSONMissing : JSONNode
    {
        internal override bool IsNull
        {
            get { return true; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }
}
