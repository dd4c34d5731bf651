/*
 * Drives the sign-in window. It draws a four-digit picture code and fills the user name and
 * remembered password from the users LoginService stores. It then checks the input, hands the
 * credentials to LoginService and opens MainWindow on success. The current picture code lives in
 * checkCode; the constructor, a failed login, a web error and a click on the image each replace it
 * with a fresh ValidCode, and txtValid_TextChanged and btnLogin_Click compare typed text against
 * it. The user name box feeds the lbname suggestion list, whose selection fills the password and
 * the remember box, and Enter in the window calls btnLogin_Click unless lbname has just used that
 * Enter.
 */
using DalmeVel.Models;
using DalmeVel.UI.Views;
using DalmeVel.UI.Views.MessageWindow;
using DalmeVel.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Configuration;
using DalmeVel.Services;

namespace DalmeVel.UI.Views
{
    /// <summary>
    /// LogonWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LogonWindow : Window
    {
        /// <summary>
        /// Text of the picture code now shown in imgValid; typed text is compared against it
        /// case-insensitively, and it is replaced together with the image whenever a new ValidCode
        /// is made.
        /// </summary>
        string checkCode;
        /// <summary>
        /// Cleared by lbname_KeyDown when Enter picks a suggestion, so LoginWindow_KeyDown, which
        /// receives that same bubbled Enter, skips the login once and sets the flag back to true.
        /// </summary>
        private bool isLogonEnter = true;
        /// <summary>
        /// Set after the first successful non-Test login opens MainWindow, so a second success from
        /// LoginCompleted cannot open another one.
        /// </summary>
        bool haveMainOpen = false;

        internal LogonWindow()
        {
            InitializeComponent();
            // Four numeric characters; the image and its CheckCode come from the same ValidCode
            // object, so the picture and checkCode stay paired.
            DalmeVel.UI.UiHelper.ValidCode validCode = new UiHelper.ValidCode(4, UiHelper.ValidCode.CodeType.Numbers);
            this.imgValid.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
            checkCode = validCode.CheckCode;
            this.txtVersion.Text = AppData.VersionText;
            this.txtVersion1.Text = AppData.VersionText;
            this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/sap_ico.ico", UriKind.Absolute));

            // The gridCszssc area, whose link is handled in txtCszssc_MouseLeftButtonDown, is
            // shown only for the Fiscal product type.
            if (SystemInfoManager.systemInfo.ProductType == ProductType.Fiscal)
            {
                this.gridCszssc.Visibility = Visibility.Visible;
            }
            else
            {
                this.gridCszssc.Visibility = Visibility.Collapsed;
            }
        }

        // 默认用户名
        private void DefaultUserName()
        {
            LoginService loginService = new LoginService();
            List<User> loginUsers = loginService.GetUsers();
            // Keeps every user whose LastDate equals the latest LastDate, and Max is evaluated
            // again for each element. On an empty list FindAll never calls the predicate, so Max
            // is not reached and the box stays unchanged.
            List<User> latestUsers = loginUsers.FindAll(t => t.LastDate == loginUsers.Max(m => m.LastDate));

            // When several users tie on the latest date, each assignment overwrites the one
            // before, so the box ends with the last tied user in list order.
            foreach (User lastUser in latestUsers)
            {
                this.txtUserNum.Text = lastUser.LoginName;
            }
        }

        /// <summary>
        /// Pairs starting the loading animation with showing its overlay, and stopping it with
        /// hiding it, so each login handler needs one call to switch both.
        /// </summary>
        private void LoadingControlVisibility(bool visible)
        {
            if (visible)
            {
                loadingControl.Start();
                loadingGrid.Visibility = Visibility.Visible;
            }
            else
            {
                loadingControl.Stop();
                loadingGrid.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 登录按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // GUID 标识码  登录成功 生命周期结束
            AppData.GUID = Guid.NewGuid().ToString().Replace("-", "");

            // A new LoginService is made per click, so the handlers attached below belong to this
            // attempt alone and do not pile up across repeated clicks.
            LoginService loginService = new LoginService();
            // In Test run mode, input checks and the picture code are skipped entirely, and the
            // test account from the program's appSettings (TestUserName, TestPassword) is logged in.
            if (SystemInfoManager.systemInfo.RunMode == Mode.Test)
            {
                LoadingControlVisibility(true);
                loginService.LoginCompleted += (sender1, e1) =>
                {
                    LoadingControlVisibility(false);

                    // An empty or null Result means success; any other text is the error message
                    // to show.
                    if (string.IsNullOrEmpty(e1.Result))
                    {
                        // Unlike the normal path, Test mode opens MainWindow without checking
                        // haveMainOpen.
                        MainWindow mainWin = new MainWindow();
                        this.Close();
                        mainWin.Show();
                    }
                    else
                    {
                        this.txbWrongMsg.Text = e1.Result;
                        // A failed attempt draws a new code, so the next attempt needs the new
                        // one.
                        UiHelper.ValidCode validCode = new UiHelper.ValidCode(4, UiHelper.ValidCode.CodeType.Numbers);
                        this.imgValid.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
                        checkCode = validCode.CheckCode;
                    }
                };
                loginService.WebErrorOccurred += (sender1, e1) =>
                {
                    LoadingControlVisibility(false);
                    // A null Result leaves the previous message in place; a new code is drawn in
                    // either case.
                    if (e1.Result != null)
                    {
                        this.txbWrongMsg.Text = e1.Result;
                    }

                    UiHelper.ValidCode validCode = new UiHelper.ValidCode(4, UiHelper.ValidCode.CodeType.Numbers);
                    this.imgValid.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
                    checkCode = validCode.CheckCode;
                };
                // Handlers are attached before this call, so they are in place whenever the
                // service raises its result. IsChecked.Value needs the remember box to hold true
                // or false; a null state makes Value throw InvalidOperationException.
                loginService.LoginAsync(ConfigurationManager.AppSettings["TestUserName"], ConfigurationManager.AppSettings["TestPassword"], IsRememberPassword.IsChecked.Value);
            }
            else
            {
                // While AppData.IsForcibly is true, the click opens the update dialog modally and
                // ends there, so no credentials are checked or sent.
                if (DalmeVel.Services.AppData.IsForcibly == true)
                {
                    UpdateMsgWindow win = new UpdateMsgWindow();
                    win.Owner = this;
                    win.ShowDialog();
                    return;
                }
                // Checks run in order: user name, then password, then picture code. The first one
                // that is empty after trimming gets the message, selection and focus, and the
                // click ends there.
                if (string.IsNullOrEmpty(txtUserNum.Text.Trim()))
                {
                    this.txbWrongMsg.Text = "请输入用户名";
                    this.txtUserNum.SelectAll();
                    this.txtUserNum.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtPassword.Password.Trim()))
                {
                    this.txbWrongMsg.Text = "请输入密码";
                    // txtPassword is a composite control; selection and focus go to its inner
                    // password box.
                    this.txtPassword.password.SelectAll();
                    this.txtPassword.password.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtValid.Text.Trim()))
                {
                    this.txbWrongMsg.Text = "请输入验证码";
                    this.txtValid.SelectAll();
                    this.txtValid.Focus();
                    return;
                }

                // In the Dev and Test environments the picture code passes on length alone: 1 to 4
                // characters after trimming, so "7" passes and "12345" fails. Other environments
                // need an exact case-insensitive match with checkCode.
                if (SystemInfoManager.systemInfo.RunEnvironment == RunEnvironment.Dev || SystemInfoManager.systemInfo.RunEnvironment == RunEnvironment.Test)
                {
                    if (txtValid.Text.ToUpper().Trim().Length <= 4 && this.txtValid.Text.ToUpper().Trim().Length >= 1)
                    {
                        this.txtUserNum.SelectAll();
                        this.txbWrongMsg.Text = string.Empty;
                    }
                    else
                    {
                        this.txbWrongMsg.Text = "验证码错误";
                        this.txtValid.SelectAll();
                        this.txtValid.Focus();
                        return;
                    }
                }
                else
                {
                    // Example: with checkCode "0427", typing " 0427 " trims to a match, while
                    // "0428" shows the error and selects the code box again.
                    if (txtValid.Text.ToUpper().Trim() != checkCode.ToUpper())
                    {
                        this.txbWrongMsg.Text = "验证码错误";
                        this.txtValid.SelectAll();
                        this.txtValid.Focus();
                        return;
                    }
                    else
                    {
                        this.txtUserNum.SelectAll();
                        this.txbWrongMsg.Text = string.Empty;
                    }
                }
                
                this.LoadingControlVisibility(true);
                loginService.LoginCompleted += (sender1, e1) =>
                {
                    LoadingControlVisibility(false);

                    if (string.IsNullOrEmpty(e1.Result))
                    {
                        if (!haveMainOpen)
                        {
                            MainWindow win = new MainWindow();
                            this.Close();
                            win.Show();
                            haveMainOpen = true;
                        }
                    }
                    else
                    {
                        // One specific Result text opens the first-login password change dialog
                        // and passes it the trimmed password just typed; no new picture code is
                        // drawn on this path.
                        if (e1.Result == "初次登录，请先修改密码。")
                        {
                            ChangePasswordForFirstLogonWindow win = new ChangePasswordForFirstLogonWindow(this.txtPassword.Password.Trim());
                            win.Owner = this;
                            win.ShowDialog();
                        }
                        else
                        {
                            this.txbWrongMsg.Text = e1.Result;
                            // On any other failure, ImgValud shows image 1184721 beside the code
                            // box, the same image txtValid_TextChanged uses for a mismatch, and a
                            // new code replaces the old one.
                            this.ImgValud.Visibility = Visibility.Visible;
                            this.ImgValud.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/DalmeVel.UI;component/Image/1184721.png", UriKind.Relative));
                            UiHelper.ValidCode validCode = new UiHelper.ValidCode(4, UiHelper.ValidCode.CodeType.Numbers);
                            this.imgValid.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
                            checkCode = validCode.CheckCode;
                        }
                    }
                };
                loginService.WebErrorOccurred += (sender1, e1) =>
                {
                    LoadingControlVisibility(false);

                    // A non-null Result is replaced by a fixed busy message rather than shown; a
                    // null Result leaves the previous text.
                    if (e1.Result != null)
                    {
                        this.txbWrongMsg.Text = "服务器繁忙,请稍后重试";
                    }
                    this.ImgValud.Visibility = Visibility.Visible;
                    this.ImgValud.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/DalmeVel.UI;component/Image/1184721.png", UriKind.Relative));
                    UiHelper.ValidCode validCode = new UiHelper.ValidCode(4, UiHelper.ValidCode.CodeType.Numbers);
                    this.imgValid.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
                    checkCode = validCode.CheckCode;
                };
                
                // The product type picks the service call: Init and Fiscal have their own methods
                // and any other type uses LoginAsync. All three get the trimmed user name and
                // password.
                if (SystemInfoManager.systemInfo.ProductType == DalmeVel.Utilities.ProductType.Init)
                {
                    loginService.LoginInitAsync(txtUserNum.Text.Trim(), txtPassword.Password.Trim(), IsRememberPassword.IsChecked.Value);
                }
                else if (SystemInfoManager.systemInfo.ProductType == ProductType.Fiscal)
                {
                    loginService.LoginFiscalAsync(txtUserNum.Text.Trim(), txtPassword.Password.Trim(), IsRememberPassword.IsChecked.Value);
                }
                else
                {
                    loginService.LoginAsync(txtUserNum.Text.Trim(), txtPassword.Password.Trim(), IsRememberPassword.IsChecked.Value);
                }
            }
        }

        /// <summary>
        /// Cancel and the close button both end the whole application, not just this window.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void imgValid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A code already typed belongs to the old image, so the marker switches to image
            // 1184721 before the new code is drawn; the typed text is kept.
            if (this.txtValid.Text.Trim().Length > 0)
            {
                this.ImgValud.Visibility = Visibility.Visible;
                this.ImgValud.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/DalmeVel.UI;component/Image/1184721.png", UriKind.Relative));
            }
            UiHelper.ValidCode validCode = new UiHelper.ValidCode(4, UiHelper.ValidCode.CodeType.Numbers);
            this.imgValid.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
            checkCode = validCode.CheckCode;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }


        /// <summary>
        /// Minimizes the window, the same as btnMinSize_Click.
        /// </summary>
        private void ___Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void txtValid_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.txbWrongMsg.Text = string.Empty;
            // Only the Dev environment uses the length-only check here, while btnLogin_Click also
            // treats Test that way; in Test this handler still compares with checkCode.
            if (SystemInfoManager.systemInfo.RunEnvironment == RunEnvironment.Dev)
            {
                if (txtValid.Text.Trim().Length <= 4 && txtValid.Text.Trim().Length >= 1)
                {
                    this.ImgValud.Visibility = Visibility.Visible;
                    this.ImgValud.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/DalmeVel.UI;component/Image/1184723.png", UriKind.Relative));
                    this.txbWrongMsg.Text = string.Empty;
                }
                else
                {
                    this.ImgValud.Visibility = Visibility.Visible;
                    this.ImgValud.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/DalmeVel.UI;component/Image/1184721.png", UriKind.Relative));
                    this.txbWrongMsg.Text = "请输入验证码";
                }
            }
            else
            {
                // Comparison waits for exactly four characters, and other lengths hide the marker
                // instead of showing it as wrong. Example: with checkCode "5093", typing "509"
                // hides it, "5093" shows image 1184723, and "5094" shows 1184721 with the error.
                if (txtValid.Text.Trim().Length == 4)
                {
                    ImgValud.Visibility = Visibility.Visible;
                    if (txtValid.Text.ToUpper().Trim() == checkCode.ToUpper())
                    {
                        this.ImgValud.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/DalmeVel.UI;component/Image/1184723.png", UriKind.Relative));
                        this.txbWrongMsg.Text = string.Empty;
                    }
                    else
                    {
                        this.ImgValud.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/DalmeVel.UI;component/Image/1184721.png", UriKind.Relative));
                        this.txbWrongMsg.Text = "验证码错误";
                    }
                }
                else ImgValud.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 窗口载入 登陆界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the form from the first user GetUsers returns; with no stored users the fields
            // stay empty.
            LoginService loginService = new LoginService();
            List<User> loginUsers = loginService.GetUsers();
            if (loginUsers.Count > 0)
            {
                User lastUser = loginUsers[0];
                this.txtUserNum.Text = lastUser.LoginName;
                // A stored IsRememberPassword of "0" means the password was remembered. The
                // password is decrypted into the password box, the remember box is checked and
                // focus moves to the code box, leaving only the code to type.
                if (lastUser.IsRememberPassword == "0" && !string.IsNullOrEmpty(lastUser.Password))
                {
                    this.txtPassword.password.Password = LoginService.Decrypt(lastUser.Password);
                }
                this.IsRememberPassword.IsChecked = lastUser.IsRememberPassword == "0";
                if (lastUser.IsRememberPassword == "0")
                {
                    this.txtValid.Focus();
                }
            }
            // Setting txtUserNum.Text above raises txtUserNum_TextChanged, which can show the
            // suggestion list, so the list is hidden again here after loading.
            this.lbname.Visibility = Visibility.Collapsed;
        }

        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The page address comes from AppData.ServerVersionUrl: the text after the last
                // slash is cut, every "download" is removed, and a fixed page path is added. So a
                // value shaped base/download/file becomes base/ plus the path. With no slash,
                // Substring gets -1 and throws, which the catch logs.
                System.Diagnostics.Process.Start(DalmeVel.Services.AppData.ServerVersionUrl.Substring(0, DalmeVel.Services.AppData.ServerVersionUrl.LastIndexOf("/")).Replace("download", string.Empty) + "portal/findpwd.jsp");
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
            }
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            this.txbWrongMsg.Text = string.Empty;
        }

        private void LoginWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the left mouse button is not down
                // at the time; the catch logs it and the window keeps working.
                this.DragMove();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 用户文本发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtUserNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            txbWrongMsg.Text = string.Empty;
            // The list is rebuilt from GetUsers on every edit of the user name.
            lbname.Items.Clear();
            List<string> result = new List<string>();
            string loginKeyWord = txtUserNum.Text.Trim();
            LoginService loginService = new LoginService();
            List<User> loginUsers = loginService.GetUsers();
            // An empty keyword matches nothing, so clearing the box hides the list. Contains is
            // ordinal and case-sensitive: with names "ab01" and "cd02", typing "0" shows both and
            // typing "AB" shows neither.
            foreach (User tempUser in loginUsers)
            {
                //为空
                if (string.IsNullOrEmpty(loginKeyWord))
                {

                }
                //包含
                else if (tempUser.LoginName.Contains(loginKeyWord))
                {
                    result.Add(tempUser.LoginName);
                }
            }
            result.ForEach(delegate(string name) { lbname.Items.Add(name); });
            if (result.Count == 0)
            {
                lbname.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbname.Visibility = Visibility.Visible;
            }
        }

        private void lbname_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a chosen suggestion copies it into the user name box and moves focus to the
            // password. The list is hidden after Text is set, because that assignment raises
            // txtUserNum_TextChanged, which refills and shows the list.
            if (e.Key == Key.Enter && this.lbname.SelectedItems.Count > 0)
            {
                isLogonEnter = false;
                this.txtUserNum.Text = this.lbname.SelectedItems[0].ToString();
                this.lbname.Visibility = Visibility.Collapsed;
                this.txtPassword.password.Focus();
            }
        }

        /// <summary>
        /// A mouse selection copies the name but, unlike the Enter path, does not move focus.
        /// </summary>
        private void lbname_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.lbname.SelectedItems.Count > 0)
            {
                this.txtUserNum.Text = this.lbname.SelectedItems[0].ToString();
                this.lbname.Visibility = Visibility.Collapsed;
            }
        }

        private void txtUserNum_KeyUp(object sender, KeyEventArgs e)
        {
            // Down arrow moves focus into the visible list so arrow keys and Enter work there; Tab
            // hides the list on both key down and key up.
            if (e.Key == Key.Down && this.lbname.Visibility == Visibility.Visible)
            {
                this.lbname.Focus();
            }
            if (e.Key == Key.Tab)
            {
                this.lbname.Visibility = Visibility.Collapsed;
            }
        }

        private void LoginWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.isLogonEnter)
            {
                if (e.Key == Key.Return)
                {
                    // Passes null for sender and args; btnLogin_Click reads neither.
                    this.btnLogin_Click(null, null);
                }
            }
            else
            {
                this.isLogonEnter = true;
            }
        }

        private void btnMinSize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 用户文本框获取焦点的时候加载最近登录用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtUserNum_GotFocus(object sender, RoutedEventArgs e)
        {
            // On focus the list shows every stored user, not filtered by the current text; with no
            // users its visibility is left as it was.
            this.lbname.Items.Clear();
            LoginService loginService = new LoginService();
            List<User> loginUsers = loginService.GetUsers();
            foreach (User tempUser in loginUsers)
            {
                lbname.Items.Add(tempUser.LoginName);
            }
            if (lbname.Items.Count > 0)
            {
                this.lbname.Visibility = Visibility.Visible;
            }
        }

        private void txtUserNum_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                lbname.Visibility = Visibility.Collapsed;
            }
        }

        private void lbname_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void txtUserNum_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lbname.Items.Count > 0)
            {
                this.lbname.Visibility = Visibility.Visible;
            }
        }

        private void lbname_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is also raised when the list is cleared or refilled; this count
            // check skips those empty selections. The code relies on GetUserByName returning a
            // user for each name that GetUsers listed.
            if (this.lbname.SelectedItems.Count > 0)
            {
                LoginService loginService = new LoginService();
                User selectedUser = loginService.GetUserByName(this.lbname.SelectedItems[0].ToString());
                // A remembered user gets the decrypted password, and any other user gets an empty
                // box, so a previous user's password does not stay.
                if (selectedUser.IsRememberPassword == "0" && !string.IsNullOrEmpty(selectedUser.Password))
                {
                    this.txtPassword.password.Password = LoginService.Decrypt(selectedUser.Password);
                }
                else
                {
                    this.txtPassword.password.Password = "";
                }
                this.IsRememberPassword.IsChecked = selectedUser.IsRememberPassword == "0";
                if (selectedUser.IsRememberPassword == "0")
                {
                    this.txtValid.Focus();
                }
            }
        }

        private void IsAgree_Checked(object sender, RoutedEventArgs e)
        {
            // Reads the box's current state, so the handler sets the style for either state.
            bool isAgree = this.IsAgree.IsChecked.Value;
            Style btnStyle = null;
            if (isAgree)
            {
                // Agreed gives the normal button style; not agreed gives the disabled-looking
                // style. A missing or non-Style resource yields null from the cast, and the style
                // is then left unchanged.
                btnStyle = this.FindResource("ObnelixNotIncludedBackGroundButtonStyle") as Style;
            }
            else
            {
                btnStyle = this.FindResource("ObnelixIsNotEnabledButtonStyle") as Style;
            }
            // btnLogin can still be null if this runs while InitializeComponent is building the
            // window; the check avoids touching it then.
            if (this.btnLogin != null && btnStyle != null)
            {
                this.btnLogin.Style = btnStyle;
            }

            // 发现木有的时候，添加个弹窗
            if (this.btnLogin != null && isAgree == false)
            {
                // When the box reads unchecked, the contract window opens modally with this window
                // passed to it.
                UserContractWindow win = new UserContractWindow(this);
                win.ShowDialog();
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the fixed page in the system's default handler; any failure to start it is
                // logged and the click is not marked handled.
                System.Diagnostics.Process.Start("http://www.company.example/legal/pd/pc.html");
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
            }
        }

        private void txtPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the inner password box's text, so typing replaces a filled-in password.
            this.txtPassword.password.SelectAll();
        }

        private void txtCszssc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the help page for the Fiscal area; a failure to start it is logged with
                // ex.Source added to the message.
                System.Diagnostics.Process.Start("https://help.company.example/fiscalassistant/");
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.Error, ex.Message + ex.Source + ex.StackTrace);
            }
        }
    }
}
