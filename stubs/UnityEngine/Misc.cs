// Stand-in for Unity's UnityEngine Caching, DynamicGI and ColorUtility statics: the asset bundle cache is
// always empty, global illumination is not computed, HTML colour strings are parsed for real.
using System.Globalization;

namespace UnityEngine
{
    public static class Caching
    {
        /// <summary>Nothing is cached, so the cache is clean.</summary>
        public static bool CleanCache() => true;
    }

    public static class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }

    public static class ColorUtility
    {
        /// <summary>"#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name (red, cyan, blue, darkblue, lightblue,
        /// purple, yellow, lime, fuchsia, white, silver, grey, black, orange, brown, maroon, green, olive, navy,
        /// teal, aqua, magenta).</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim();
            if (s[0] != '#')
            {
                string hex = Named(s.ToLowerInvariant());
                if (hex == null) return false;
                s = hex;
            }
            s = s.Substring(1);
            if (s.Length == 3 || s.Length == 4)
            {
                var wide = new System.Text.StringBuilder();
                foreach (char c in s) wide.Append(c).Append(c);
                s = wide.ToString();
            }
            if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (s.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }

        private static string Named(string name)
        {
            switch (name)
            {
                case "red": return "#FF0000";
                case "cyan": case "aqua": return "#00FFFF";
                case "blue": return "#0000FF";
                case "darkblue": return "#0000A0";
                case "lightblue": return "#ADD8E6";
                case "purple": return "#800080";
                case "yellow": return "#FFFF00";
                case "lime": return "#00FF00";
                case "fuchsia": case "magenta": return "#FF00FF";
                case "white": return "#FFFFFF";
                case "silver": return "#C0C0C0";
                case "grey": case "gray": return "#808080";
                case "black": return "#000000";
                case "orange": return "#FFA500";
                case "brown": return "#A52A2A";
                case "maroon": return "#800000";
                case "green": return "#008000";
                case "olive": return "#808000";
                case "navy": return "#000080";
                case "teal": return "#008080";
                default: return null;
            }
        }
    }
}
