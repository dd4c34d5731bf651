/*
 * Animates a loading caption by cycling its trailing dots on a dispatcher timer that Start and
 * Stop switch on and off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DalmeVel.UI.Views.UserControls
{
    /// <summary>
    /// LoadingWaitingControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingWaitingControl : UserControl
    {
        public LoadingWaitingControl() 
        {
            InitializeComponent();

            timer = new DispatcherTimer();
            timer.Tick += new EventHandler(timer_Tick);
            // One step every 300 ms, so a full five-step cycle takes 1.5 seconds.
            timer.Interval = TimeSpan.FromMilliseconds(300);
        }

        internal void Start() 
        {
            this.timer.Start();
        }

        internal void Stop() 
        {
            this.timer.Stop();
        }

        DispatcherTimer timer;

        void timer_Tick(object sender, EventArgs e)
        {
            // The 4-character label plus 1 to 5 dots gives trimmed lengths 5 to 9; each length
            // moves to the next, 9 wraps to one dot, and any other length leaves the text
            // unchanged.
            if (t1.Text.Trim().Length == 9)
                t1.Text = "正在加载.";
            else if (t1.Text.Trim().Length == 8)
                t1.Text = "正在加载.....";
            else if (t1.Text.Trim().Length == 7)
                t1.Text = "正在加载....";
            else if (t1.Text.Trim().Length == 6)
                t1.Text = "正在加载...";
            else if (t1.Text.Trim().Length == 5)
                t1.Text = "正在加载..";
        }
    }
}
