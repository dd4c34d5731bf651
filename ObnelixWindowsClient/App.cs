/*
 * Runs WPF startup for a single-instance desktop client, then opens a loading window and installs
 * crash logging. A named mutex derived from the assembly name detects an already running copy,
 * which is woken before this process exits. Startup then checks the OS version, fills a SystemInfo
 * object for the loading window, ensures the InvoiceExtractionService Windows service exists or is
 * started, and corrects the local date from network time. Each of these steps logs its own
 * failures so startup can continue. Unhandled exceptions on the UI dispatcher and the AppDomain
 * are logged with a crash record code.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Linq;
using SelbeVan.Ui;
using SelbeVan.Utils;
using DalmeVel.Utilities;
using DalmeVel.UI.Views;
using SystemInfo = Common.SystemInfo;

namespace ObnelixWindowsClient
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Held in a field so the named mutex, initially owned by this process, stays referenced
        /// for the App's lifetime and later launches keep seeing createdNew as false.
        /// </summary>
        private System.Threading.Mutex mutex;

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            bool createdNew;
            // The mutex name is the assembly name, so every copy of this executable competes for
            // the same system-wide object.
            mutex = new System.Threading.Mutex(true, this.GetType().Assembly.GetName().Name, out createdNew);
            if (!createdNew)
            {
                //唤醒已运行的程序
                ThirdApplicationHelper.IsRun(this.GetType().Assembly.GetName().Name);
                //退出本程序
                Environment.Exit(0);
            }

            // A version below 5.13 only opens a modal message window, which blocks until closed.
            if (ComputerInformationHelper.GetOSVersion() < 5.13m)
            {
                var messageWindow = new MessageWindow("不支持当前操作系统", "当前操作系统不支持【易财宝财税助手】，请更换电脑安装或联系您的财税顾问！",true);
                messageWindow.ShowDialog();
            }

            // 系统信息
            var systemInfo = new SystemInfo();
            // ProductVersion is read from the executable's file version resource, not from the
            // assembly version.
            systemInfo.LocalVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Windows.Application.ResourceAssembly.Location).ProductVersion;  //获取版本号
            systemInfo.VersionText = "易财宝（易财宝财税助手v" + System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Windows.Application.ResourceAssembly.Location).ProductVersion + "）";
            systemInfo.TabControlType = TabControlType.CallatorAccounting;
            systemInfo.UserDefinition = true;
            systemInfo.RunMode = Mode.Development;
            systemInfo.RunEnvironment = RunEnvironment.Release;

            //启动开票软件识别服务
            StartInvoiceExtractionService();

            // 不是消除广播时间，只是矫正本地时间
            ResetLocalTime();

            // The loading window receives the SystemInfo built above, so the fields must be set
            // before this line.
            var loadingWindow = new LoadingWindow(systemInfo);
            loadingWindow.Show();
            // These handlers are added after the service and clock steps, so exceptions raised
            // earlier in startup are not recorded by them.
            System.Windows.Application.Current.DispatcherUnhandledException += (sender1, e1) =>
            {
                try
                {
                    LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, "ObnelixWindowsClient, DispatcherUnhandledException : " + e1.Exception.Message + e1.Exception.StackTrace + e1.Exception.Source, true, DalmeVel.Services.LogRecordTypeCode.ApplicationCrashCode);
                }
                catch (Exception ex)
                {
                    // If LogsUtils itself throws, this fallback logs the logging failure ex, not
                    // the original unhandled exception.
                    Logger.WriteLog(DalmeVel.Utilities.LogLevel.Error, "ObnelixWindowsClient, DispatcherUnhandledException : " + ex.Message + ex.Source + ex.StackTrace);
                }
            };
            AppDomain.CurrentDomain.UnhandledException += (sender1, e1) =>
            {
                try
                {
                    Exception ex = e1.ExceptionObject as Exception;
                    LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, "ObnelixWindowsClient, UnhandledException : " + ex.Message + ex.StackTrace + ex.Source, true, DalmeVel.Services.LogRecordTypeCode.ApplicationCrashCode);
                }
                catch (Exception ex)
                {
                    Logger.WriteLog(DalmeVel.Utilities.LogLevel.Error, "ObnelixWindowsClient, UnhandledException : " + ex.Message + ex.StackTrace + ex.Source);
                }
            };
            base.OnStartup(e);
        }

        private void MenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var menuItem = sender as System.Windows.Controls.MenuItem;
                // The menu item's Tag holds the text copied to the clipboard.
                System.Windows.Clipboard.SetText(menuItem?.Tag.ToString());
            }
            catch (Exception ex)
            {
                LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 启动开票软件识别服务
        /// </summary>
        private void StartInvoiceExtractionService()
        {
            ServiceController[] services = ServiceController.GetServices();
            var invoiceExtractionService =
                services.FirstOrDefault(service => service.ServiceName == "InvoiceExtractionService");

            // When the service is missing, Install.bat in the application folder is run hidden
            // with argument "10", and WaitForExit blocks startup until the batch ends. The service
            // is not started here afterwards.
            if (invoiceExtractionService == null)
            {
                Process process = null;
                try
                {
                    process = new Process();
                    process.StartInfo.WorkingDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
                    process.StartInfo.FileName = "Install.bat";
                    process.StartInfo.Arguments = "10";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();
                    process.WaitForExit();
                }
                catch (Exception ex)
                {
                    LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, ex.Message + ex.StackTrace, true);
                }
                finally
                {
                    process?.Dispose();
                }
            }
            else
            {
                Logger.WriteLog(DalmeVel.Utilities.LogLevel.Info, invoiceExtractionService.DisplayName);
                // A service that is pending, or that this user may not start, is logged and startup
                // continues.
                try
                {
                    // Start is only requested and not awaited, so the service may still be
                    // starting when startup continues.
                    if (invoiceExtractionService.Status != ServiceControllerStatus.Running) invoiceExtractionService.Start();
                }
                catch (InvalidOperationException ex)
                {
                    LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, ex.Message + ex.StackTrace, true);
                }
            }
            // Every controller returned by GetServices is disposed, including the one used above,
            // so none may be used after this loop.
            foreach (ServiceController service in services)
            {
                service.Dispose();
            }
        }

        /// <summary>
        /// 消除广播时间。
        /// 实质上，是矫正本地时间
        /// </summary>
        private void ResetLocalTime()
        {
            try
            {
                // Any failure, such as no network, lands in the catch below and the clock is left
                // unchanged.
                DateTime netTime = TimeUtils.GMT2Local(TimeUtils.GetNetDate());  //获取北京时间（即GMT+8时区或CST）
                //如果网络时间和本地时间不是同一天的话。
                string localDate = System.DateTime.Now.ToShortDateString();
                string netDate = netTime.ToShortDateString();
                // Only the short date strings are compared, so a clock off by hours on the same
                // day is kept. For example, local 23:50 against network 00:10 of the next day
                // differ and trigger a reset.
                if (localDate != netDate)
                {
                    SYSTEMTIME st = new SYSTEMTIME();
                    st.FromDateTime(netTime);
                    TimeUtils.SetLocalTime(ref st);
                }
            }
            catch (Exception ex)
            {
                LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, ex.Message + ex.StackTrace, true);
            }
        }
    }
}
