/*
 * Reads the current time from the Date header of a configured web server and converts that GMT
 * text to local time. It can also set the Windows clock through kernel32 SetLocalTime, using a
 * SYSTEMTIME filled from a DateTime. The parts fit together in the order GetNetDate, GMT2Local,
 * SYSTEMTIME.FromDateTime, SetLocalTime.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;

namespace ObnelixWindowsClient
{
    /// <summary>
    /// 网络时间与本地时间
    /// </summary>
    public class TimeUtils
    {
        /// <summary>
        /// 获取网络时间（GMT）：App.config 中 NetTimeUrl 所指服务器回复头里的 Date
        /// </summary>
        /// <returns>如 "Tue, 15 Nov 1994 08:12:31 GMT"</returns>
        public static string GetNetDate()
        {
            var request = WebRequest.Create(ConfigurationManager.AppSettings["NetTimeUrl"]);
            // The timeout is three seconds, in milliseconds; a slower server makes GetResponse
            // throw instead of waiting.
            request.Timeout = 3000;
            using (var response = request.GetResponse())
            {
                return response.Headers["Date"];
            }
        }

        /// <summary>
        /// GMT 时间转为本地时间
        /// </summary>
        public static DateTime GMT2Local(string gmt)
        {
            // "r" is the RFC 1123 pattern used by the Date header. With AssumeUniversal, the
            // parsed time is converted to local time, so 08:12:31 GMT becomes 16:12:31 on a UTC+8
            // machine.
            return DateTime.ParseExact(gmt, "r", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
        }

        /// <summary>
        /// 设置本地时间
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetLocalTime(ref SYSTEMTIME time);
    }

    /// <summary>
    /// Win32 SYSTEMTIME
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        /// <summary>
        /// The field order and ushort width follow the Win32 layout that sequential marshalling
        /// relies on. Reordering the fields would scramble the time passed to SetLocalTime.
        /// </summary>
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;

        /// <summary>
        /// 由 DateTime 填写
        /// </summary>
        public void FromDateTime(DateTime time)
        {
            wYear = (ushort)time.Year;
            wMonth = (ushort)time.Month;
            // DayOfWeek counts Sunday as 0, as Win32 does, so a direct cast carries the value
            // over.
            wDayOfWeek = (ushort)time.DayOfWeek;
            wDay = (ushort)time.Day;
            wHour = (ushort)time.Hour;
            wMinute = (ushort)time.Minute;
            wSecond = (ushort)time.Second;
            wMilliseconds = (ushort)time.Millisecond;
        }
    }
}
