/*
 * Exception type for database failures that offers three static message texts, for a bad login, an
 * unopenable database and an unreachable server, which callers can pass as the message.
 */
using System;

namespace SelbeVan.InitException
{
    /// <summary>
    /// 自定义异常信息
    /// </summary>
    public class DataBaseException : ApplicationException
    {
        //错误的登录信息
        public static string ErrorLogin = "登录名或者密码错误";

        //错误的数据库名称
        public static string ErrorOpen = "无法打开登录所需的数据库，请检查所选软件类型是否正确";

        //服务器不存在
        public static string ErrorOther = "未找到或无法访问服务器";

        public DataBaseException(string message) : base(message) { }

        public DataBaseException(string message, Exception inner) : base(message, inner) { }
    }
}
