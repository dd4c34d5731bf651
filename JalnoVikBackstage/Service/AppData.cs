namespace JalnoVikBackstage.Service
{
    /// <summary>
    /// 后台升级程序的运行数据
    /// </summary>
    public static class AppData
    {
        /// <summary>
        /// 本地版本（客户端 System.ini 中的 LocalVersion/Version）
        /// </summary>
        public static string LocalVersion { get; set; }
    }
}
