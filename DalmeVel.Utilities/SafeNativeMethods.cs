/*
 * Reads and writes entries in INI files through the Win32 profile-string functions, passing
 * strings as Unicode.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace DalmeVel.Utilities
{
    /// <summary>
    /// kernel32 的 INI 文件读写
    /// </summary>
    public static class SafeNativeMethods
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);

        /// <summary>
        /// 读取INI文件中某节某键的值，没有时返回默认值
        /// </summary>
        /// <param name="filePath">INI文件路径</param>
        /// <param name="section">节名</param>
        /// <param name="key">键名</param>
        /// <param name="defaultValue">默认值</param>
        public static string INIGetStringValue(string filePath, string section, string key, string defaultValue)
        {
            // Values longer than 1023 characters come back cut short, because the buffer holds
            // 1024 including the terminator.
            StringBuilder retVal = new StringBuilder(1024);
            // When the section or key is missing, the API copies defaultValue into the buffer, so
            // the caller gets the default back.
            GetPrivateProfileString(section, key, defaultValue, retVal, retVal.Capacity, filePath);
            return retVal.ToString();
        }

        /// <summary>
        /// 写入INI文件中某节某键的值
        /// </summary>
        /// <param name="filePath">INI文件路径</param>
        /// <param name="section">节名</param>
        /// <param name="key">键名</param>
        /// <param name="value">值</param>
        public static bool INIWriteValue(string filePath, string section, string key, string value)
        {
            // The result is false when Windows cannot write the entry.
            return WritePrivateProfileString(section, key, value, filePath);
        }
    }
}
