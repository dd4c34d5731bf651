/*
 * Shows the message passed to the constructor, then closes itself. The Loaded handler starts a
 * countdown, and the first tick of that countdown stops the timer and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DalmeVel.UI.Views
{
    /// <summary>
    /// ResultMsgWindow.xaml 的交互逻辑：显示一条结果提示，2秒后自行关闭
    /// </summary>
    public partial class ResultMsgWindow : Window
    {
        /// <summary>
        /// 定时器
        /// </summary>
        private readonly DispatcherTimer closeTimer = new DispatcherTimer();

        /// <summary>
        /// ResultMsgWindow
        /// </summary>
        /// <param name="msg">提示内容</param>
        public ResultMsgWindow(string msg)
        {
            InitializeComponent();
            txtTip.Text = msg;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The countdown starts from Loaded, so the two seconds run from when the window
            // appears, not from when it is constructed.
            closeTimer.Tick += TimerEventProcessor;
            closeTimer.Interval = TimeSpan.FromMilliseconds(2000);
            closeTimer.Start();
        }

        private void TimerEventProcessor(object sender, EventArgs e)
        {
            // Stopping the timer first keeps it from ticking again once the window is closed.
            closeTimer.Stop();
            Close();
        }
    }
}
