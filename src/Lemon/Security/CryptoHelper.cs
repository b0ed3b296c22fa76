using System;
using System.Text;

namespace Lemon.Security
{
    /// <summary>
    /// URL-safe Base64 (RFC 4648 section 5, no padding) over UTF-8 text, for URL query values and
    /// save files. An encoding, not encryption.
    /// </summary>
    public class CryptoHelper
    {
        /// <summary>
        /// Encodes text; null or "" gives "".
        /// </summary>
        public static string HttpBase64Encode(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return "";
            }
            string base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(source));
            return base64.TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Decodes what HttpBase64Encode produced (plain Base64 is accepted too); null or blank
        /// gives "", other invalid input throws FormatException.
        /// </summary>
        public static string HttpBase64Decode(string encoded)
        {
            if (string.IsNullOrWhiteSpace(encoded))
            {
                return "";
            }
            string base64 = encoded.Trim().Replace('-', '+').Replace('_', '/').TrimEnd('=');
            switch (base64.Length % 4)
            {
                case 2:
                    base64 += "==";
                    break;
                case 3:
                    base64 += "=";
                    break;
            }
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
