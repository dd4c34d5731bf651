/*
 * Checks for and starts external programs; callers can test IsRun by process name before Run
 * starts a program from its folder.
 */
using System.Diagnostics;
using System.IO;

namespace DalmeVel.UI
{
    /// <summary>
    /// 第三方程序（升级程序等）的运行检查与启动
    /// </summary>
    public static class RunThirdAppliaction
    {
        /// <summary>
        /// 是否已有此名称的进程在运行
        /// </summary>
        /// <param name="processName">进程名（不含.exe）</param>
        public static bool IsRun(string processName)
        {
            // Names are matched without the .exe extension, and any count above zero counts as
            // running.
            return Process.GetProcessesByName(processName).Length > 0;
        }

        /// <summary>
        /// 以程序所在文件夹为工作目录启动程序
        /// </summary>
        /// <param name="directory">程序所在文件夹</param>
        /// <param name="exeName">程序文件名</param>
        public static void Run(string directory, string exeName)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(directory, exeName));
            // With the working directory set to the program's own folder, relative paths in that
            // program resolve from there, not from this process's directory.
            startInfo.WorkingDirectory = directory;
            Process.Start(startInfo);
        }
    }
}
