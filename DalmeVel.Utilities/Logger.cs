/*
 * Appends a line tagged with time and level to a UTF-8 log file in the application's base
 * directory, lets only one write run at a time within the process, and never throws.
 */
using System;
using System.IO;
using System.Text;

namespace DalmeVel.Utilities
{
    /// <summary>
    /// 本地日志：每条记录追加到程序目录下的 Obnelix.log。
    /// </summary>
    public static class Logger
    {
        private const string LogFile = "Obnelix.log";
        private static readonly object LockHelper = new object();

        /// <summary>
        /// 写本地日志；写入失败不影响调用方。
        /// </summary>
        /// <param name="logLevel">日志级别</param>
        /// <param name="message">日志内容</param>
        public static void WriteLog(LogLevel logLevel, string message)
        {
            try
            {
                // Each record is one line: local time to the second, the level in brackets, then
                // the message.
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, logLevel, message, Environment.NewLine);
                lock (LockHelper)
                {
                    File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogFile), line, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
