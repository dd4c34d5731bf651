/*
 * On startup, logs the launch, registers its own executable to run at login, then stores the
 * version read from System.ini, one folder above its own, in AppData.LocalVersion.
 */
using DalmeVel.Utilities;
using JalnoVikBackstage.Service;
using System;

namespace JalnoVikBackstage
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            Utils.WriteLog("自动升级程序启动");
            // Cutting at the last backslash drops the trailing separator of BaseDirectory: C:\A\B\
            // gives C:\A\B.
            string localPath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.LastIndexOf("\\"));
            Utils.WriteLog("localPath：" + localPath);
            //设置开机自启动  
            Utils.RunWhenStart(true, "JalnoVikBackstage", AppDomain.CurrentDomain.BaseDirectory + "JalnoVikBackstage.exe");
            // Cutting again gives C:\A, so C:\A\System.ini is read, with "0" as the fallback
            // value.
            AppData.LocalVersion = SafeNativeMethods.INIGetStringValue(localPath.Substring(0, localPath.LastIndexOf("\\")) + "\\System.ini", "LocalVersion", "Version", "0");
            base.OnStartup(e);
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            base.OnExit(e);
        }
    }
}
