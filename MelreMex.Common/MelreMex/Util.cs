/*
 * Shared helpers for the invoice extraction service. They discover installed invoicing programs
 * from folder names under the program directory and keep a lock file whose last write time decides
 * when it may be cleared. They also wrap DalmeVel logging, decryption and hashing, read the run
 * environment from the config file, and map stored invoice kinds to upload type names. Paths are
 * built from AppDomain.CurrentDomain.BaseDirectory, so they depend on where the program is
 * installed, not on the working directory.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using DalmeVel.Services;
using DalmeVel.Utilities;
using MelreMex.Model;

namespace MelreMex
{
    /// <summary>
    /// 发票提取服务的工具方法
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// 开票软件的安装目录都在程序目录下的这个文件夹里，每个开票软件一个文件夹，
        /// 文件夹名为“税号.分机号.开票软件类型”，例如 91310101MA1FPX0001.0.0
        /// </summary>
        private const string InvoiceSoftwareFolder = "InvoiceSoftware";

        /// <summary>
        /// 提数加锁失败时留在程序目录下的锁文件
        /// </summary>
        private const string LockFile = "errlock.dat";

        /// <summary>
        /// 锁文件最后一次写入满这么多小时后可以清除
        /// </summary>
        private const int LockExpiredHours = 3;

        /// <summary>
        /// 写本地日志（程序目录下的 Obnelix.log）
        /// </summary>
        /// <param name="message">日志内容</param>
        public static void WriteLog(string message)
        {
            Logger.WriteLog(LogLevel.Info, message);
        }

        /// <summary>
        /// 本机安装的开票软件：安装目录、税号、分机号、开票软件类型
        /// </summary>
        public static List<SoftwarePathInfo> SoftwarePaths
        {
            // The folder is rescanned on every read of this property, so
            // IsExistedInvoiceSoftwarePath and other callers see the current disk state.
            get
            {
                List<SoftwarePathInfo> paths = new List<SoftwarePathInfo>();
                string root = AppDomain.CurrentDomain.BaseDirectory + "\\" + InvoiceSoftwareFolder;
                if (!Directory.Exists(root))
                {
                    return paths;
                }
                foreach (string folder in Directory.GetDirectories(root))
                {
                    // A folder named A.B.C gives sh A, extension B and kprjLx C. Names that split
                    // into any other number of parts, such as a tax number containing a dot, are
                    // skipped.
                    string[] parts = Path.GetFileName(folder).Split('.');
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    paths.Add(new SoftwarePathInfo { path = folder, sh = parts[0], extension = parts[1], kprjLx = parts[2] });
                }
                return paths;
            }
        }

        /// <summary>
        /// 是否检测到开票软件安装路径
        /// </summary>
        public static bool IsExistedInvoiceSoftwarePath()
        {
            return SoftwarePaths.Count > 0;
        }

        /// <summary>
        /// 服务启动时发现锁文件：锁文件最后一次写入已满3个小时则可以清除，返回true；
        /// 否则在锁文件里追加一行本次启动的时间，返回false
        /// </summary>
        public static bool UpdateLocks()
        {
            string lockFile = AppDomain.CurrentDomain.BaseDirectory + "\\" + LockFile;
            // A missing lock file reports a last write time far in the past, so it counts as
            // expired. Each call that finds the lock still fresh appends a line, which also renews
            // the write time, so repeated starts within three hours keep pushing the expiry back.
            if (DateTime.Now - File.GetLastWriteTime(lockFile) >= TimeSpan.FromHours(LockExpiredHours))
            {
                return true;
            }
            File.AppendAllText(lockFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine);
            return false;
        }

        /// <summary>
        /// 锁文件里的加锁记录数（每行一条），没有锁文件时为0
        /// </summary>
        public static int GetLocks()
        {
            string lockFile = AppDomain.CurrentDomain.BaseDirectory + "\\" + LockFile;
            if (!File.Exists(lockFile))
            {
                return 0;
            }
            // Each start that found the lock fresh adds one line, so this count grows by one per
            // such start.
            return File.ReadAllLines(lockFile).Length;
        }

        /// <summary>
        /// 删除文件，文件不存在时不做任何事
        /// </summary>
        /// <param name="path">文件路径</param>
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// 解密用户表中保存的密码（客户端登录时由 LoginService.Encrypt 加密）
        /// </summary>
        public static string Decrypt(string encryptedText)
        {
            return LoginService.Decrypt(encryptedText);
        }

        /// <summary>
        /// 32位小写MD5
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            return LoginService.GetMd5Hash(input);
        }

        /// <summary>
        /// 16位MD5（与客户端数据库密钥的算法相同）
        /// </summary>
        public static string MD5Encrypt16(string value, Encoding encoding)
        {
            return CommonTools.MD5Encrypt16(value, encoding);
        }

        /// <summary>
        /// 从本地配置（.exe.config 的 RunEnvironment）读取运行环境，没有配置时为生产环境
        /// </summary>
        public static void GetEnvironmentFromLocal()
        {
            Common.RunEnvironment environment;
            // Enum.TryParse is case-sensitive here, so the setting must match the member name
            // exactly. A missing key reads as null and also falls back to PROD.
            if (!Enum.TryParse(ConfigurationManager.AppSettings["RunEnvironment"], out environment))
            {
                environment = Common.RunEnvironment.PROD;
            }
            NetworkService.AppData.Environment = environment;
        }

        /// <summary>
        /// 发票表中的发票种类代码（专票为 1，其余同开票软件）对应的上传发票类型
        /// </summary>
        public static Dictionary<int, string> GetInvoiceType()
        {
            // A new dictionary is built on each call. Key 1 stands for the special invoice because
            // the invoice storage's Create stores kind 0 as 1.
            return new Dictionary<int, string>
            {
                { 1, "blueinv" },
                { 2, "vatinv" },
                { 3, "goods" },
                { 4, "bluenovatnotax" },
                { 8, "addedtaxanother" },
                { 12, "redinv" },
                { 14, "fwoil" },
            };
        }
    }
}
