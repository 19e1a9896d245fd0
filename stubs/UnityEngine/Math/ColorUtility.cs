// Stand-in for Unity's UnityEngine.ColorUtility (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class ColorUtility
    {
        static readonly Dictionary<string, string> Named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"red", "FF0000"}, {"cyan", "00FFFF"}, {"blue", "0000FF"}, {"darkblue", "0000A0"}, {"lightblue", "ADD8E6"},
            {"purple", "800080"}, {"yellow", "FFFF00"}, {"lime", "00FF00"}, {"fuchsia", "FF00FF"}, {"white", "FFFFFF"},
            {"silver", "C0C0C0"}, {"grey", "808080"}, {"black", "000000"}, {"orange", "FFA500"}, {"brown", "A52A2A"},
            {"maroon", "800000"}, {"green", "008000"}, {"olive", "808000"}, {"navy", "000080"}, {"teal", "008080"},
            {"aqua", "00FFFF"}, {"magenta", "FF00FF"}
        };

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string hex;
            if (htmlString[0] == '#') hex = htmlString.Substring(1);
            else if (!Named.TryGetValue(htmlString, out hex)) return false;
            if (hex.Length == 3 || hex.Length == 4)
            {
                var expanded = new char[hex.Length * 2];
                for (int i = 0; i < hex.Length; i++) expanded[2 * i] = expanded[2 * i + 1] = hex[i];
                hex = new string(expanded);
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value)) return false;
            if (hex.Length == 6) value = (value << 8) | 0xFF;
            color = new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
            return true;
        }
    }
}
