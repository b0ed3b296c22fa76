// Stand-in for UnityEngine's ColorUtility (engine not available): HTML colour strings to and from Color.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Converts colours to and from HTML strings.</summary>
    public static class ColorUtility
    {
        private static readonly string[] s_Names = { "red", "cyan", "blue", "darkblue", "lightblue", "purple", "yellow", "lime", "fuchsia", "white", "silver", "grey", "black", "orange", "brown", "maroon", "green", "olive", "navy", "teal", "aqua", "magenta" };
        private static readonly uint[] s_Values = { 0xFF0000FF, 0x00FFFFFF, 0x0000FFFF, 0x0000A0FF, 0xADD8E6FF, 0x800080FF, 0xFFFF00FF, 0x00FF00FF, 0xFF00FFFF, 0xFFFFFFFF, 0xC0C0C0FF, 0x808080FF, 0x000000FF, 0xFFA500FF, 0xA52A2AFF, 0x800000FF, 0x008000FF, 0x808000FF, 0x000080FF, 0x008080FF, 0x00FFFFFF, 0xFF00FFFF };

        /// <summary>Parses #RGB, #RRGGBB, #RGBA, #RRGGBBAA or a colour name.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1f, 1f, 1f, 1f);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            if (htmlString[0] != '#')
            {
                int idx = Array.IndexOf(s_Names, htmlString.ToLowerInvariant());
                if (idx < 0)
                {
                    return false;
                }
                color = FromRgba(s_Values[idx]);
                return true;
            }
            string hex = htmlString.Substring(1);
            uint v;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
            {
                return false;
            }
            switch (hex.Length)
            {
                case 3:
                    color = FromRgba(Expand((v >> 8) & 0xF) << 24 | Expand((v >> 4) & 0xF) << 16 | Expand(v & 0xF) << 8 | 0xFF);
                    return true;
                case 4:
                    color = FromRgba(Expand((v >> 12) & 0xF) << 24 | Expand((v >> 8) & 0xF) << 16 | Expand((v >> 4) & 0xF) << 8 | Expand(v & 0xF));
                    return true;
                case 6:
                    color = FromRgba(v << 8 | 0xFF);
                    return true;
                case 8:
                    color = FromRgba(v);
                    return true;
                default:
                    return false;
            }
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
        }

        private static uint Expand(uint nibble)
        {
            return nibble << 4 | nibble;
        }

        private static Color FromRgba(uint v)
        {
            return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }
    }
}
