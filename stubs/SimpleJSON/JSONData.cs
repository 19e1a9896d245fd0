// Stand-in for the SimpleJSON library's JSONData: a scalar that remembers whether it is a string, number, bool or null.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }

        private string m_Data;
        private Kind m_Kind;

        public JSONData(string aData) { m_Data = aData; m_Kind = aData == null ? Kind.Null : Kind.String; }
        public JSONData(int aData) { AsInt = aData; }
        public JSONData(long aData) { AsLong = aData; }
        public JSONData(float aData) { AsFloat = aData; }
        public JSONData(double aData) { AsDouble = aData; }
        public JSONData(bool aData) { AsBool = aData; }

        internal JSONData(string aData, Kind aKind) { m_Data = aData; m_Kind = aKind; }

        public override string Value
        {
            get { return m_Data; }
            set { m_Data = value; m_Kind = value == null ? Kind.Null : Kind.String; }
        }

        public override int AsInt { get { return base.AsInt; } set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); } }
        public override long AsLong { get { return base.AsLong; } set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); } }
        public override float AsFloat { get { return base.AsFloat; } set { SetNumber(float.IsFinite(value) ? value.ToString(CultureInfo.InvariantCulture) : null); } }
        public override double AsDouble { get { return base.AsDouble; } set { SetNumber(double.IsFinite(value) ? value.ToString(CultureInfo.InvariantCulture) : null); } }
        public override decimal AsDecimal { get { return base.AsDecimal; } set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); } }

        public override bool AsBool
        {
            get { return m_Kind != Kind.Null && base.AsBool; }
            set { m_Data = value ? "true" : "false"; m_Kind = Kind.Bool; }
        }

        private void SetNumber(string text)
        {
            m_Data = text ?? "null";
            m_Kind = text == null ? Kind.Null : Kind.Number;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            if (m_Kind == Kind.Null || m_Data == null) sb.Append("null");
            else if (m_Kind == Kind.String) WriteString(sb, m_Data);
            else sb.Append(m_Data);
        }
    }
}
