/*
 * Shows the local and server versions and the change notes that ReadArgs stored. When the user
 * confirms, it downloads the package on a worker thread, restarts the client and exits. On failure
 * it logs the error, shows it and re-enables both buttons so the user can retry or leave.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace JalnoVik
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：显示版本与更新内容，下载升级包后重启客户端。
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            tbkLocalVersion.Text = "当前版本：" + AppData.LocalVersion;
            tbkServerVersion.Text = "最新版本：" + AppData.ServerVersion;
            // VersionService 已把更新内容的分隔符统一为 ";"，每条一行
            tbkUpdateLog.Text = (AppData.UpdateLog ?? string.Empty).Replace(";", Environment.NewLine);
            //强制升级不提供“以后再说”
            if (AppData.IsForcibly)
            {
                btnLater.Visibility = Visibility.Collapsed;
            }
        }

        private async void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons stay disabled during the download, so a second click cannot start
            // another download or close the window partway through.
            btnUpdate.IsEnabled = false;
            btnLater.IsEnabled = false;
            tbkStatus.Text = "正在下载升级包，请稍候……";
            // 本程序与客户端在同一目录
            string clientFolder = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                // Task.Run keeps the download off the UI thread, and the await resumes on the UI
                // thread, so the status text and buttons can be updated directly afterwards.
                await Task.Run(() => ClientUpgrade.Download(AppData.ServerUpgradeFileUrl, clientFolder));
                ClientUpgrade.RestartClient(clientFolder);
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                System.IO.File.AppendAllText("Obnelix.log", string.Format("{0},{1}", "升级失败," + ex.Message, Environment.NewLine), System.Text.Encoding.UTF8);
                tbkStatus.Text = "升级失败：" + ex.Message;
                btnUpdate.IsEnabled = true;
                btnLater.IsEnabled = true;
            }
        }

        private void btnLater_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
