/*
 * Helpers for the background updater: logging through the shared Logger at Info level, adding or
 * removing the current user's Run registry entry, and fetching an update package into the client
 * folder one level above the updater's own folder. The package is first saved under a temporary
 * name and renamed only after the download completes, so the final name never points at a partial
 * file.
 */
using System;
using System.IO;
using System.Net;
using DalmeVel.Utilities;
using Microsoft.Win32;

namespace JalnoVikBackstage.Service
{
    /// <summary>
    /// 后台升级程序的工具方法（不含界面）
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 写日志（DalmeVel.Utilities.Logger，本程序目录下的 Obnelix.log）
        /// </summary>
        /// <param name="message">日志内容</param>
        public static void WriteLog(string message)
        {
            Logger.WriteLog(LogLevel.Info, message);
        }

        /// <summary>
        /// 设置或取消当前用户登录时自动运行
        /// </summary>
        /// <param name="enable">true 设置，false 取消</param>
        /// <param name="name">启动项名称</param>
        /// <param name="path">程序路径</param>
        public static void RunWhenStart(bool enable, string name, string path)
        {
            // CreateSubKey opens the Run key and creates it if it is absent, so both branches
            // always have a key to work on.
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                if (enable)
                {
                    run.SetValue(name, path);
                }
                else
                {
                    // Passing false means that removing an entry which does not exist is not an
                    // error.
                    run.DeleteValue(name, false);
                }
            }
        }

        /// <summary>
        /// 把升级包下载到客户端目录（本程序所在 UpdateBackground 目录的上一级），文件名取下载地址的
        /// 最后一段，客户端下次启动时 LoadingWindow 在那里解压。下载完整后才以该文件名出现。
        /// </summary>
        /// <param name="url">升级包下载地址</param>
        /// <param name="backstageFolder">本程序所在目录</param>
        /// <returns>升级包的完整路径</returns>
        public static string DownloadPackage(string url, string backstageFolder)
        {
            // Trailing separators are trimmed first, because GetParent of a path ending in a
            // separator returns that same folder. For example, ...\Client\UpdateBackground\ gives
            // ...\Client.
            string clientFolder = Directory.GetParent(backstageFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)).FullName;
            // A download address ending in /pkg.zip is saved as pkg.zip in the client folder.
            string packageFile = Path.Combine(clientFolder, url.Substring(url.LastIndexOf('/') + 1));
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, packageFile + ".tmp");
            }
            // An older package with the same name is removed first, because File.Move does not
            // overwrite an existing target.
            File.Delete(packageFile);
            File.Move(packageFile + ".tmp", packageFile);
            return packageFile;
        }
    }
}
