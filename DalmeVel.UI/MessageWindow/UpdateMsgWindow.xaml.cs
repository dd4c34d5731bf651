/*
 * Shows a fixed notice about a forced upgrade and holds no data; its only actions are closing on
 * the button and dragging the window when the left mouse button is pressed on the canvas.
 */
using System.Windows;
using System.Windows.Input;

namespace DalmeVel.UI.Views.MessageWindow
{
    /// <summary>
    /// UpdateMsgWindow.xaml 的交互逻辑：强制升级提示
    /// </summary>
    public partial class UpdateMsgWindow : Window
    {
        /// <summary>
        /// UpdateMsgWindow
        /// </summary>
        public UpdateMsgWindow()
        {
            InitializeComponent();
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
