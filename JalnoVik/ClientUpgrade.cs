/*
 * Downloads the upgrade package into the client folder and restarts the client; Download runs
 * before RestartClient so the package is there when the client starts again.
 */
using System.Diagnostics;
using System.IO;
using System.Net;

namespace JalnoVik
{
    /// <summary>
    /// 下载升级包并重启客户端（不含界面，MainWindow 调用）。
    /// </summary>
    public static class ClientUpgrade
    {
        /// <summary>
        /// 客户端进程名（同 LoadingWindow 的 SetupName）
        /// </summary>
        private const string ClientName = "ObnelixWindowsClient";

        /// <summary>
        /// 把升级包下载到客户端目录，文件名取下载地址的最后一段；客户端下次启动时
        /// LoadingWindow 在该目录按同一文件名找到并解压。先写临时文件，下载完整后才改名。
        /// </summary>
        /// <param name="url">升级包下载地址</param>
        /// <param name="clientFolder">客户端目录</param>
        /// <returns>升级包的完整路径</returns>
        public static string Download(string url, string clientFolder)
        {
            // The file name is the text after the last '/': .../files/Client.zip is saved as
            // Client.zip, and a url with no '/' is used whole.
            string packageFile = Path.Combine(clientFolder, url.Substring(url.LastIndexOf('/') + 1));
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, packageFile + ".tmp");
            }
            // File.Delete does nothing when there is no earlier package; removing one first lets
            // File.Move succeed.
            File.Delete(packageFile);
            File.Move(packageFile + ".tmp", packageFile);
            return packageFile;
        }

        /// <summary>
        /// 关闭正在运行的客户端，再从客户端目录启动它（工作目录即客户端目录，LoadingWindow 在此解压）。
        /// </summary>
        /// <param name="clientFolder">客户端目录</param>
        public static void RestartClient(string clientFolder)
        {
            foreach (Process process in Process.GetProcessesByName(ClientName))
            {
                // Each running instance is killed and waited for, so its files are released before
                // the new one starts.
                process.Kill();
                process.WaitForExit();
            }
            ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(clientFolder, ClientName + ".exe"));
            startInfo.WorkingDirectory = clientFolder;
            Process.Start(startInfo);
        }
    }
}
