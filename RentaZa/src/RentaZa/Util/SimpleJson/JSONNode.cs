/*
 * Implements a small JSON document model together with its parser. Parse turns text into string,
 * number, bool, null, array and object nodes. Reads through the indexers and the As and Value
 * accessors fall back to defaults instead of throwing. Writes along a missing path go through
 * JSONLazyCreator, which creates each missing container and links it to its parent only when
 * something is actually written. Every node writes itself into a shared StringBuilder, and NewLine
 * adds line breaks and indentation only in indented mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RentaZa.Util.SimpleJson
{
    /// <summary>
    /// Minimal JSON DOM. Reading a missing key or index never throws: it yields a placeholder node
    /// that reads as null/0/empty, and that creates the missing objects and arrays when written into.
    /// </summary>
    public abstract class JSONNode
    {
        /// <summary>
        /// Missing nodes report None until they are written into, which is how a caller can tell an
        /// absent key from an explicit null (NullValue).
        /// </summary>
        public abstract JSONNodeType Tag { get; }

        /// <summary>
        /// On this base class, reading any key gives a detached placeholder and writing is ignored.
        /// A leaf such as a string therefore silently drops keys assigned to it.
        /// </summary>
        public virtual JSONNode this[string key]
        {
            get { return new JSONLazyCreator(this, key); }
            set { }
        }

        /// <summary>
        /// This is the index version of the same rule. Only JSONArray overrides it to store values,
        /// and the lazy creator overrides it to forward them.
        /// </summary>
        public virtual JSONNode this[int index]
        {
            get { return new JSONLazyCreator(this, index); }
            set { }
        }

        /// <summary>The array itself, or an empty, unattached array if this node is not an array.</summary>
        public virtual JSONArray AsArray
        {
            get { return this as JSONArray ?? new JSONArray(); }
        }

        public virtual IEnumerable<JSONNode> Values
        {
            get { return Array.Empty<JSONNode>(); }
        }

        /// <summary>
        /// Parses Value as an invariant-culture double and truncates it toward zero. "3.9" gives 3,
        /// "-2.5" gives -2 and "1e3" gives 1000; null or text that is not a number gives 0.
        /// </summary>
        public virtual int AsInt
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        /// <summary>Text of a leaf; null for null, objects, arrays and missing nodes.</summary>
        internal virtual string Value
        {
            get { return null; }
        }

        /// <summary>
        /// On this base class the call does nothing, so only node types that override it can take
        /// keyed children.
        /// </summary>
        public virtual void Add(string key, JSONNode item)
        {
        }

        /// <summary>
        /// The whole text must be exactly one value apart from whitespace. Anything else throws a
        /// FormatException that names the position.
        /// </summary>
        public static JSONNode Parse(string json)
        {
            return new JSONParser(json).ParseDocument();
        }

        /// <summary>
        /// Compact mode adds no whitespace between tokens.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb, 0, 0, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// Puts each nested element on its own line after a CRLF, indented by indent spaces for
        /// each level.
        /// </summary>
        public string ToString(int indent)
        {
            var sb = new StringBuilder();
            Write(sb, 0, indent, JSONTextMode.Indent);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb, int level, int indent, JSONTextMode mode);

        /// <summary>
        /// Example: in indented mode, level 2 with indent 4 appends CRLF and then 8 spaces.
        /// </summary>
        internal static void NewLine(StringBuilder sb, int level, int indent, JSONTextMode mode)
        {
            if (mode == JSONTextMode.Indent)
                sb.Append("\r\n").Append(' ', level * indent);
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
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// A null string becomes a JSONNull node rather than a null reference, so assigning null
        /// stores JSON null.
        /// </summary>
        public static implicit operator JSONNode(string s)
        {
            return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
        }

        /// <summary>
        /// Integers are kept as a double inside JSONNumber.
        /// </summary>
        public static implicit operator JSONNode(int n)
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

        /// <summary>
        /// Gives null for a null node and for containers. A number gives its round-trip text and a
        /// bool gives true or false.
        /// </summary>
        public static explicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        /// <summary>
        /// Gives 0 for a null reference; otherwise it is the same as AsInt.
        /// </summary>
        public static explicit operator int(JSONNode node)
        {
            return node == null ? 0 : node.AsInt;
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            return JSONNode.Parse(json);
        }
    }

    /// <summary>
    /// Value is the raw, unescaped text. Escaping happens only in Write.
    /// </summary>
    internal sealed class JSONString : JSONNode
    {
        private readonly string _value;

        public JSONString(string value)
        {
            _value = value;
        }

        public override JSONNodeType Tag => JSONNodeType.String;
        internal override string Value => _value;

        internal override void Write(StringBuilder sb, int level, int indent, JSONTextMode mode)
        {
            WriteString(sb, _value);
        }
    }

    internal sealed class JSONNumber : JSONNode
    {
        /// <summary>
        /// Every number is stored as a double, so integers larger than 2^53 lose precision.
        /// </summary>
        private readonly double _value;

        public JSONNumber(double value)
        {
            _value = value;
        }

        public override JSONNodeType Tag => JSONNodeType.Number;
        /// <summary>
        /// Casts the stored double directly instead of parsing text.
        /// </summary>
        public override int AsInt => (int)_value;
        /// <summary>
        /// The "R" format with the invariant culture gives text that parses back to the same
        /// double; 2.5 gives "2.5".
        /// </summary>
        internal override string Value => _value.ToString("R", CultureInfo.InvariantCulture);

        internal override void Write(StringBuilder sb, int level, int indent, JSONTextMode mode)
        {
            // NaN and the infinities have no JSON form, so they are written as null.
            sb.Append(double.IsFinite(_value) ? Value : "null");
        }
    }

    internal sealed class JSONBool : JSONNode
    {
        private readonly bool _value;

        public JSONBool(bool value)
        {
            _value = value;
        }

        public override JSONNodeType Tag => JSONNodeType.Boolean;
        /// <summary>
        /// An override is needed here: the base AsInt would parse "true" as a double, fail, and
        /// give 0.
        /// </summary>
        public override int AsInt => _value ? 1 : 0;
        internal override string Value => _value ? "true" : "false";

        internal override void Write(StringBuilder sb, int level, int indent, JSONTextMode mode)
        {
            sb.Append(Value);
        }
    }

    internal sealed class JSONNull : JSONNode
    {
        /// <summary>
        /// Value stays null through the base class, so AsInt gives 0 and the string cast gives
        /// null.
        /// </summary>
        public override JSONNodeType Tag => JSONNodeType.NullValue;

        internal override void Write(StringBuilder sb, int level, int indent, JSONTextMode mode)
        {
            sb.Append("null");
        }
    }

    /// <summary>
    /// Stands for a missing key or index of <c>_parent</c>. Reads as missing; the first write creates an object
    /// (string index) or array (int index), stores it in the parent (itself created on demand) and then forwards to it.
    /// </summary>
    internal sealed class JSONLazyCreator : JSONNode
    {
        /// <summary>
        /// This is the node the missing slot belongs to. It may itself be a lazy creator, so one
        /// write can create a whole chain of containers.
        /// </summary>
        private readonly JSONNode _parent;
        /// <summary>
        /// Tells which constructor was used, which decides whether _key or _index names the slot.
        /// The unused one keeps its default.
        /// </summary>
        private readonly bool _byKey;
        private readonly string _key;
        private readonly int _index;
        /// <summary>
        /// Stays null until the first write. After that, every read and write is forwarded to this
        /// node.
        /// </summary>
        private JSONNode _created;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            _parent = parent;
            _byKey = true;
            _key = key;
        }

        public JSONLazyCreator(JSONNode parent, int index)
        {
            _parent = parent;
            _index = index;
        }

        /// <summary>
        /// Example: on an empty array, arr[3]["x"] = 1 gets a creator for index 3. The key write
        /// creates an object, stores it at arr[3] (the array pads indices 0 to 2 with nulls), and
        /// then sets "x" on that object. Only the first write picks the node; a later write of the
        /// other kind is forwarded to the node created first.
        /// </summary>
        private JSONNode Materialize(JSONNode node)
        {
            if (_created == null)
            {
                _created = node;
                if (_byKey)
                    _parent[_key] = node;
                else
                    _parent[_index] = node;
            }
            return _created;
        }

        /// <summary>
        /// Reports None until the first write, then reports the created node's tag.
        /// </summary>
        public override JSONNodeType Tag => _created == null ? JSONNodeType.None : _created.Tag;

        public override JSONNode this[string key]
        {
            // Before creation, reading deeper gives another creator that hangs off this one. A
            // write at the end of a chain like n["a"]["b"] therefore creates every level.
            get { return _created == null ? new JSONLazyCreator(this, key) : _created[key]; }
            set { Materialize(new JSONObject())[key] = value; }
        }

        public override JSONNode this[int index]
        {
            get { return _created == null ? new JSONLazyCreator(this, index) : _created[index]; }
            set { Materialize(new JSONArray())[index] = value; }
        }

        /// <summary>
        /// Before creation, these reads give an empty unattached array, no values, 0 and null.
        /// After creation they are forwarded to the created node.
        /// </summary>
        public override JSONArray AsArray => _created == null ? new JSONArray() : _created.AsArray;
        public override IEnumerable<JSONNode> Values => _created == null ? Array.Empty<JSONNode>() : _created.Values;
        public override int AsInt => _created == null ? 0 : _created.AsInt;
        internal override string Value => _created == null ? null : _created.Value;

        public override void Add(string key, JSONNode item)
        {
            // Add counts as a write, so it creates an object in the parent first.
            Materialize(new JSONObject()).Add(key, item);
        }

        /// <summary>
        /// A slot that was never written is written as null, so the output is still valid JSON.
        /// </summary>
        internal override void Write(StringBuilder sb, int level, int indent, JSONTextMode mode)
        {
            if (_created == null)
                sb.Append("null");
            else
                _created.Write(sb, level, indent, mode);
        }
    }

    /// <summary>
    /// A recursive-descent parser over the whole string. _pos always points at the next character
    /// not yet consumed.
    /// </summary>
    internal sealed class JSONParser
    {
        private readonly string _text;
        private int _pos;

        public JSONParser(string text)
        {
            _text = text ?? throw new ArgumentNullException(nameof(text));
        }

        public JSONNode ParseDocument()
        {
            var result = ParseValue();
            SkipWhitespace();
            // Only whitespace may follow the value. For "1 2" parsing stops after 1, and the error
            // is reported at position 2.
            if (_pos < _text.Length)
                throw Error("unexpected trailing characters");
            return result;
        }

        private FormatException Error(string message)
        {
            return new FormatException("Invalid JSON at position " + _pos + ": " + message);
        }

        private void SkipWhitespace()
        {
            // U+FEFF is skipped anywhere between tokens, not only at the start of the text.
            while (_pos < _text.Length && (_text[_pos] == ' ' || _text[_pos] == '\t' || _text[_pos] == '\n' || _text[_pos] == '\r' || _text[_pos] == '\uFEFF'))
                _pos++;
        }

        /// <summary>
        /// Skips whitespace first and throws at the end of the text, so callers can read
        /// _text[_pos] without checking the bounds.
        /// </summary>
        private char Peek()
        {
            SkipWhitespace();
            if (_pos >= _text.Length)
                throw Error("unexpected end of input");
            return _text[_pos];
        }

        private void Expect(char c)
        {
            if (Peek() != c)
                throw Error("expected '" + c + "'");
            _pos++;
        }

        private JSONNode ParseValue()
        {
            // Chooses what to parse from the first character. A number that starts with '+' or '.'
            // fails here.
            char c = Peek();
            switch (c)
            {
                case '{': return ParseObject();
                case '[': return ParseArray();
                case '"': return new JSONString(ParseString());
                case 't': return ParseLiteral("true", new JSONBool(true));
                case 'f': return ParseLiteral("false", new JSONBool(false));
                case 'n': return ParseLiteral("null", new JSONNull());
                default:
                    if (c == '-' || (c >= '0' && c <= '9'))
                        return ParseNumber();
                    throw Error("unexpected character '" + c + "'");
            }
        }

        private JSONNode ParseLiteral(string literal, JSONNode node)
        {
            // Compares only as many characters as are left, so a short "tru" at the end fails.
            // "trueish" matches "true" here, and then fails on 'i' at the next separator check.
            if (string.CompareOrdinal(_text, _pos, literal, 0, literal.Length) != 0)
                throw Error("expected " + literal);
            _pos += literal.Length;
            return node;
        }

        private JSONObject ParseObject()
        {
            var obj = new JSONObject();
            Expect('{');
            if (Peek() == '}')
            {
                _pos++;
                return obj;
            }
            while (true)
            {
                // Object keys must be quoted strings; bare words are rejected.
                if (Peek() != '"')
                    throw Error("expected a string key");
                string key = ParseString();
                Expect(':');
                obj[key] = ParseValue();
                // The separator is consumed before it is checked, so a bad separator is reported
                // one position past it.
                char c = Peek();
                _pos++;
                if (c == '}')
                    return obj;
                if (c != ',')
                    throw Error("expected ',' or '}'");
            }
        }

        private JSONArray ParseArray()
        {
            var arr = new JSONArray();
            Expect('[');
            if (Peek() == ']')
            {
                _pos++;
                return arr;
            }
            while (true)
            {
                // Index -1 makes the array indexer append, so the values keep their order in the
                // text.
                arr[-1] = ParseValue();
                char c = Peek();
                _pos++;
                if (c == ']')
                    return arr;
                if (c != ',')
                    throw Error("expected ',' or ']'");
            }
        }

        /// <summary>
        /// Called with _pos on the opening quote. Unescaped control characters inside the string
        /// are kept as they are.
        /// </summary>
        private string ParseString()
        {
            _pos++; // opening quote
            var sb = new StringBuilder();
            while (true)
            {
                if (_pos >= _text.Length)
                    throw Error("unterminated string");
                char c = _text[_pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (_pos >= _text.Length)
                    throw Error("unterminated string");
                char e = _text[_pos++];
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        // Takes exactly four hex digits with no sign or prefix. A surrogate pair
                        // comes in as two escapes, each appended as one char, so the two halves
                        // join up again in the result.
                        if (_pos + 4 > _text.Length || !int.TryParse(_text.AsSpan(_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw Error("invalid \\u escape");
                        sb.Append((char)code);
                        _pos += 4;
                        break;
                    default:
                        throw Error("invalid escape '\\" + e + "'");
                }
            }
        }

        /// <summary>
        /// Example traces: "1.5e+3" gives 1500. "1." fails because the fraction has no digits, "1e"
        /// fails on the empty exponent and a lone "-" fails with no digits at all.
        /// </summary>
        private JSONNode ParseNumber()
        {
            int start = _pos;
            if (_text[_pos] == '-')
                _pos++;
            int digits = SkipDigits();
            if (_pos < _text.Length && _text[_pos] == '.')
            {
                _pos++;
                digits = SkipDigits();
            }
            // The exponent is looked at only when the digits just before it exist, so "1.e5" stops
            // at the empty fraction.
            if (digits > 0 && _pos < _text.Length && (_text[_pos] == 'e' || _text[_pos] == 'E'))
            {
                _pos++;
                if (_pos < _text.Length && (_text[_pos] == '+' || _text[_pos] == '-'))
                    _pos++;
                digits = SkipDigits();
            }
            if (digits == 0)
                throw Error("invalid number");
            return new JSONNumber(double.Parse(_text.AsSpan(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns how many digits were skipped. The caller treats 0 as a missing part of the
        /// number.
        /// </summary>
        private int SkipDigits()
        {
            int start = _pos;
            while (_pos < _text.Length && _text[_pos] >= '0' && _text[_pos] <= '9')
                _pos++;
            return _pos - start;
        }
    }
}
