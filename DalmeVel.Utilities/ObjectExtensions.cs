/*
 * Extension methods for reading loosely typed values, such as data-reader fields, that treat null
 * and DBNull alike as missing and return the given default for both.
 */
using System;

namespace DalmeVel.Utilities
{
    /// <summary>
    /// 对象取值扩展：null 与 DBNull 取默认值，其余按类型转换。
    /// </summary>
    public static class ObjectExtensions
    {
        private static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value;
        }

        public static string GetDefaultString(this object value, string defaultValue = "")
        {
            return IsEmpty(value) ? defaultValue : value.ToString();
        }

        public static int GetDefaultInt32(this object value, int defaultValue)
        {
            // Values that are present go through Convert, which throws on text it can't parse:
            // "12" gives 12, DBNull gives the default, "abc" throws FormatException, and 2.5
            // rounds to 2.
            return IsEmpty(value) ? defaultValue : Convert.ToInt32(value);
        }

        public static long GetDefaultInt64(this object value, long defaultValue)
        {
            return IsEmpty(value) ? defaultValue : Convert.ToInt64(value);
        }

        public static double GetDefaultDouble(this object value, double defaultValue)
        {
            return IsEmpty(value) ? defaultValue : Convert.ToDouble(value);
        }

        public static decimal GetDefaultDecimal(this object value, decimal defaultValue)
        {
            return IsEmpty(value) ? defaultValue : Convert.ToDecimal(value);
        }

        public static DateTime GetDefaultDateTime(this object value, DateTime defaultValue)
        {
            return IsEmpty(value) ? defaultValue : Convert.ToDateTime(value);
        }

        public static bool GetDefaultBoolean(this object value, bool defaultValue)
        {
            return IsEmpty(value) ? defaultValue : Convert.ToBoolean(value);
        }
    }
}
