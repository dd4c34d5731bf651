/*
 * Runs the version check with URLs from the application config and the local version read at
 * startup. When the completion handler reports an upgrade, the package is downloaded into this
 * program's folder. Whichever of the completion or error handlers fires, the process then ends.
 */
using System;
using System.Configuration;
using System.Windows;
using DalmeVel.Services;
using JalnoVikBackstage.Service;
using AppData = JalnoVikBackstage.Service.AppData;
using ServerAppData = DalmeVel.Services.AppData;

namespace JalnoVikBackstage
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：不显示的窗口。检查服务器版本，比本地版本新时把升级包下载到客户端目录
    /// （客户端下次启动时 LoadingWindow 解压），然后退出。
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // 版本文件与升级包地址取自 JalnoVikBackstage.exe.config；本地版本来自客户端的 System.ini
            ServerAppData.ServerVersionUrl = ConfigurationManager.AppSettings["ServerVersionUrl"];
            ServerAppData.ServerDownLoadUrl = ConfigurationManager.AppSettings["ServerDownLoadUrl"];
            ServerAppData.LocalVersion = AppData.LocalVersion;

            VersionService versionService = new VersionService();
            versionService.GetVersionCompleted += (sender, e) =>
            {
                if (e.Result.NeedUpgrade)
                {
                    Utils.WriteLog("服务器版本：" + ServerAppData.ServerVersion + "，本地版本：" + AppData.LocalVersion + "，开始下载升级包");
                    try
                    {
                        // A download failure is logged and swallowed, so the process still reaches
                        // Exit.
                        Utils.WriteLog("升级包已下载：" + Utils.DownloadPackage(ServerAppData.ServerDownLoadUrl, AppDomain.CurrentDomain.BaseDirectory));
                    }
                    catch (Exception ex)
                    {
                        Utils.WriteLog("升级包下载失败：" + ex.Message);
                    }
                }
                Exit();
            };
            versionService.WebErrorOccurred += (sender, e) =>
            {
                Utils.WriteLog(e.Result);
                Exit();
            };
            // Both handlers are attached before the request starts, so a quick completion or error
            // is not missed.
            versionService.GetVersionAsync();
        }

        private void Exit()
        {
            // Invoke runs Shutdown on the window's UI thread, whichever thread raised the
            // version-service event.
            Dispatcher.Invoke(new Action(() => Application.Current.Shutdown()));
        }
    }
}
