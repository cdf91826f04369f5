/*
 * Holds a JSON object as keyed child nodes and writes it as text. Reading a missing key gives a
 * JSONLazyCreator tied to this object and key instead of adding an entry. Storing null stores a
 * JSONNull node.
 */
using System.Collections.Generic;
using System.Text;

namespace RentaZa.Util.SimpleJson
{
    public class JSONObject : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> _items = new OrderedDictionary<string, JSONNode>();

        public override JSONNodeType Tag => JSONNodeType.Object;

        /// <summary>Missing keys read as a placeholder that creates the entry when written into.</summary>
        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return _items.TryGetValue(key, out node) ? node : new JSONLazyCreator(this, key);
            }
            // Null becomes JSONNull so that Values and Write, which calls Write on each value,
            // never meet a null entry.
            set { _items[key] = value ?? new JSONNull(); }
        }

        public override IEnumerable<JSONNode> Values => _items.Values;

        public override void Add(string key, JSONNode item)
        {
            // Goes through the indexer, so a repeated key replaces its value instead of adding a
            // second entry.
            this[key] = item;
        }

        internal override void Write(StringBuilder sb, int level, int indent, JSONTextMode mode)
        {
            if (_items.Count == 0)
            {
                sb.Append("{}");
                return;
            }
            sb.Append('{');
            bool first = true;
            foreach (var kv in _items)
            {
                // A comma goes before every entry but the first, so no trailing comma is written.
                if (!first)
                    sb.Append(',');
                first = false;
                NewLine(sb, level + 1, indent, mode);
                WriteString(sb, kv.Key);
                sb.Append(mode == JSONTextMode.Indent ? ": " : ":");
                kv.Value.Write(sb, level + 1, indent, mode);
            }
            NewLine(sb, level, indent, mode);
            sb.Append('}');
        }
    }
}
