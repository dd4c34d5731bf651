/*
 * Shows a short message in a dialog that closes itself about two seconds after it loads. A Windows
 * Forms timer is started in Window_Loaded, and its first tick closes the window and stops the
 * timer, so it acts only once. The string constructor only prepares the window, so the caller must
 * show it. The exception constructor also logs the message and stack trace, then shows itself
 * modally.
 */
using System;
using System.Windows;

using System.Windows.Forms;
using SelbeVan.Business;
using SelbeVan.Utils;

namespace SelbeVan.Ui
{
    /// <summary>
    /// ResultMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResultMsgWindow : Window
    {
        /// <summary>
        /// 定时器 
        /// </summary>
        System.Windows.Forms.Timer myTimer = new Timer();
        /// <summary>
        /// ResultMsgWindow
        /// </summary>
        public ResultMsgWindow()
        {
            // This constructor sets no text and no owner; the timer from the field initializer is
            // still started on load.
            InitializeComponent();
        }

        /// <summary>
        /// ResultMsgWindow
        /// </summary>
        /// <param name="msg"></param>
        public ResultMsgWindow(string msg)
        {
            InitializeComponent();
            // Replaces the timer that the field initializer created, before any Tick handler is
            // attached.
            myTimer = new System.Windows.Forms.Timer();
            txtTip.Text = msg;
            Owner = InitData.CurrentWindow;
        }

        /// <summary>
        /// ResultMsgWindow
        /// </summary>
        /// <param name="ex"></param>
        public ResultMsgWindow(Exception ex)
        {
            InitializeComponent();
            myTimer = new System.Windows.Forms.Timer();
            txtTip.Text = ex.Message;
            Owner = InitData.CurrentWindow;
            LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.NetError, ex.Message + ex.StackTrace);
            ShowDialog();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            myTimer.Tick += new EventHandler(TimerEventProcessor);
            // The interval is 2000 milliseconds, so the window closes about two seconds after
            // loading.
            myTimer.Interval = 2000;
            myTimer.Start();
        }

        #region  定时器
        private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            // Closing first and then stopping the timer ensures Close runs once, on the first tick
            // only.
            Close();
            myTimer.Stop();
        }
        #endregion

    }
}
