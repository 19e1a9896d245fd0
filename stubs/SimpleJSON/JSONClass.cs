// Stand-in for the SimpleJSON library's JSONClass: a JSON object keeping its keys in insertion order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode, IEnumerable
    {
        private readonly OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return m_Dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this, aKey);
            }
            set { m_Dict[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_Dict.Count ? null : m_Dict.GetAt(aIndex).Value; }
            set
            {
                if (aIndex >= 0 && aIndex < m_Dict.Count) m_Dict.SetAt(aIndex, value);
            }
        }

        public override int Count { get { return m_Dict.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_Dict[string.IsNullOrEmpty(aKey) ? Guid.NewGuid().ToString() : aKey] = aItem;
        }

        public override JSONNode Remove(string aKey)
        {
            JSONNode node;
            return m_Dict.Remove(aKey, out node) ? node : null;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count) return null;
            var node = m_Dict.GetAt(aIndex).Value;
            m_Dict.RemoveAt(aIndex);
            return node;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            for (var i = 0; i < m_Dict.Count; i++)
            {
                if (ReferenceEquals(m_Dict.GetAt(i).Value, aNode))
                {
                    m_Dict.RemoveAt(i);
                    return aNode;
                }
            }
            return null;
        }

        public override IEnumerable<JSONNode> Childs { get { return new List<JSONNode>(m_Dict.Values); } }

        public override IEnumerable<string> Keys { get { return new List<string>(m_Dict.Keys); } }

        public IEnumerator GetEnumerator()
        {
            return new List<KeyValuePair<string, JSONNode>>(m_Dict).GetEnumerator();
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            var first = true;
            foreach (var pair in m_Dict)
            {
                if (pair.Value is JSONLazyCreator) continue;
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, pair.Key);
                sb.Append(':');
                if (pair.Value == null) sb.Append("null");
                else pair.Value.WriteTo(sb);
            }
            sb.Append('}');
        }
    }
}
