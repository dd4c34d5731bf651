/*
 * Lets a signed-in user change their password. The save button checks the three password boxes
 * locally, then calls LoginService.ChangePasswordAsync with AppData's MtNo and UserID. Server
 * rejections appear in the window, and web errors appear in a message dialog. Success is reported
 * only through ChangePasswordChanged; closing the window is left to the subscriber.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DalmeVel.Services;

namespace SelbeVan.Ui
{
    /// <summary>
    /// ChangePasswordWindow.xaml 的交互逻辑：已登录用户修改密码
    /// </summary>
    public partial class ChangePasswordWindow : Window
    {
        /// <summary>
        /// 修改密码成功时以true回调；窗口由订阅方关闭
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> ChangePasswordChanged;

        public ChangePasswordWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 拖动窗体
        /// </summary>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 密码框获取焦点，清空错误信息
        /// </summary>
        private void password_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking any password box clears the error, so a stale message does not linger while
            // the user retypes.
            txbWrongMsg.Text = "";
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order and stop at the first failure. Because of Trim, entries that
            // are blank or contain only spaces count as empty.
            if (pwdOld.Password.Trim().Length <= 0)
            {
                txbWrongMsg.Text = "请输入原密码";
                return;
            }
            if (pwdNew.Password.Trim().Length <= 0)
            {
                txbWrongMsg.Text = "请输入新密码";
                return;
            }
            // Length is measured after trimming, so "  abcd  " (8 characters, 4 after trimming) is
            // rejected.
            if (pwdNew.Password.Trim().Length < 6)
            {
                txbWrongMsg.Text = "新密码须为6~20位，请核对";
                return;
            }
            // The comparison uses the untrimmed text, so a trailing space in only one box counts
            // as a mismatch.
            if (pwdNew.Password != pwdConfirm.Password)
            {
                txbWrongMsg.Text = "密码不一致，请重新输入。";
                return;
            }

            LoginService service = new LoginService();
            // The lambda parameters have new names so they do not clash with the click handler's
            // own sender and e.
            service.ChangePasswordCompleted += (sender1, e1) =>
            {
                if (e1.Result.success)
                {
                    ChangePasswordChanged?.Invoke(this, new ServiceEventArgs<bool>(true));
                }
                else
                {
                    // The server's message is shown in place, and the window stays open for
                    // another try.
                    txbWrongMsg.Text = e1.Result.message;
                }
            };
            service.WebErrorOccurred += (sender2, e2) =>
            {
                new ResultMsgWindow(e2.Result).ShowDialog();
            };
            service.ChangePasswordAsync(AppData.MtNo, AppData.UserID, pwdOld.Password, pwdNew.Password);
        }
    }
}
