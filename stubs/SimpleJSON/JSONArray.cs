// Stand-in for the SimpleJSON library's JSONArray.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_List.Count ? new JSONLazyCreator(this, null) : m_List[aIndex]; }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value);
                else m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, null); }
            set { m_List.Add(value); }
        }

        public override int Count { get { return m_List.Count; } }

        public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count) return null;
            var node = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return node;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            var i = m_List.FindIndex(n => ReferenceEquals(n, aNode));
            if (i < 0) return null;
            m_List.RemoveAt(i);
            return aNode;
        }

        public override IEnumerable<JSONNode> Childs { get { return new List<JSONNode>(m_List); } }

        public IEnumerator<JSONNode> GetEnumerator() { return m_List.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            var first = true;
            foreach (var node in m_List)
            {
                if (node is JSONLazyCreator) continue;
                if (!first) sb.Append(',');
                first = false;
                if (node == null) sb.Append("null");
                else node.WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
