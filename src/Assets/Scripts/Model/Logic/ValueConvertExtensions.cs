/*
 * Converts loosely typed table values into ints, doubles, floats and bools. Numbers are always
 * read in invariant culture, after surrounding spaces are trimmed. The object-taking methods first
 * render the value as text through ToText, so a numeric object is formatted invariantly and then
 * parsed back. Integer reading goes through TryParseInt, which also accepts whole-valued decimals.
 * The To* wrappers turn any failure into their default, while the TryTo* methods return false.
 */
using System;
using System.Globalization;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Parses table and parameter text (invariant culture). The To* methods give the default
    /// (0/false unless passed) for null, blank or unreadable text; the TryTo* methods return
    /// false then.
    /// </summary>
    public static class ValueConvertExtensions
    {
        public static int ToInt(this object value, int defaultValue = 0)
        {
            string text = ToText(value);
            int result;
            // An int 5 becomes "5" and parses back. A bool object becomes "True", which fails both
            // parses and yields the default.
            if (string.IsNullOrWhiteSpace(text) || !TryParseInt(text, out result))
            {
                return defaultValue;
            }
            return result;
        }

        public static double ToDouble(this object value, double defaultValue = 0)
        {
            string text = ToText(value);
            double result;
            if (string.IsNullOrWhiteSpace(text) || !double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return defaultValue;
            }
            return result;
        }

        public static float ToFloat(this string value, float defaultValue = 0)
        {
            float result;
            if (!TryToFloat(value, out result))
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// "true"/"false" in any case and "1"/"0"; blank or other text gives false.
        /// </summary>
        public static bool ToBool(this string value)
        {
            bool result;
            // The return value is ignored because TryToBool leaves result false on every failing
            // path.
            TryToBool(value, out result);
            return result;
        }

        public static bool TryToInt(this string value, out int result)
        {
            result = 0;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            return TryParseInt(value, out result);
        }

        public static bool TryToFloat(this string value, out float result)
        {
            result = 0;
            double number;
            if (string.IsNullOrWhiteSpace(value) || !double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return false;
            }
            result = (float)number;
            return true;
        }

        public static bool TryToBool(this string value, out bool result)
        {
            result = false;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            string text = value.Trim();
            // "1" and "0" are checked first because bool.TryParse accepts only the words true and
            // false.
            if (text == "1")
            {
                result = true;
                return true;
            }
            if (text == "0")
            {
                return true;
            }
            return bool.TryParse(text, out result);
        }

        /// <summary>
        /// Whole numbers, also written with a zero fraction such as "3.0".
        /// </summary>
        private static bool TryParseInt(string text, out int result)
        {
            text = text.Trim();
            // NumberStyles.Integer allows a sign but no decimal point, so "3.0" fails here and
            // falls through to the double path.
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }
            double number;
            // "3.0" parses to 3.0, which equals its floor and is in range, so it gives 3. "3.5"
            // fails the floor test, and "1e10" fails the int.MaxValue check.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                && number == Math.Floor(number) && number >= int.MinValue && number <= int.MaxValue)
            {
                result = (int)number;
                return true;
            }
            result = 0;
            return false;
        }

        private static string ToText(object value)
        {
            if (value == null)
            {
                return null;
            }
            // Numbers format with a dot through IFormattable whatever the current culture, which
            // matches the invariant parsing above.
            IFormattable formattable = value as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }
    }
}
