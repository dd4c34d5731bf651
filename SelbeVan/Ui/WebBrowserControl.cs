/*
 * Hosts a browser that navigates to whatever address is assigned to Url, with a progress bar
 * running while the page loads. Setting Url stores the value, starts navigation and queues
 * metrobar.Start on the dispatcher. When loading completes, the handler shows the browser, then
 * collapses and stops the bar.
 */
using SelbeVan.Utils;
using DalmeVel.Utilities;
using DalmeVel.Models;
using System;

namespace SelbeVan.Ui
{
    public partial class WebBrowserControl
    {

        private String _url;

        public String Url
        {
            get
            {
                return _url;
            }

            set
            {
                _url = value;

                try
                {

                    // A null or empty value is stored but starts no navigation and no progress
                    // bar.
                    if (!string.IsNullOrEmpty(value))
                    {
                        // If Navigate throws, the error is only logged and the bar is not started.
                        this.gxrzWeb.Navigate(value);
                        this.Dispatcher.BeginInvoke(new Action(() => this.metrobar.Start()));
                    }
                }
                catch (Exception ex)
                {
                    //写入程序执行日志
                    LogsUtils.WriteLog(LogLevel.ERROR, ex.Message + ex.StackTrace);
                }

            }
        }

        public WebBrowserControl()
        {
            InitializeComponent();
        }

        private void gxrzWeb_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {

            try
            {

                this.gxrzWeb.Visibility = System.Windows.Visibility.Visible;
                this.metrobar.Visibility = System.Windows.Visibility.Collapsed;
                this.metrobar.Stop();
            }
            catch (Exception ex)
            {
                //写入程序执行日志
                LogsUtils.WriteLog(LogLevel.ERROR, ex.Message + ex.StackTrace);
            }

        }
    }
}
