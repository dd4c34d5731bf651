/*
 * Applies a downloaded upgrade package and keeps the program's shortcuts up to date. UnZip
 * extracts the package over the install folder, moving existing files aside to .old so that files
 * held by the running program can still be replaced, and then deletes the package. DeleteUninstall
 * and CreateShortcut work on the same three paths: name.lnk on the desktop, plus name.lnk and
 * uninstallName.lnk in a start-menu folder called name, built by ProgramsFolder and written by
 * CreateLink through the Windows Script Host.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace DalmeVel.UI.Upgrade
{
    /// <summary>
    /// 升级包处理：解压下载的安装包，重建桌面和开始菜单的快捷方式
    /// </summary>
    public static class DocManager
    {
        /// <summary>
        /// 卸载程序的文件名（安装程序放在客户端文件夹中）
        /// </summary>
        private const string UninstallExe = "uninst.exe";

        /// <summary>
        /// 把升级包解压到目标文件夹（覆盖同名文件），解压后删除升级包
        /// </summary>
        /// <param name="zipFile">升级包路径</param>
        /// <param name="targetDirectory">目标文件夹</param>
        /// <returns>没有升级包返回false</returns>
        public static bool UnZip(string zipFile, string targetDirectory)
        {
            if (!File.Exists(zipFile))
            {
                // A missing package is not an error; false tells the caller there was nothing to
                // apply.
                return false;
            }
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Entry names keep their folder part, so bin/app.dll lands at
                    // targetDirectory\bin\app.dll.
                    string path = Path.Combine(targetDirectory, entry.FullName);
                    // 以“/”结尾的是文件夹
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    // Parent folders are created first because ExtractToFile does not create them,
                    // and a file entry may come without its own folder entry.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // 运行中的程序文件不能覆盖，但可以改名：旧文件改名后再解压新文件
                    if (File.Exists(path))
                    {
                        // Any .old file from an earlier upgrade is removed first, because
                        // File.Move fails when the destination exists; File.Delete does nothing
                        // when there is none.
                        File.Delete(path + ".old");
                        File.Move(path, path + ".old");
                    }
                    entry.ExtractToFile(path, true);
                }
            }
            // The package is deleted only after every entry has been extracted; an exception
            // during extraction leaves it in place.
            File.Delete(zipFile);
            return true;
        }

        /// <summary>
        /// 删除桌面和开始菜单中原有的快捷方式
        /// </summary>
        /// <param name="uninstallName">卸载快捷方式名称</param>
        /// <param name="name">程序快捷方式名称（也是开始菜单的文件夹名）</param>
        public static void DeleteUninstall(string uninstallName, string name)
        {
            // These are the same three paths that CreateShortcut writes.
            string[] links =
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), name + ".lnk"),
                Path.Combine(ProgramsFolder(name), name + ".lnk"),
                Path.Combine(ProgramsFolder(name), uninstallName + ".lnk")
            };
            foreach (string link in links)
            {
                // Missing shortcuts are skipped, and the start-menu folder itself is left in
                // place.
                if (File.Exists(link))
                {
                    File.Delete(link);
                }
            }
        }

        /// <summary>
        /// 在桌面和开始菜单中创建指向本程序（和卸载程序）的快捷方式
        /// </summary>
        /// <param name="uninstallName">卸载快捷方式名称</param>
        /// <param name="name">程序快捷方式名称（也是开始菜单的文件夹名）</param>
        public static void CreateShortcut(string uninstallName, string name)
        {
            // The target is the running executable, so the shortcuts point at whichever copy of
            // the program calls this.
            string exePath = System.Windows.Forms.Application.ExecutablePath;
            // The start-menu folder must exist before a shortcut can be saved into it; the desktop
            // folder already exists.
            Directory.CreateDirectory(ProgramsFolder(name));
            CreateLink(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), name + ".lnk"), exePath);
            CreateLink(Path.Combine(ProgramsFolder(name), name + ".lnk"), exePath);

            string uninstallPath = Path.Combine(System.Windows.Forms.Application.StartupPath, UninstallExe);
            // The uninstall shortcut is made only when uninst.exe sits beside the running program.
            if (File.Exists(uninstallPath))
            {
                CreateLink(Path.Combine(ProgramsFolder(name), uninstallName + ".lnk"), uninstallPath);
            }
        }

        private static string ProgramsFolder(string name)
        {
            // Programs is the current user's start-menu Programs folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), name);
        }

        private static void CreateLink(string linkPath, string targetPath)
        {
            // Windows 脚本宿主创建 .lnk 文件
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            // CreateShortcut only returns a shortcut object for the path; nothing is written to
            // disk until Save.
            dynamic link = shell.CreateShortcut(linkPath);
            link.TargetPath = targetPath;
            link.WorkingDirectory = Path.GetDirectoryName(targetPath);
            // Index 0 takes the first icon stored in the target file.
            link.IconLocation = targetPath + ",0";
            link.Save();
        }
    }
}
