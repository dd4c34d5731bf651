/*
 * Shows a startup splash window that fills a progress bar, then hands over to the logon window.
 * The constructor loads shared styles, copies the supplied system info into static app state,
 * picks server URLs for the run environment and product, and starts a worker thread. That thread
 * asks the UI thread to create the progress delegate, waits for it, then sends values 0 to 99 back
 * to the UI thread. On the UI thread, tick 5 unpacks a local installer package and refreshes
 * shortcuts. The final tick starts an asynchronous version check, opens LogonWindow and closes
 * this window.
 */
using DalmeVel.Services;
using DalmeVel.Services.Models;
using DalmeVel.UI.Upgrade;
using DalmeVel.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Threading;
namespace DalmeVel.UI.Views
{
    /// <summary>
    /// LoadingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingWindow : Window
    {
        private const string SetupName = "ObnelixWindowsClient";
        /// <summary>
        /// Kept for SetSAPURL, which reads RunEnvironment and ProductType from it.
        /// </summary>
        private ISystemInfo info;
        public LoadingWindow(ISystemInfo info)
        {
            InitializeComponent();//先初始化组件，呈现一个加载界面，然后再去从网页获取最新版本
            // Each dictionary is appended to the application-wide merged dictionaries, so its
            // styles apply to every window. When two dictionaries define the same key, the one
            // added later wins, so this order matters.
            LoadStyles("/DalmeVel.UI;component/UIStyle/ObnelixButton.xaml");
            LoadStyles("/DalmeVel.UI;component/UIStyle/ObnelixStatusBar.xaml");
            LoadStyles("/DalmeVel.UI;component/UIStyle/ObnelixWindows.xaml");
            LoadStyles("/DalmeVel.UI;component/UIStyle/ObnelixBase.xaml");
            LoadStyles("/DalmeVel.UI;component/UIStyle/ObnelixMenu.xaml");
            LoadStyles("/DalmeVel.UI;component/UIStyle/ObnelixTabItem.xaml");

            // These static copies are shared with the rest of the application; SetProgressValue
            // reads ProductType back through SystemInfoManager, not through the field.
            SystemInfoManager.systemInfo = info;
            AppData.LocalVersion = info.LocalVersion;
            AppData.VersionText = info.VersionText;

            this.tbkLocation.Text = info.ProductName;
            this.info = info;
            // Must run before the progress thread starts, because tick 5 builds the package path
            // from ServerDownLoadUrl.
            SetSAPURL();

            this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/sap_ico.ico"));
            // A new Thread is a foreground thread by default. RunProgress itself only waits and
            // sleeps, and all UI work is marshalled to the dispatcher.
            Thread thread = new Thread(RunProgress);
            thread.Start();


            //System.ini里面Version代表客户端版本号，如果尚未写入，则将当前版本号写入system.ini文件中，
            //后面如果要再升级，传递给JalnoVik.exe进程
            if (DalmeVel.Utilities.SafeNativeMethods.INIGetStringValue(Environment.CurrentDirectory + "\\System.ini", "LocalVersion", "Version", "0") == "0")
            {
                // INIGetStringValue returns the default "0" when the key is absent, so the version
                // is written on first run. A stored value of exactly "0" is also overwritten.
                DalmeVel.Utilities.SafeNativeMethods.INIWriteValue(Environment.CurrentDirectory + "\\System.ini", "LocalVersion", "Version",
                    DalmeVel.Services.AppData.LocalVersion);
            }

            RunJalnoVikBackstage();
        }

 


        private void LoadStyles(string stylesPath)
        {
            // LoadComponent parses the XAML resource at the relative pack path. The as-cast gives
            // null if its root is not a ResourceDictionary.
            ResourceDictionary rd = Application.LoadComponent(new Uri(stylesPath, UriKind.Relative)) as ResourceDictionary;
            Application.Current.Resources.MergedDictionaries.Add(rd);
        }

        //加载进度滚动条
        private void ShowProgressBar()
        {
            try
            {
                // The delegate is created on the UI thread; RunProgress waits for it to be non-null
                // before sending progress.
                progressHandler = new LoadDataHandle(SetProgressValue);
            }
            catch (Exception error) { Logger.WriteLog(LogLevel.Error, "3、" + error.Message); }
        }

        /// <summary>
        /// The signature matches SetProgressValue, so Dispatcher.Invoke can pass the tick as its
        /// single argument.
        /// </summary>
        private delegate void LoadDataHandle(int nValue);
        /// <summary>
        /// Stays null until ShowProgressBar runs on the UI thread; RunProgress polls it as its
        /// start signal.
        /// </summary>
        LoadDataHandle progressHandler;
        /// <summary>
        /// Runs on the UI thread for each tick, so the unzip, shortcut and update work below blocks
        /// the window while it runs.
        /// </summary>
        private void SetProgressValue(int value)
        {
            try
            {
                proBar.Value = value;
                txtPercent.Text = value + "%";
                if (value == 5)
                {
                    // At tick 5 the installer package name is the last segment of
                    // ServerDownLoadUrl, set in SetSAPURL; for
                    // ".../download/ObnelixWindowsClient_Fiscal_Installer.zip" this is
                    // "\ObnelixWindowsClient_Fiscal_Installer.zip" under the current directory.
                    // LastIndexOf keeps the leading slash, which acts as the path separator.
                    string localPackage = Environment.CurrentDirectory + AppData.ServerDownLoadUrl.Substring(AppData.ServerDownLoadUrl.LastIndexOf('/'));

                   // UnZip extracts into the current directory, and shortcuts are refreshed only
                   // when it reports success.
                   if (DalmeVel.UI.Upgrade.DocManager.UnZip(localPackage, Environment.CurrentDirectory))
                   {
                       string lnkName;
                       string un_lnkName;
                       // Chooses the shortcut and uninstall-shortcut names by product. Any other
                       // product type gets the same names as Init.
                       switch (DalmeVel.Utilities.SystemInfoManager.systemInfo.ProductType)
                       {
                           case ProductType.Fiscal: lnkName = "慧算账财税助手"; un_lnkName = "卸载慧算账财税助手";break;
                           case ProductType.Init: lnkName = "慧算账初始化工具"; un_lnkName = "卸载慧算账初始化工具";break;
                           case ProductType.CQSoftware: lnkName = "慧算账重庆客户端"; un_lnkName = "卸载慧算账重庆客户端";break;
                           default: lnkName = "慧算账初始化工具"; un_lnkName = "卸载慧算账初始化工具";break;
                       }

                       DalmeVel.UI.Upgrade.DocManager.DeleteUninstall(un_lnkName,lnkName);
                       DalmeVel.UI.Upgrade.DocManager.CreateShortcut(un_lnkName,lnkName);
                   }
                }
                // The loop in RunProgress stops at 99, so Maximum - 1 is the last value ever sent;
                // this branch therefore runs once, on the UI thread, and must stay tied to the
                // loop bound.
                if (value == proBar.Maximum - 1)
                {
                    // Only starts the check; its result arrives later through GetVersionCompleted,
                    // possibly after this window has closed.
                    UpdateProgram();

                    // Sleeps on the UI thread, so the window stays frozen at the final value for
                    // 200 ms before LogonWindow opens.
                    Thread.Sleep(200);
                    LogonWindow win = new LogonWindow();
                    win.Show();
                    this.Close();
                }
            }
            catch (Exception ex) { Logger.WriteLog(LogLevel.Error, "2、" + ex.Message); }
        }



        private void RunProgress()
        {
            try
            {
                // BeginInvoke queues ShowProgressBar without waiting. While the constructor still
                // occupies the UI thread, the call cannot run yet.
                System.Windows.Forms.MethodInvoker showProgressBar = new System.Windows.Forms.MethodInvoker(ShowProgressBar);
                this.Dispatcher.BeginInvoke(showProgressBar);

                // 等待进度条完成加载
                while (progressHandler == null)
                {
                    // Polls once per second, so the bar can start up to a second after the handler
                    // exists.
                    Thread.Sleep(1000);
                }

                // Sends 0 through 99 about 10 ms apart, plus the time each UI call takes. Invoke
                // blocks until SetProgressValue returns, so the slow ticks 5 and 99 hold up the
                // loop.
                for (int i = 0; i < 100; i++)
                {
                    Thread.Sleep(10);
                    this.Dispatcher.Invoke(progressHandler, i);
                }
            }
            catch (Exception ex) { Logger.WriteLog(LogLevel.Error, "1、" + ex.Message); }
        }

        //启动升级
        private void UpdateProgram()
        {
            VersionService versionService = new VersionService();
            // Both handlers are attached before GetVersionAsync is called, so the result is
            // delivered through them.
            versionService.GetVersionCompleted += (sender, e) =>
            {
                // The upgrader starts only when the result asks for an upgrade and the Update/Open
                // INI key is absent or "0".
                if (e.Result.NeedUpgrade && DalmeVel.Utilities.SafeNativeMethods.INIGetStringValue(Environment.CurrentDirectory + "\\System.ini", "Update", "Open", "0") == "0")
                {
                    // Arguments are joined with '&' in a fixed order: download URL, server
                    // version, content, local version, forced flag. JalnoVik.exe is resolved from
                    // the startup path, not the current directory.
                    System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + "\\JalnoVik.exe",
                 AppData.ServerDownLoadUrl + "&" + AppData.ServerVersion + "&" + e.Result.content + "&" + AppData.LocalVersion + "&"
                 + AppData.IsForcibly.ToString());
                }
            };
            versionService.WebErrorOccurred += (sender, e) =>
            {
                // Web errors are only logged at Info level, and no upgrade is started.
                Logger.WriteLog(LogLevel.Info, e.Result);
            };
            versionService.GetVersionAsync();
        }


        private void RunJalnoVikBackstage()
        {
            // Other product types start no background updater.
            if (SystemInfoManager.systemInfo.ProductType == ProductType.Fiscal)//控制自助工具的后台升级程序JalnoVikBackstage.exe
            {
                // Checks by process name first, so a second copy is not started.
                if (!RunThirdAppliaction.IsRun("JalnoVikBackstage"))
                {
                    // The executable is looked up in the UpdateBackground folder under the current
                    // directory.
                    RunThirdAppliaction.Run(Environment.CurrentDirectory + "\\UpdateBackground", "JalnoVikBackstage.exe");
                }
            }
        }

        //设置服务器路径
        private void SetSAPURL()
        {
            //服务器
            switch (info.RunEnvironment)
            {
                // Each environment pairs an API base with a download folder. Values not listed
                // fall back to the Product pair.
                case RunEnvironment.Dev:
                    AppData.BaseUrl = "https://ftspdev.service.example/api/";
                    AppData.ServerVersionUrl = "https://sapdev.service.example/download/";
                    break;
                case RunEnvironment.Demo:
                    AppData.BaseUrl = "https://ftspdemo.service.example/api/";
                    AppData.ServerVersionUrl = "https://sapdemo.service.example/download/";
                    break;
                case RunEnvironment.Pre:
                    AppData.BaseUrl = "https://ftsppre.service.example/api/";
                    AppData.ServerVersionUrl = "https://sappre.service.example/download/";
                    break;
                case RunEnvironment.Test:
                    AppData.BaseUrl = "https://ftsptest.service.example/api/";
                    AppData.ServerVersionUrl = "https://saptest.service.example/download/";
                    break;
                case RunEnvironment.TestB:
                    AppData.BaseUrl = "https://ftsptestb.service.example/api/";
                    AppData.ServerVersionUrl = "https://saptestb.service.example/download/";
                    break;
                case RunEnvironment.Product:
                    AppData.BaseUrl = "https://obnelix.service.example/api/";
                    AppData.ServerVersionUrl = "https://sap.service.example/download/";
                    break;
                default:
                    AppData.BaseUrl = "https://obnelix.service.example/api/";
                    AppData.ServerVersionUrl = "https://sap.service.example/download/";
                    break;
            }
            // Copies the folder URL before a file name is appended, so both URLs share one folder.
            // For example, Product with Fiscal gives a version file ending
            // "ObnelixWindowsClient_Fiscal_Installer.xml" and a package ending
            // "ObnelixWindowsClient_Fiscal_Installer.zip" in the same download folder.
            AppData.ServerDownLoadUrl = AppData.ServerVersionUrl;
            // For a product type outside these three, nothing is appended and both URLs stay at
            // the folder ending in '/'. The tick-5 package path is then the current directory plus
            // "/".
            switch (this.info.ProductType)
            {
                case ProductType.Fiscal:
                    AppData.ServerVersionUrl += "ObnelixWindowsClient_Fiscal_Installer.xml";
                    AppData.ServerDownLoadUrl += "ObnelixWindowsClient_Fiscal_Installer.zip";
                    break;
                case ProductType.Init:
                    AppData.ServerVersionUrl += "ObnelixWindowsClient_Init_Installer.xml";//初始化工具客户端
                    AppData.ServerDownLoadUrl += "ObnelixWindowsClient_Init_Installer.zip";//初始化工具客户端
                    break;
                case ProductType.CQSoftware:
                    AppData.ServerVersionUrl += "ObnelixWindowsClient_chongqing_Installer.xml";
                    AppData.ServerDownLoadUrl += "ObnelixWindowsClient_chongqing_Installer.zip";
                    break;
            }
        }
    }
}
