/*
 * Tells the user the installed version is current and lists its release notes, turning the
 * semicolon-separated note string into one note per line; the window drags by its canvas and
 * closes with its button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DalmeVel.Services;

namespace DalmeVel.UI.Views.MessageWindow
{
    /// <summary>
    /// UpgradeWindow.xaml 的交互逻辑：已是最新版本，显示本版本的更新说明
    /// </summary>
    public partial class UpgradeWindow : Window
    {
        /// <summary>
        /// UpgradeWindow
        /// </summary>
        /// <param name="content">更新说明，各条以“;”分隔</param>
        public UpgradeWindow(string content)
        {
            InitializeComponent();
            txtTitle.Text = "当前已是最新版本 " + AppData.LocalVersion;
            // Empty items are dropped, so "Fix A;;Add B;" shows two lines, Fix A and Add B;
            // content must not be null or Split throws.
            txtContent.Text = string.Join(Environment.NewLine, content.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
