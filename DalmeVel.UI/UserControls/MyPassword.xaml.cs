/*
 * Wraps a PasswordBox, exposes its text through Password, and raises PasswordTextChanged on every
 * edit so the host can react to the change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DalmeVel.Services;

namespace DalmeVel.UI.Views.UserControls
{
    /// <summary>
    /// MyPassword.xaml 的交互逻辑：密码输入框
    /// </summary>
    public partial class MyPassword : UserControl
    {
        /// <summary>
        /// 密码改变时引发，Result 为要显示的提示（空串表示清除提示）
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> PasswordTextChanged;

        public MyPassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 输入的密码
        /// </summary>
        public string Password
        {
            get { return this.password.Password; }
        }

        private void password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.PasswordTextChanged != null)
            {
                // Always sends an empty string, so each keystroke clears whatever hint the host is
                // showing.
                this.PasswordTextChanged(this, new ServiceEventArgs<string>(string.Empty));
            }
        }
    }
}
