using System;
using System.Globalization;

namespace ZENDENEX.FUNC
{
    /// <summary>
    /// 类型转换. A null or unreadable value gives 0 or false; settings values arrive boxed.
    /// </summary>
    public static class Parse
    {
        public static int ParseInt(this object value)
        {
            return StringFun.GetQueryInt(value);
        }

        public static long ParseLong(this string value)
        {
            long result;
            long.TryParse(StringFun.GetQueryStr(value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            return result;
        }

        /// <summary>
        /// True for a boxed true, for "True"/"true" (bool.ToString) and for "1".
        /// </summary>
        public static bool ParseBool(this object value)
        {
            return StringFun.GetQueryBool(value);
        }

        public static decimal ParseDecimal(this string value)
        {
            decimal result;
            decimal.TryParse(StringFun.GetQueryStr(value).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out result);
            return result;
        }
    }
}
