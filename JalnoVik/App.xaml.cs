/*
 * Reads the upgrade parameters from the command line at startup; when no arguments are given, it
 * asks the application to shut down.
 */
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
                AppData.ReadArgs(e.Args);
            }
            else
            {
                App.Current.Shutdown();
            }          
            base.OnStartup(e);
        }       
    }
}
