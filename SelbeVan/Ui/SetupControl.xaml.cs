/*
 * A settings menu kept in a popup that a toggle button opens and closes. Its items open the
 * service agreement and the online manual in the default browser, show the version window as a
 * modal dialog, or raise CheckUpdateClicked with the value true. The update check itself is left
 * to whoever subscribes, and every item except the agreement closes the popup.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelbeVan.Business;
using SelbeVan.Utils;

namespace SelbeVan.Ui
{
    /// <summary>
    /// SetupControl.xaml 的交互逻辑
    /// </summary>
    public partial class SetupControl : UserControl
    {
        /// <summary>
        /// Carries true each time it is raised; this control does nothing more for an update check.
        /// </summary>
        public event EventHandler<DalmeVel.Services.ServiceEventArgs<bool>> CheckUpdateClicked;
        public SetupControl()
        {
            InitializeComponent();         
        }
     
        private void Popup_Opened(object sender, EventArgs e)
        {

        }

        private void Popup_Closed(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Flips the popup between open and closed.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (Popup.IsOpen)
            {
                Popup.IsOpen = false;
            }
            else {
                Popup.IsOpen = true;
            }
        }

        //服务协议
        private void serviceAgreement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the agreement page through the shell's default handler for the link. A
                // failure is logged, and the popup stays open either way.
                Process.Start("http://www.fiscal-vendor.example/legal/pd/pc.html");
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, ex.Message + ex.StackTrace);
            }
        }
        //打开版本信息窗口
        private void aboutFiscalAssistants_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
            // Modal, owned by the main window held in InitData, and it blocks until closed.
            UpdateLogWindow w = new UpdateLogWindow();
            w.Owner = InitData.CurrentWindow;
            w.ShowDialog();
        }
        //检测更新
        private void checkUpdate_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raising with no subscribers does nothing, and the popup closes either way.
            CheckUpdateClicked?.Invoke(this, new DalmeVel.Services.ServiceEventArgs<bool>(true));
            Popup.IsOpen = false;
        }
        //操作手册
        private void OperationManual_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the online manual with the default handler, then closes the popup.
            Process.Start("https://help.fiscal-vendor.example/fiscalassistant/");
            Popup.IsOpen = false;
        }
    }
}
