// Stand-in for the SimpleJSON library: a JSON node tree; the text is parsed by System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return JSONNode.From(document.RootElement);
            }
        }
    }

    /// <summary>As itself: a JSON null or a missing entry, with an empty Value and missing entries below it.</summary>
    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return new JSONNode(); } }

        public virtual JSONNode this[string aKey] { get { return new JSONNode(); } set { } }

        public virtual string Value { get { return ""; } }

        public virtual int Count { get { return 0; } }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        /// <summary>The node as JSON text.</summary>
        public override string ToString()
        {
            return "null";
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s, true);
        }

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass o = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        o[p.Name] = From(p.Value);
                    }
                    return o;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        a.list.Add(From(item));
                    }
                    return a;
                case JsonValueKind.String:
                    return new JSONData(e.GetString(), true);
                case JsonValueKind.Null:
                    return new JSONNode();
                default:
                    return new JSONData(e.GetRawText(), false);
            }
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            // An index out of range gives a detached empty node here, where SimpleJSON gives a
            // lazy creator.
            get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONNode(); }
        }

        public override int Count { get { return list.Count; } }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= list.Count)
            {
                return null;
            }
            JSONNode removed = list[aIndex];
            list.RemoveAt(aIndex);
            return removed;
        }

        public override string ToString()
        {
            return "[" + string.Join(",", list.Select(n => n.ToString())) + "]";
        }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                // A missing key gives a fresh empty node that is not null and is not tied to this
                // object, so assigning through it changes nothing. SimpleJSON instead gives a lazy
                // creator, which compares equal to null and adds itself to the object when it is
                // written to.
                return dict.TryGetValue(aKey, out node) ? node : new JSONNode();
            }
            set { dict[aKey] = value ?? new JSONNode(); }
        }

        public override int Count { get { return dict.Count; } }

        public override string ToString()
        {
            return "{" + string.Join(",", dict.Select(p => JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString())) + "}";
        }
    }

    /// <summary>A string, number or boolean; Value is its text.</summary>
    public class JSONData : JSONNode
    {
        readonly string value;
        readonly bool quoted;

        internal JSONData(string value, bool quoted)
        {
            this.value = value;
            this.quoted = quoted;
        }

        public override string Value { get { return value; } }

        public override string ToString()
        {
            return quoted ? JsonSerializer.Serialize(value) : value;
        }
    }
}
