/*
 * Shows the user agreement above the logon window that opened it; agreeing ticks that window's
 * agreement box and closes, declining only closes, and the canvas lets the user drag the window.
 */
using System.Windows;
using System.Windows.Input;

namespace DalmeVel.UI.Views.MessageWindow
{
    /// <summary>
    /// UserContractWindow.xaml 的交互逻辑：用户协议（隐私政策），同意后重新勾选登录窗口的协议框
    /// </summary>
    public partial class UserContractWindow : Window
    {
        /// <summary>
        /// UserContractWindow
        /// </summary>
        /// <param name="owner">登录窗口</param>
        public UserContractWindow(Window owner)
        {
            InitializeComponent();
            // Owner must be a LogonWindow, because the agree handler casts it to that type and any
            // other window would throw InvalidCastException.
            this.Owner = owner;
        }

        /// <summary>
        /// 同意：勾选登录窗口的协议框（登录按钮随之可用）
        /// </summary>
        private void btnAgree_Click(object sender, RoutedEventArgs e)
        {
            ((LogonWindow)this.Owner).IsAgree.IsChecked = true;
            this.Close();
        }

        /// <summary>
        /// 不同意：协议框保持未勾选
        /// </summary>
        private void btnDisagree_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
