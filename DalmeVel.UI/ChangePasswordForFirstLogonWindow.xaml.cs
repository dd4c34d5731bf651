/*
 * Runs the forced password change shown on a user's first logon. Opening the window immediately
 * requests an SMS code, and the reply sets the mode. One mode shows the code field, keeps the
 * returned code id and starts a 120-second resend countdown; the other hides the field. Saving
 * validates the inputs. In code mode it then checks the code and, only if that passes, resets the
 * password with the same id; otherwise it changes the password using the original password passed
 * in. Service results and errors appear in the message text block or a ResultMsgWindow.
 */
using DalmeVel.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DalmeVel.Services.Models;
using DalmeVel.Utilities;

namespace DalmeVel.UI.Views
{
    /// <summary>
    /// ChangePasswordForFirstLogonWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangePasswordForFirstLogonWindow : Window
    {
        /// <summary>
        /// Id returned when the SMS code is sent; both the code check and the password reset in the
        /// save path send it back, so it must be set before saving in code mode.
        /// </summary>
        private string vcodeId;
        /// <summary>
        /// Raised only after a code is sent; its single subscriber starts the resend countdown.
        /// </summary>
        private event EventHandler<ServiceEventArgs<bool>> SendCodeChanged; 

        /// <summary>
        /// 密码
        /// </summary>
        private string sourcePassword;
        /// <summary>
        /// Masked phone number for the title text; it stays null unless the stored number has
        /// exactly 11 characters, and a null here adds nothing to the title.
        /// </summary>
        private string mobile;

        public ChangePasswordForFirstLogonWindow(string sourcePassword)
        {
            InitializeComponent();
            this.sourcePassword = sourcePassword;
            this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/sap_ico.ico"));
            if (!string.IsNullOrEmpty(DalmeVel.Services.AppData.MobilePhone) &&
                DalmeVel.Services.AppData.MobilePhone.Length == 11)
            {
                // Keeps the first three and last four characters: for an 11-character value
                // abcdefghijk the result is abc****hijk.
                mobile = DalmeVel.Services.AppData.MobilePhone.Substring(0, 3) + "****" +
                         DalmeVel.Services.AppData.MobilePhone.Substring(7, 4);
            }
            // Subscribed before the first request is sent, so the countdown handler is in place
            // whenever the send reply arrives.
            this.SendCodeChanged += ChangePasswordForFirstLogonWindow_SendCodeChanged;
            // Sends the first code request as soon as the window opens; the handler ignores its
            // arguments, so nulls are passed.
            Label_MouseLeftButtonDown(null, null);
        }

        /// <summary>
        /// 关闭窗体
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

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The code field is shown only after a code was sent, so its visibility decides both
            // this check and which save path runs below.
            if (gridCode.Visibility == Visibility.Visible)
            {
                if (txtCode.Text.Trim().Length <= 0)
                {
                    txbWrongMsg.Text = "请输入短信验证码";
                    return;
                }
            }
            // Lengths are measured after trimming, so an all-space password counts as empty; the
            // match check below compares the untrimmed text.
            if (xmmPw.password.Password.Trim().Length <= 0)
            {
                txbWrongMsg.Text = "请输入新密码";
                return;
            }
            if (xmmPw.password.Password.Trim().Length < 6)
            {
                txbWrongMsg.Text = "新密码须为6~20位，请核对";
                return;
            }
            if (xmmPw.password.Password != qrxmmPw.password.Password)
            {
                txbWrongMsg.Text = "密码不一致，请重新输入。";
                return;
            }

            if (gridCode.Visibility == Visibility.Visible)
            {
                //第一次登录，需要下发验证码
                var service = new FiscalAssistantService();
                // Each click builds a new service, so these handlers do not stack up across
                // repeated saves.
                service.WebErrorOccurred += (sender1, e1) =>
                {
                    new ResultMsgWindow(e1.Result).ShowDialog();
                };
                // The reset handler is attached only after the code check succeeds, so the reset
                // call always follows a passing check and reuses the same code id.
                service.SyncCheckCodeCompleted += (sender2, e2) =>
                {
                    if (e2.Result.success)
                    {
                        service.SyncResetPasswordCompleted += (sender3, e3) =>
                        {
                            if (e3.Result.success)
                            {
                                // The window closes first, so the success dialog is shown on its
                                // own.
                                this.Close();
                                new ResultMsgWindow("修改密码成功。").ShowDialog();
                            }
                            else
                            {
                                txbWrongMsg.Text = e3.Result.message;
                            }
                        };
                        service.AsyncResetPassword(this.vcodeId, xmmPw.password.Password);
                    }
                    else
                    {
                        txbWrongMsg.Text = e2.Result.message;
                    }
                };
                // Sends the stored code id with the typed code; the code is sent as typed, without
                // trimming.
                service.AsyncCheckPwdCode(this.vcodeId, txtCode.Text);
            }
            else
            {
                //第一次登录,不需要下发验证码
                var svc = new LoginService();
                svc.ChangePasswordCompleted += (sender1, e1) =>
                {
                    if (e1.Result.success)
                    {
                        this.Close();
                        new ResultMsgWindow("修改密码成功。").ShowDialog();
                    }
                    else
                    {
                        txbWrongMsg.Text = e1.Result.message;
                    }
                };
                svc.WebErrorOccurred += (sender11, e11) =>
                {
                    new ResultMsgWindow(e11.Result).ShowDialog();
                };
                // Without a code, the change goes through LoginService, passing the original
                // password given to the constructor along with the new one.
                svc.ChangePasswordAsync(AppData.MtNo, AppData.UserID, sourcePassword, xmmPw.password.Password);
            }
        }

        /// <summary>
        /// 密码框获取焦点，清空错误信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void password_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txbWrongMsg.Text = "";
        }

        /// <summary>
        /// Requests an SMS code and disables the resend label until the countdown re-enables it;
        /// the reply switches the window between code mode and no-code mode.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
            this.lblGetCode.IsEnabled = false;
            var service = new FiscalAssistantService();
            service.WebErrorOccurred += (sender1, e1) =>
            {
                new ResultMsgWindow(e1.Result).ShowDialog();
            };

            service.SyncInitMsgCodeCompleted += (sender1, e1) =>
            {
                lblDxyzm.Visibility = Visibility.Visible;
                gridCode.Visibility = Visibility.Visible;
                // Height 300 leaves room for the code row; the no-code branch shrinks the window
                // to 262.
                this.Height = 300;
                txtTitle.Text = "您正在使用 " + AppData.UserName + " 登录示例财税客户端，这是您第一次登录本系统，已发送短信验证码至您的" + mobile + "手机号码。为保障账号安全，请修改初始密码。";
                // Saved for the check and reset calls in btnSave_Click.
                this.vcodeId = e1.Result;
                if (SendCodeChanged != null)
                {
                    this.SendCodeChanged(this, new ServiceEventArgs<bool>(true));
                }
            };

            // This reply stores no code id and hides the code field, so saving takes the
            // LoginService path.
            service.SyncInitMsgCodeWrongCompleted += (sender1, e1) =>
            {
                txtTitle.Text = "您正在使用 " + AppData.UserName + " 登录示例财税客户端，这是您第一次登录本系统，为保障账号安全，请修改初始密码。";
                lblDxyzm.Visibility = Visibility.Collapsed;
                gridCode.Visibility = Visibility.Collapsed;
                this.Height = 262;
            };
            service.AsyncGetInitPwdCode();
        }

        #region 获取短信验证码倒计时

        private void ChangePasswordForFirstLogonWindow_SendCodeChanged(object sender, ServiceEventArgs<bool> e)
        {
            // Runs the countdown on a worker so the one-second sleeps do not block the UI; every
            // label change is posted back through the dispatcher.
            Task.Factory.StartNew(() =>
            {
                // Counts from 120 down to 1, one second apart, so the label is re-enabled about
                // two minutes after the send.
                for (int i = 120; i > 0; i--)
                {
                    // BeginInvoke is asynchronous, so the lambda takes its own copy of i; a
                    // late update still shows the second it was queued for.
                    int seconds = i;
                    lblGetCode.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        lblGetCode.Content = seconds + "秒重新获取验证码";
                    }));
                    Thread.Sleep(1000);
                }
                // Posted after the last tick at the same priority, so it is applied after all
                // queued countdown updates.
                lblGetCode.Dispatcher.BeginInvoke((Action)(() =>
                {
                    lblGetCode.IsEnabled = true;
                    lblGetCode.Content = "获取短信验证码";
                }));
            });
        }

        #endregion
      
        /// <summary>
        /// Filters pastes into the code box. String data that IsStringWithChinese flags is
        /// rejected, and so is any non-string data. Any exception also cancels the paste and is
        /// logged.
        /// </summary>
        private void txtCode_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                if (e.DataObject.GetDataPresent(typeof(string)))
                {
                    String text = (String)e.DataObject.GetData(typeof(String));
                    //汉字 
                    if (text.IsStringWithChinese())
                    {
                        e.CancelCommand();
                    }
                }
                else
                {
                    e.CancelCommand();
                }
            }
            catch (Exception ex)
            {
                if (e != null)
                {
                    e.CancelCommand();
                }
                Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the message carried by the password control's event; a null result leaves the
        /// current message unchanged.
        /// </summary>
        private void password_PasswordTextChanged(object sender, ServiceEventArgs<string> e)
        {
            if (e.Result != null)
            {
                txbWrongMsg.Text = e.Result;
            }
        }
    }
}
