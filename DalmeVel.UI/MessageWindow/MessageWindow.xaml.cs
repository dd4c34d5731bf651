/*
 * Shows a list of Customer records in a data grid, in a window that can be dragged by its canvas
 * and shut with a close button.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DalmeVel.Models;

namespace DalmeVel.UI.Views.MessageWindow
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑：列出服务器上有、本机没有的客户
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// MessageWindow
        /// </summary>
        /// <param name="customers">本机没有的客户</param>
        public MessageWindow(List<Customer> customers)
        {
            InitializeComponent();
            // The grid shows the caller's list object itself; List<T> raises no change
            // notifications, so later changes to it don't refresh the grid.
            dgCustomers.ItemsSource = customers;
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
