using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace ZENDENEX.FUNC
{
    /// <summary>
    /// 字符串处理. The GetQuery helpers read query-string, XML and resource values leniently: a
    /// missing or unreadable value gives the type's default.
    /// </summary>
    public static class StringFun
    {
        #region 取值
        /// <summary>
        /// The value as text, or an empty string for null. Nothing is encoded.
        /// </summary>
        public static string GetQueryStr(this object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as an integer, or 0 when it is null or not a number.
        /// </summary>
        public static int GetQueryInt(this object value)
        {
            int result;
            int.TryParse(GetQueryStr(value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            return result;
        }

        /// <summary>
        /// True for "1" and for "true" in any case (refresh=1, Status 1); false for anything else.
        /// </summary>
        public static bool GetQueryBool(this object value)
        {
            string text = GetQueryStr(value).Trim();
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The value as a double, or 0 when it is null or not a number.
        /// </summary>
        public static double GetQueryDouble(object value)
        {
            double result;
            double.TryParse(GetQueryStr(value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            return result;
        }
        #endregion

        #region HTML
        /// <summary>
        /// Escapes text for HTML content and double-quoted attributes: markup characters and every
        /// character outside ASCII become character references, a newline becomes "&amp;#10;".
        /// </summary>
        public static string Unicode2HTML(this string text)
        {
            return Unicode2HTML(text, false);
        }

        /// <summary>
        /// With isHtml true the text is a whole HTML page: its markup is kept and only characters
        /// outside ASCII become character references.
        /// </summary>
        public static string Unicode2HTML(this string text, bool isHtml)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            StringBuilder html = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    html.Append("&#" + char.ConvertToUtf32(c, text[i + 1]) + ";");
                    i++;
                }
                else if (c > 127 || (!isHtml && (c == '&' || c == '<' || c == '>' || c == '"' || c == '\'' || c == '\n' || c == '\r')))
                {
                    html.Append("&#" + (int)c + ";");
                }
                else
                {
                    html.Append(c);
                }
            }
            return html.ToString();
        }
        #endregion

        #region 判断与截取
        /// <summary>
        /// True for an http or https address.
        /// </summary>
        public static bool IsURL(string text)
        {
            return text != null && Regex.IsMatch(text.Trim(), @"^https?://\S+$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// True when the text is one or more digits.
        /// </summary>
        public static bool IsNumber(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^[0-9]+$");
        }

        /// <summary>
        /// The first length characters; a shorter text is returned whole, null as empty.
        /// </summary>
        public static string Left(string text, int length)
        {
            if (text == null)
            {
                return string.Empty;
            }
            return text.Length > length ? text.Substring(0, length) : text;
        }

        /// <summary>
        /// Cuts the text to length characters, as Left does.
        /// </summary>
        public static string StrLeft(string text, int length)
        {
            return Left(text, length);
        }
        #endregion

        /// <summary>
        /// A random token of letters and digits, used as a multipart boundary.
        /// </summary>
        public static string GenerateRndNonce()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
