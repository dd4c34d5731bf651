/*
 * Gathers display facts about the local machine from the registry, network adapters, Visual Basic
 * ComputerInfo, Environment and WinForms Screen. Every string getter catches all exceptions and
 * returns an empty string, so callers can join the results without checks. GetOSVersion is the
 * exception: it returns a number and lets errors propagate.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace DalmeVel.Utilities
{
    /// <summary>
    /// 本机信息：浏览器、CPU、MAC地址、内存、操作系统、分辨率；读取失败时返回空串
    /// </summary>
    public static class ComputerInformationHelper
    {
        /// <summary>
        /// 默认浏览器（http 协议的打开命令）
        /// </summary>
        public static string GetDefaultWebBrowser()
        {
            try
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command"))
                {
                    // The key's unnamed default value holds the command line used to open http
                    // links; Convert.ToString turns a missing value into an empty string.
                    return key == null ? string.Empty : Convert.ToString(key.GetValue(string.Empty));
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// CPU名称
        /// </summary>
        public static string GetCpuName()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0"))
                {
                    // Only the first processor's key, named 0, is read; Trim strips the spaces
                    // around its name.
                    return key == null ? string.Empty : Convert.ToString(key.GetValue("ProcessorNameString")).Trim();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 第一块已启用网卡的MAC地址
        /// </summary>
        public static string GetMacAddress()
        {
            try
            {
                // Takes the first adapter in enumeration order that is up and not loopback; its
                // address comes out as hex digits with no separators.
                NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                    n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return adapter == null ? string.Empty : adapter.GetPhysicalAddress().ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 物理内存总量（MB）
        /// </summary>
        public static string GetTotalPhysicalMemory()
        {
            try
            {
                // Integer division truncates: 8,589,934,592 bytes gives 8192MB.
                return (new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory / 1024 / 1024) + "MB";
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 操作系统名称及位数
        /// </summary>
        public static string GetSystemType()
        {
            try
            {
                // Reports whether the operating system is 64-bit, not whether this process is.
                return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64位" : " 32位");
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 主屏幕分辨率，如 1920*1080
        /// </summary>
        public static string GetSystemResolution()
        {
            try
            {
                // Only the primary screen's bounds are used; other monitors are ignored.
                System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                return bounds.Width + "*" + bounds.Height;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 操作系统版本号（主版本.次版本），如 Windows 7 为 6.1
        /// </summary>
        public static decimal GetOSVersion()
        {
            Version version = Environment.OSVersion.Version;
            // Invariant culture fixes '.' as the decimal separator, so "6.1" parses even where the
            // current culture uses a comma; version 10.0 gives 10.0.
            return decimal.Parse(version.Major + "." + version.Minor, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
