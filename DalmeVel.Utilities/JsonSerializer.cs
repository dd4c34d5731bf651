/*
 * Wraps Newtonsoft.Json. Serialization passes straight through, while Deserialize and ToDictionary
 * swallow parse errors and return null instead. NullToEmpty rewrites raw JSON text before it is
 * parsed, and ToDictionary relies on the recursive ToObject to turn a JToken tree into plain
 * dictionaries, lists and primitive values.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalmeVel.Utilities
{
    /// <summary>
    /// JSON 序列化帮助类（基于 Newtonsoft.Json）
    /// </summary>
    public static class JsonSerializer
    {
        /// <summary>
        /// 反序列化设置：HttpClientManager 把回复中的 null 换成 ""，空值不赋给属性，数值、布尔属性保持默认值
        /// </summary>
        private static readonly JsonSerializerSettings DeserializeSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// Each JSON null literal becomes an empty string; text inside string values is kept.
        /// </summary>
        public static string NullToEmpty(string json)
        {
            // The quoted-string branch is tried first, so a whole string literal, escapes
            // included, is consumed and kept, and only a bare null token reaches the second
            // branch: {"a":null,"b":"null"} becomes {"a":"","b":"null"}.
            return Regex.Replace(json, "\"(?:[^\"\\\\]|\\\\.)*\"|\\bnull\\b", m => m.Value == "null" ? "\"\"" : m.Value);
        }

        /// <summary>
        /// 将对象序列化为JSON字符串
        /// </summary>
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 将指定类型的对象序列化为JSON字符串
        /// </summary>
        public static string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj, typeof(T), null);
        }

        /// <summary>
        /// 将JSON字符串反序列化为对象；内容为空或无法解析时返回null
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            try
            {
                if (string.IsNullOrEmpty(json))
                {
                    // default(T) is null for reference types but 0 or false for value types.
                    return default(T);
                }
                return JsonConvert.DeserializeObject<T>(json, DeserializeSettings);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// 将JSON对象字符串转为字典，嵌套对象为 Dictionary&lt;string, object&gt;，数组为 List&lt;object&gt;；无法解析时返回null
        /// </summary>
        public static Dictionary<string, object> ToDictionary(string json)
        {
            try
            {
                // A JSON array or bare value at the top level is not a dictionary, so "as" gives
                // null for it as well.
                return ToObject(JToken.Parse(json)) as Dictionary<string, object>;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 将字典序列化为JSON字符串
        /// </summary>
        public static string SerializeDic(Dictionary<string, object> dictionary)
        {
            return JsonConvert.SerializeObject(dictionary);
        }

        private static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        // Nested objects and arrays are converted recursively.
                        dictionary[property.Name] = ToObject(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                default:
                    // Strings, numbers, booleans and nulls come out as their .NET values, such as
                    // long for an integer and null for JSON null.
                    return ((JValue)token).Value;
            }
        }
    }
}
