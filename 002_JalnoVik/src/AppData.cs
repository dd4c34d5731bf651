namespace JalnoVik
{
    /// <summary>
    /// 升级参数：App 从启动参数中取得，MainWindow 读取。
    /// </summary>
    public static class AppData
    {
        /// <summary>
        /// 升级包下载地址
        /// </summary>
        public static string ServerUpgradeFileUrl { get; set; }

        /// <summary>
        /// 服务器版本
        /// </summary>
        public static string ServerVersion { get; set; }

        /// <summary>
        /// 更新内容
        /// </summary>
        public static string UpdateLog { get; set; }

        /// <summary>
        /// 本地版本
        /// </summary>
        public static string LocalVersion { get; set; }

        /// <summary>
        /// 是否强制升级
        /// </summary>
        public static bool IsForcibly { get; set; }
    }
}
