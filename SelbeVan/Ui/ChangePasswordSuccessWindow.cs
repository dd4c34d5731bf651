/*
 * Shows a small confirmation window after a password change. The btnCls and btnClose buttons both
 * close it, and pressing the left mouse button on its canvas lets the user drag the window.
 */
using Common;
using SelbeVan.Business;
using SelbeVan.Models;
using SelbeVan.Utils;
using DalmeVel.Services;
using DalmeVel.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
namespace SelbeVan.Ui
{
    /// <summary>
    /// ChangePasswordSuccessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangePasswordSuccessWindow : Window
    {
        public ChangePasswordSuccessWindow()
        {
            InitializeComponent();
        }

        private void btnCls_Click(object sender, RoutedEventArgs e)
        {
           
            this.Close();
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is down, which holds inside this handler.
            this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            
            this.Close();
        }
    }


}
