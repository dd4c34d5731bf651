using System;
using System.Windows;

namespace JalnoVik
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            if (e!=null&&e.Args!=null&&e.Args.Length>0)
            {
                // Fields are '&'-separated: download URL, server version, change notes, local
                // version, then an optional forced-update flag.
                string[] m_Args = e.Args[0].Split('&');
                AppData.ServerUpgradeFileUrl = m_Args[0];
                AppData.ServerVersion = m_Args[1];
                AppData.UpdateLog = m_Args[2];
                AppData.LocalVersion = m_Args[3];
                AppData.IsForcibly = false;//是否强制升级
                if (m_Args.Length > 4)
                {
                    try
                    {
                        // Convert.ToBoolean accepts only "true" or "false" in any case. Other text
                        // throws FormatException and leaves IsForcibly false.
                        AppData.IsForcibly = Convert.ToBoolean(m_Args[4]);
                    }
                    catch (FormatException ex)
                    {
                        System.IO.File.AppendAllText("Obnelix.log", string.Format("{0},{1}", "转换失败," + ex.Message, Environment.NewLine), System.Text.Encoding.UTF8);
                    }                  
                }
            }
            else
            {
                App.Current.Shutdown();
            }          
            base.OnStartup(e);
        }       
    }
}
