/*
 * Confirms leaving the client. Built without an argument, it shuts the application down on confirm
 * and shows a different message when AppData.IsSbChecking is set. Built with a non-empty string,
 * it instead closes its owner, raises ExitClicked and opens a new LogonWindow.
 */
using System.Windows;
using System.Windows.Input;
using DalmeVel.Services;

namespace DalmeVel.UI.Views
{
    /// <summary>
    /// 关闭窗体
    /// </summary>
    public partial class CloseWindow : Window
    {
        /// <summary>
        /// Raised only on the return-to-logon path, after this window and its owner have closed.
        /// </summary>
        internal event System.EventHandler<ServiceEventArgs<bool>> ExitClicked;

        /// <summary>
        /// Non-empty only through the string constructor; it selects the return-to-logon path in
        /// btnConfig_Click.
        /// </summary>
        string value = string.Empty;

        /// <summary>
        /// 关闭客户端
        /// </summary>
        internal CloseWindow()
        {
            InitializeComponent();
            if (AppData.IsSbChecking)
            {
                txtMsg.Text = "正在等待申报结果，请不要关闭我";
                btnConfig.Content = "狠心关闭";
            }
        }

        internal CloseWindow(string value)
        {
            InitializeComponent();
            this.value = value;
            txtMsg.Text = "确认退出到登录界面吗？";
        }

        /// <summary>
        /// 退出系统
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfig_Click(object sender, RoutedEventArgs e)
        {
            // This path calls Owner.Close, so a caller using the string constructor must set Owner
            // first.
            if (!string.IsNullOrEmpty(this.value))
            {
                // The logon window is created before the owner closes and is shown only after the
                // ExitClicked subscribers have run.
                LogonWindow login = new LogonWindow();
                this.Close();
                this.Owner.Close();
                if (this.ExitClicked != null)
                {
                    this.ExitClicked(this, new ServiceEventArgs<bool>(true));
                }
                login.Show();
                return;
            }
            // An empty value ends the whole application, not just this dialog.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 关闭提示窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
