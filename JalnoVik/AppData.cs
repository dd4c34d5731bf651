/*
 * Holds the upgrade parameters passed on the command line; ReadArgs must run before anything reads
 * them.
 */
using System;

namespace JalnoVik
{
    /// <summary>
    /// 升级参数：App 从启动参数中取得，MainWindow 读取。
    /// </summary>
    public static class AppData
    {
        /// <summary>
        /// 升级包下载地址
        /// </summary>
        public static string ServerUpgradeFileUrl { get; set; }

        /// <summary>
        /// 服务器版本
        /// </summary>
        public static string ServerVersion { get; set; }

        /// <summary>
        /// 更新内容
        /// </summary>
        public static string UpdateLog { get; set; }

        /// <summary>
        /// 本地版本
        /// </summary>
        public static string LocalVersion { get; set; }

        /// <summary>
        /// 是否强制升级
        /// </summary>
        public static bool IsForcibly { get; set; }

        /// <summary>
        /// 读取启动参数。参数是一个以 '&amp;' 连接的字符串，更新内容中有空格时 Windows 把它拆成几个参数，所以先以空格连回一个字符串。
        /// </summary>
        public static void ReadArgs(string[] args)
        {
            // For the arguments url&2.1&Fix and Add;New&2.0&true, Windows splits at the spaces;
            // rejoined and split on '&', they give the url, server version, update log, local
            // version and force flag. A '&' inside the update log would shift every later field.
            string[] fields = string.Join(" ", args).Split('&');
            // At least four fields are required; fewer throw IndexOutOfRangeException.
            AppData.ServerUpgradeFileUrl = fields[0];
            AppData.ServerVersion = fields[1];
            AppData.UpdateLog = fields[2];
            AppData.LocalVersion = fields[3];
            AppData.IsForcibly = false;//是否强制升级
            if (fields.Length > 4)
            {
                try
                {
                    // Accepts True or False in any case; any other text throws FormatException,
                    // which is logged to Obnelix.log in the current working directory and leaves
                    // IsForcibly false.
                    AppData.IsForcibly = Convert.ToBoolean(fields[4]);
                }
                catch (FormatException ex)
                {
                    System.IO.File.AppendAllText("Obnelix.log", string.Format("{0},{1}", "转换失败," + ex.Message, Environment.NewLine), System.Text.Encoding.UTF8);
                }                  
            }
        }
    }
}
