/*
 * Holds a JSON array as a list of nodes, grows the list when a write lands past its end, and
 * writes it out as compact or indented text.
 */
using System.Collections.Generic;
using System.Text;

namespace RentaZa.Util.SimpleJson
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        public override JSONNodeType Tag => JSONNodeType.Array;

        /// <summary>
        /// Out-of-range indices read as a placeholder that stores itself at that index when written into.
        /// Writing at or past the end appends (padding with nulls); a negative index appends.
        /// </summary>
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < _items.Count ? _items[index] : new JSONLazyCreator(this, index); }
            set
            {
                // A null value is stored as JSON null, so the list never holds a null reference.
                value = value ?? new JSONNull();
                if (index < 0)
                    index = _items.Count;
                // Example: with 2 items, writing index 5 adds nulls at 2, 3 and 4 and then appends
                // the value at 5.
                while (_items.Count < index)
                    _items.Add(new JSONNull());
                if (index == _items.Count)
                    _items.Add(value);
                else
                    _items[index] = value;
            }
        }

        public override IEnumerable<JSONNode> Values => _items;

        internal override void Write(StringBuilder sb, int level, int indent, JSONTextMode mode)
        {
            // An empty array is written as [] with no line break, even in indented mode.
            if (_items.Count == 0)
            {
                sb.Append("[]");
                return;
            }
            sb.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                // In indented mode each item starts on its own line one level deeper, and the
                // closing bracket goes back to the array's own level.
                NewLine(sb, level + 1, indent, mode);
                _items[i].Write(sb, level + 1, indent, mode);
            }
            NewLine(sb, level, indent, mode);
            sb.Append(']');
        }
    }
}
