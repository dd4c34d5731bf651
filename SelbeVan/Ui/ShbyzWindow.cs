namespace SelbeVan.Ui
{
    /// <summary>
    /// 税号不一致提示窗口：当前企业的纳税人识别号在已安装的开票软件目录中找不到
    /// </summary>
    public class ShbyzWindow : MessageWindow
    {
        /// <summary>
        /// 企业的纳税人识别号与授权信息不一致，请联系您的财税顾问！
        /// </summary>
        private const string NSRSBH_DIFFERENT_MESSAGE = "企业的纳税人识别号与授权信息不一致，请联系您的财税顾问！";

        public ShbyzWindow()
            : base("更新数据", NSRSBH_DIFFERENT_MESSAGE)
        {
        }
    }
}
