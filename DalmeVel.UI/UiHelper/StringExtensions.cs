using System.Text.RegularExpressions;

namespace DalmeVel.UI
{
    /// <summary>
    /// 字符串扩展方法
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 字符串中是否含有汉字
        /// </summary>
        /// <param name="text">字符串</param>
        /// <returns>含有汉字返回true</returns>
        public static bool IsStringWithChinese(this string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"[\u4e00-\u9fa5]");
        }
    }
}
