// Stand-in for the SimpleJSON library's JSONNode (old JSONClass/JSONData-era API, as extended by the studio).
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        /// <summary>
        /// Indexing a node that is neither an array nor an object gives a lazy creator in this
        /// stub, which compares equal to null but can still be read; SimpleJSON returns null
        /// itself, so reading through it there throws.
        /// </summary>
        public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { } }

        public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual void Add(JSONNode aItem) { Add("", aItem); }

        public virtual JSONNode Remove(string aKey) { return null; }

        public virtual JSONNode Remove(int aIndex) { return null; }

        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public virtual IEnumerable<string> Keys { get { yield break; } }

        public virtual int AsInt
        {
            get
            {
                var text = Value;
                int i;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                double d;
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
            set { }
        }

        public virtual long AsLong
        {
            get
            {
                var text = Value;
                long l;
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
                double d;
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0L;
            }
            set { }
        }

        public virtual float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
            set { }
        }

        public virtual double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0d;
            }
            set { }
        }

        public virtual decimal AsDecimal
        {
            get
            {
                decimal m;
                return decimal.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out m) ? m : 0m;
            }
            set { }
        }

        public virtual bool AsBool
        {
            get
            {
                var text = Value;
                bool b;
                if (bool.TryParse(text, out b)) return b;
                double d;
                // A numeric text such as "0" gives false in this stub, whereas SimpleJSON's AsBool
                // returns true for any non-empty text that bool.TryParse rejects.
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0;
                return !string.IsNullOrEmpty(text);
            }
            set { }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } set { } }

        public virtual JSONClass AsObject { get { return this as JSONClass; } set { } }

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        public static JSONNode Parse(string aJSON)
        {
            return JSONParser.Parse(aJSON);
        }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator JSONNode(int n) { return new JSONData(n); }
        public static implicit operator JSONNode(long n) { return new JSONData(n); }
        public static implicit operator JSONNode(float n) { return new JSONData(n); }
        public static implicit operator JSONNode(double n) { return new JSONData(n); }
        public static implicit operator JSONNode(bool b) { return new JSONData(b); }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator) return true;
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

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
