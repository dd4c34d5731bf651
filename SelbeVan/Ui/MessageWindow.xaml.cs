/*
 * Shows a borderless-style message window with a title and text. When it is built with exit set to
 * true, its close button ends the whole process with code 0 instead of just closing. Pressing the
 * left button on the canvas lets the user drag the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelbeVan.Ui
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
    {
        bool exit = false;
        public MessageWindow(string title, string content, bool exit = false)
        {
            InitializeComponent();
            this.Title = title;
            txtTitle.Text = title;
            txtContent.Text = content;
            this.exit = exit;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Environment.Exit ends the process here, so Close below is reached only when exit is
            // false.
            if( exit )
                System.Environment.Exit(0);
            this.Close();
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must be called while the left mouse button is down, which holds inside this
            // handler.
            this.DragMove();
        }
    }
}
