namespace SelbeVan.Ui
{
    /// <summary>
    /// 上传报关单确认窗口：确定/取消经CallBackHandler回调（true为确定），同UploadConfirmWindow
    /// </summary>
    public class UploadBgdConfirmWindow : UploadConfirmWindow
    {
        public UploadBgdConfirmWindow()
        {
            txtTitle.Text = "确定要上传报关单吗？";
        }
    }
}
