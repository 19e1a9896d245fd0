// Stand-in for the SimpleJSON library's JSONLazyCreator: a missing key or index that equals null and creates itself in its parent when assigned.
using System.Text;

namespace SimpleJSON
{
    internal class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode m_Node;
        private readonly string m_Key;
        private JSONNode m_Created;

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        private T Set<T>(T aVal) where T : JSONNode
        {
            if (m_Key == null) m_Node.Add(aVal);
            else m_Node.Add(m_Key, aVal);
            m_Created = aVal;
            return aVal;
        }

        private T Container<T>() where T : JSONNode, new()
        {
            return m_Created as T ?? Set(new T());
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, null); }
            set { Container<JSONArray>().Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Container<JSONClass>().Add(aKey, value); }
        }

        public override string Value { get { return ""; } set { Set(new JSONData(value)); } }

        public override void Add(JSONNode aItem) { Container<JSONArray>().Add(aItem); }

        public override void Add(string aKey, JSONNode aItem) { Container<JSONClass>().Add(aKey, aItem); }

        /// <summary>
        /// Reading a number or bool here only returns the default in this stub, while SimpleJSON's
        /// lazy creator also adds that default to the parent under the missing key.
        /// </summary>
        public override int AsInt { get { return 0; } set { Set(new JSONData(value)); } }
        public override long AsLong { get { return 0L; } set { Set(new JSONData(value)); } }
        public override float AsFloat { get { return 0f; } set { Set(new JSONData(value)); } }
        public override double AsDouble { get { return 0d; } set { Set(new JSONData(value)); } }
        public override decimal AsDecimal { get { return 0m; } set { Set(new JSONData("0")).AsDecimal = value; } }
        public override bool AsBool { get { return false; } set { Set(new JSONData(value)); } }

        public override JSONArray AsArray { get { return Container<JSONArray>(); } set { Set(value); } }
        public override JSONClass AsObject { get { return Container<JSONClass>(); } set { Set(value); } }

        internal override void WriteTo(StringBuilder sb) { }
    }
}
