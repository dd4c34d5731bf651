/*
 * A draggable dialog that, once loaded, puts the local version in its title and lists the update
 * notes from AppData.VersionContent, one per list item; both close buttons just close it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalmeVel.Services;

namespace SelbeVan.Ui
{
    /// <summary>
    /// UpdateLogWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateLogWindow : Window
    {
        public UpdateLogWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Notes are split on ';' with empty parts dropped, so "a;;b;" gives two items, "a" and
        /// "b", and a null text gives an empty list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtTitle.Text = "关于优企财税助手（当前版本V" + AppData.LocalVersion + "）";
            // 版本检查取得的更新内容，一条一行
            lbUpdateLog.ItemsSource = (AppData.VersionContent ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>
        /// Both close buttons do the same thing.
        /// </summary>
        private void btnCls_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Called from the left-button press, which DragMove needs; without the button held
            // down it throws.
            DragMove();
        }
    }
}
