/*
 * Holds process-wide settings and session state in one static class: service and update URLs,
 * version strings, the signed-in user's fields, the current tax period, a few flags, and two
 * error-code tables. Every member is static and the public ones can be reassigned by any caller,
 * so a value set in one place is what every other reader sees next, with no locking. The static
 * constructor fills both error tables once, before the class is first used; the developer table
 * keeps a specific meaning for each code, while the user table sends most internal codes to a
 * generic server-busy message.
 */
using System.Collections.Generic;
using System.Windows;

namespace DalmeVel.Services
{
    /// <summary>
    /// Static, so there is exactly one copy of this state per process, and it lives until the
    /// process exits.
    /// </summary>
    public static class AppData
    {
        /// <summary>
        /// 密码生产盐
        /// </summary>
        public const string Salt = "[SALT_PLACEHOLDER]";
        /// <summary>
        /// 检查更新的文件链接
        /// </summary>
        private static string serverVersionUrl = "https://download.example/download/ObnelixWindowsClient_Init_Installer.xml";
        /// <summary>
        /// 检查更新的文件链接
        /// </summary>
        public static string ServerVersionUrl
        {
            get
            {
                return AppData.serverVersionUrl;
            }
            // The setter stores any value, including null or an empty string, without checks, so
            // readers of ServerVersionUrl get it straight away.
            set
            {
                AppData.serverVersionUrl = value;
            }
        }

        /// <summary>
        /// 最新安装文件链接的url
        /// </summary>
        private static string serverDownLoadUrl            = "https://download.example/download/ObnelixWindowsClient_Init_Installer.zip";
        /// <summary>
        /// 最新安装文件链接的url
        /// </summary>
        public static string ServerDownLoadUrl
        {
            get
            {
                return AppData.serverDownLoadUrl;
            }
            set
            {
                AppData.serverDownLoadUrl = value;
            }
        }
        /// <summary>
        /// 最新版本
        /// </summary>
        public static string ServerVersion { get; set; }
        /// <summary>
        /// 本地版本
        /// </summary>
        public static string LocalVersion { get; set; }
        /// <summary>
        /// 服务地址
        /// </summary>
        private static string baseUrl                      = "https://api.example/api/";
        /// <summary>
        /// 服务地址
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                return AppData.baseUrl;
            }
            set
            {
                AppData.baseUrl = value;
            }
        }
        /// <summary>
        /// 用户token
        /// </summary>
        public static string Token { get; set; }
        /// <summary>
        /// 用户Name
        /// </summary>
        public static string UserName { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public static string UserID { get; set; }
        /// <summary>
        /// 用户真实名称
        /// </summary>
        public static string UserFullName { get; set; }
        /// <summary>
        /// 用户手机号
        /// </summary>
        public static string MobilePhone { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public static string PassWord { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public static string CustomerName { get; set; }
        /// <summary>
        /// Stays null until TaxDate is assigned, and the getter never reads it directly as a result
        /// when it is null or empty.
        /// </summary>
        private static string taxDate;
        /// <summary>
        /// 当前操作的所属期
        /// </summary>
        public static string TaxDate
        {
            // Falls back to a fixed default whenever the stored value is null or empty; for
            // example, after TaxDate = "" the getter still returns "201505", so this property
            // never returns null.
            get
            {
                string value = "201505";
                if (!string.IsNullOrEmpty(AppData.taxDate))
                {
                    value = AppData.taxDate;
                }
                return value;
            }
            set
            {
                AppData.taxDate = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class changes it except the setter.
        /// </summary>
        private static bool isSbChecking = false;
        public static bool IsSbChecking 
        {
            get { return AppData.isSbChecking; }
            set { AppData.isSbChecking = value; }
        }

        /// <summary>
        /// 当前客户端版本号
        /// </summary>
        public static string VersionText { get; set; }

        /// <summary>
        /// 用户机器唯一ID
        /// </summary>
        public static string GUID { get; set; }

        /// <summary>
        /// 中介ID
        /// </summary>
        public static string MtNo { get; set; }

        /// <summary>
        /// Maps eleven-digit code strings to detailed descriptions, such as token expired or
        /// invalid, parameter conversion errors and missing objects. The dictionary is public and
        /// mutable, so callers can add or overwrite entries after startup.
        /// </summary>
        public static Dictionary<string, string> ErrorCodesForDev = new Dictionary<string, string>();
        
        /// <summary>
        /// Uses the same fourteen keys as ErrorCodesForDev, but gives user-facing text; for
        /// example, code 00020000004 means a JSON conversion error in the developer table and just
        /// "server busy" here.
        /// </summary>
        public static Dictionary<string, string> ErrorCodes = new Dictionary<string, string>();

        /// <summary>
        /// Starts null and holds whatever WPF Window a caller assigns; readers must allow for null.
        /// </summary>
        public static Window CenterWindow = null;

        /// <summary>
        /// Starts false and is changed only through IsForcibly.
        /// </summary>
        private static bool isForcibly = false;
        public static bool IsForcibly
        {
            get
            {
               return AppData.isForcibly;
            }
            set
            {
                AppData.isForcibly = value;
            }
        }

        public static string VersionContent { get; set; }

        /// <summary>
        /// Runs once, before the first access to any member. Dictionary.Add throws on a duplicate
        /// key, so adding a key twice here would make type initialization fail and leave the whole
        /// class unusable.
        /// </summary>
        static AppData()
        {
            AppData.ErrorCodesForDev.Add("00020000001", "该服务不存在");
            AppData.ErrorCodesForDev.Add("00020000002", "系统内部错误");
            AppData.ErrorCodesForDev.Add("00020000003", "需要的参数不存在");
            AppData.ErrorCodesForDev.Add("00020000004", "参数JSON转换错误");
            AppData.ErrorCodesForDev.Add("00020000005", "token已过期");
            AppData.ErrorCodesForDev.Add("00020000006", "修改对象不存在");
            AppData.ErrorCodesForDev.Add("00020000007", "渠道不存在");
            AppData.ErrorCodesForDev.Add("00020000008", "token无效");
            AppData.ErrorCodesForDev.Add("00020000009", "自定义错误");
            AppData.ErrorCodesForDev.Add("00020000010", "参数Int转换错误");
            AppData.ErrorCodesForDev.Add("00020000011", "参数验证");
            AppData.ErrorCodesForDev.Add("00020000012", "逻辑验证");
            AppData.ErrorCodesForDev.Add("00020020001", "中介部门信息不存在");
            AppData.ErrorCodesForDev.Add("00020020002", "账套信息不存在");

            // Each key added to ErrorCodesForDev is added here too, so a code found in one table
            // can also be looked up in the other.
            AppData.ErrorCodes.Add("00020000001", "该服务不存在");
            AppData.ErrorCodes.Add("00020000002", "服务器繁忙");
            AppData.ErrorCodes.Add("00020000003", "服务器繁忙");
            AppData.ErrorCodes.Add("00020000004", "服务器繁忙");
            AppData.ErrorCodes.Add("00020000005", "服务已过期，请重新登录");
            AppData.ErrorCodes.Add("00020000006", "服务器繁忙");
            AppData.ErrorCodes.Add("00020000007", "服务器繁忙");
            AppData.ErrorCodes.Add("00020000008", "用户异常，请确认用户信息");
            AppData.ErrorCodes.Add("00020000009", "服务器繁忙");
            AppData.ErrorCodes.Add("00020000010", "服务器繁忙");
            AppData.ErrorCodes.Add("00020000011", "服务器繁忙");
            AppData.ErrorCodes.Add("00020000012", "服务器繁忙");
            AppData.ErrorCodes.Add("00020020001", "中介部门信息不存在");
            AppData.ErrorCodes.Add("00020020002", "账套信息不存在");
        }
    }
}
