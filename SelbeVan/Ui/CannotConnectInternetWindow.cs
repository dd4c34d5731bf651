namespace SelbeVan.Ui
{
    /// <summary>
    /// 无法连接互联网提示窗口
    /// </summary>
    public class CannotConnectInternetWindow : MessageWindow
    {
        /// <summary>
        /// 无法连接互联网，请检查网络连接后重试
        /// </summary>
        private const string CANNOT_CONNECT_MESSAGE = "无法连接互联网，请检查网络连接后重试";

        /// <param name="title">窗口标题，即被中断的操作，如"上传发票"</param>
        public CannotConnectInternetWindow(string title)
            : base(title, CANNOT_CONNECT_MESSAGE)
        {
        }
    }
}
