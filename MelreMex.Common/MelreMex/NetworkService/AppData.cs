/*
 * Keeps process-wide state in static members that the network and storage code share: the server
 * base URL, the login token and credentials, extraction settings, update and file-lock flags, and
 * error-code tables. The static constructor runs once, before any member is first read. It picks
 * the base URL for the current run environment and seeds the extraction defaults. Other classes
 * read these values when they build a request. For example, HttpClient copies UserName when it is
 * created, and HttpClientManager copies Token when it sends. Each request therefore carries
 * whatever values are current at that moment.
 */
using System;
using System.Collections.Generic;

namespace MelreMex.NetworkService
{
    public static class AppData
    {

        #region 所有属性

        /// <summary>
        /// Set by InitAPIURL during static construction; after that it changes only when a caller
        /// assigns BaseUrl. UploadService joins its API paths directly onto this value, so the
        /// trailing slash on each address matters.
        /// </summary>
        private static string baseUrl;
        /// <summary>
        /// 请求的URL
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                return baseUrl;
            }
            set
            {
                baseUrl = value;
            }
        }

        /// <summary>
        /// 开发模式，错误码，错误信息清单
        /// </summary>
        public static Dictionary<string, string> ErrorCodesForDev = new Dictionary<string, string>();

        /// <summary>
        /// 错误码，错误信息清单
        /// </summary>
        public static Dictionary<string, string> ErrorCodes = new Dictionary<string, string>();

        /// <summary>
        /// 访问令牌
        /// </summary>
        public static string Token { get; set; }

        /// <summary>
        /// 用户名，为手机号
        /// </summary>
        public static string UserName { get; set; }
        
        /// <summary>
        /// 密码
        /// </summary>
        public static string PassWord { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public static string CustomerName { get; set; }

        /// <summary>
        /// 今天是否已提取。True 已提取；False 未提取
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public static bool IsExtractedByToday { get; set; }

        /// <summary>
        /// 是否客户端首次上传本期发票。True 首次上传，False 不是首次上传
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public static bool IsFirstUploadedByToday { get; set; }

        /// <summary>
        /// 提取关键字，根据购方税号生成，唯一标识
        /// </summary>
        public static string ExtractKey { get; set; }

        /// <summary>
        /// 提取时间
        /// </summary>
        public static string ExtractTime { get; set; }

        /// <summary>
        /// 提取功能
        /// </summary>
        public static string ExtractFunction { get; set; }
        
        /// <summary>
        /// Starts false and changes only when a caller assigns IsForcibly.
        /// </summary>
        private static bool isForcibly=false;
        /// <summary>
        /// 是否强制更新
        /// </summary>
        public static bool IsForcibly
        {
            get
            {
                return isForcibly;
            }
            set
            {
                isForcibly = value;
            }
        }

        /// <summary>
        /// 提取间隔时间
        /// </summary>
        public static int ExtractionInterval { get; set; }

        /// <summary>
        /// 软件版本编号
        /// </summary>
        public static string VersionText { get; set; }
        /// <summary>
        /// 软件文件是否被锁标志
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public static bool IsLocked { get; set; }

        /// <summary>
        /// 删除被锁定的软件文件是否成功标志
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public static bool IsDeleteLockedFileSuccess { get; set; }

        /// <summary>
        /// 删除被锁定的软件文件是否超过三次标志
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public static bool IsLockedMoreThan3 { get; set; }

        /// <summary>
        /// 程序GUID标志，唯一
        /// </summary>
        public static string GUID { get; set; }

        /// <summary>
        /// 软件版本具体内容
        /// </summary>
        public static string VersionContent { get; set; }
        /// <summary>
        /// 当前开发环境，默认生产环境
        /// </summary>
        public static Common.RunEnvironment Environment { get; set; }

        /// <summary>
        /// 加密盐
        /// </summary>
        public const string Salt = "SALT_PLACEHOLDER";

        #endregion


        #region 构造函数

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static AppData()
        {
            // This runs first so the base URL already exists when the defaults below are set.
            // InitAPIURL also fills Environment from the local setting before it chooses an
            // address.
            InitAPIURL();

            // These values exist before any other code can read the properties, because a static
            // constructor finishes before the first member access.
            ExtractFunction = "SearchInv";
            ExtractTime = "20160505113409";
            ExtractKey = "D675D2B0-EF75-4042-A3B2-CADC00A8A852";
            ExtractionInterval = 300000;
        }

        /// <summary>
        /// 初始化API URL
        /// </summary>
        private static void InitAPIURL()
        {
            // Sets Environment from the local setting, production when there is none.
            Util.GetEnvironmentFromLocal();

            // An environment value not listed below falls to the default branch, which uses the
            // same address as PROD.
            switch (Environment)
            {
                case Common.RunEnvironment.DEV:
                    baseUrl = "https://dev.invoice-platform.example/api/";
                    break;
                case Common.RunEnvironment.DEMO:
                    baseUrl = "https://demo.invoice-platform.example/api/";
                    break;
                case Common.RunEnvironment.PRE:
                    baseUrl = "https://pre.invoice-platform.example/api/";
                    break;
                case Common.RunEnvironment.TEST:
                    baseUrl = "https://test.invoice-platform.example/api/";
                    break;
                case Common.RunEnvironment.TESTB:
                    baseUrl = "https://testb.invoice-platform.example/api/";
                    break;
                case Common.RunEnvironment.PROD:
                    baseUrl = "https://invoice-platform.example/api/";
                    break;
                default:
                    baseUrl = "https://invoice-platform.example/api/";
                    break;
            }
            // 服务端地址：.exe.config 中有 BaseUrl 时代替按运行环境选定的地址
            if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["BaseUrl"]))
            {
                // A non-empty BaseUrl entry in the application config replaces the address chosen
                // above, whatever the environment. An empty or absent entry leaves that address in
                // place.
                baseUrl = System.Configuration.ConfigurationManager.AppSettings["BaseUrl"];
            }
        }

        #endregion
    }
}
