namespace MelreMex.Model
{
    /// <summary>
    /// 用户登录之后的信息
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
        
        /// <summary>
        /// 最后登陆时间
        /// </summary>
        public string LastDate { get; set; }

        /// <summary>
        /// 首次提取发票信息标记? "1"-是首次; "0"-否;
        /// </summary>
        public string IsFirstExtraction { get; set; }

        /// <summary>
        /// 软件安装标记? "1"-已安装; "0"-未安装;
        /// </summary>
        public string IsInstalledInvoiceExtraction { get; set; }
    }

}
