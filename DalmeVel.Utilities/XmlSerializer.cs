/*
 * Deserializes XML text into a given type and returns default(T) on any failure.
 */
using System;
using System.IO;

namespace DalmeVel.Utilities
{
    /// <summary>
    /// XML 反序列化帮助类（基于 System.Xml.Serialization）
    /// </summary>
    public static class XmlSerializer
    {
        /// <summary>
        /// 将XML字符串反序列化为对象；内容为空或无法解析时返回null
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            try
            {
                // Fully qualified because this class's own name hides the framework's
                // XmlSerializer.
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                // A null xml makes StringReader throw, and that is caught like a parse error.
                using (StringReader reader = new StringReader(xml))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
