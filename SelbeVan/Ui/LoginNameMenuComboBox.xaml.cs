/*
 * Shows the signed-in name on a toggle button that opens and closes a popup menu, and handles that
 * menu's four actions: log out, change password, and start two external helper tools through
 * ThirdApplicationHelper. The control does not log out itself; it only raises LogoutClicked for
 * its host. The event carries true when the user picks log out and false after a successful
 * password change, so a subscriber can tell the two cases apart.
 */
using SelbeVan.Business;
using SelbeVan.Utils;
using DalmeVel.Services;
using DalmeVel.UI.Views;
using DalmeVel.UI.Views.MessageWindow;
using DalmeVel.Utilities;
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SelbeVan.Ui
{
    /// <summary>
    /// 登录名与菜单下拉框
    /// LoginNameMenuComboBox.xaml 的交互逻辑
    /// </summary>
    public partial class LoginNameMenuComboBox : UserControl
    {
        public LoginNameMenuComboBox()
        {
            InitializeComponent();
        }

        public string Text
        {
            // The getter calls ToString on Content, so it expects Content to have been set; a
            // value assigned with surrounding spaces reads back trimmed.
            get { return this.ToggleButton.Content.ToString().Trim(); }
            set { this.ToggleButton.Content = value; }
        }

        /// <summary>
        /// 退出回调
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> LogoutClicked;

        private void ToggleButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each click flips the popup, so a second click on the button closes the menu it
            // opened.
            if (this.Popup.IsOpen == true)
            {
                this.Popup.IsOpen = false;
            }
            else
            {
                this.Popup.IsOpen = true;
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loginOut_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LogoutClicked?.Invoke(this, new ServiceEventArgs<bool>(true));
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void changePassword_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ChangePasswordWindow window = new ChangePasswordWindow();
            window.Owner = InitData.CurrentWindow;
            // The handler is attached before ShowDialog so it can react while the dialog is open.
            // A false result does nothing, which leaves the dialog open for another try; a true
            // result closes it, shows the success window, and only then raises the event.
            window.ChangePasswordChanged += (sender2, e2) =>
            {
                if (e2.Result)
                {
                    if (window != null)
                    {
                        window.Close();
                    }
                    ChangePasswordSuccessWindow win2 = new ChangePasswordSuccessWindow();
                    win2.Owner = InitData.CurrentWindow;
                    win2.ShowDialog();

                    // Passes false, unlike the log-out item's true, so the host knows the sign-out
                    // follows a password change.
                    this.LogoutClicked?.Invoke(this, new ServiceEventArgs<bool>(false));
                }
            };
            window.ShowDialog();
        }

        /// <summary>
        /// 出口退税辅助工具入口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void enterpriseInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A false return means the tool was not started and shows a message; an exception
                // from the launch is caught below instead of reaching the UI thread.
                if (!ThirdApplicationHelper.RunCkts())
                {
                    new ResultMsgWindow("未检测到出口退税辅助工具，请检查相关文件是否存在").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new ResultMsgWindow(ex);
            }
        }

        /// <summary>
        /// 启动发票助手
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void enterpriseCard_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!ThirdApplicationHelper.RunFpzs())
                {
                    new ResultMsgWindow("未检测到发票助手，请检查相关文件是否存在").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new ResultMsgWindow(ex);
            }
        }
    }
}
