/*
 * Normalizes amount text for display.
 */
using System;

namespace DalmeVel.Utilities
{
    /// <summary>
    /// 数据转换帮助类
    /// </summary>
    public static class DataConvertHelper
    {
        /// <summary>
        /// 将金额文本转为两位小数的文本，如 "13" 得 "13.00"；为空或不是数字时原样返回
        /// </summary>
        public static string ConvertToDouble(string value)
        {
            double result;
            if (string.IsNullOrEmpty(value) || !double.TryParse(value, out result))
            {
                return value;
            }
            // "13.456" becomes "13.46"; parsing follows the current culture.
            return result.ToString("0.00");
        }
    }
}
