/*
 * Hosts the sales-invoice tabs: an invoice list (fplb) and a category statistics tab, with upload,
 * export and refresh buttons. Refresh runs in two stages. btnRefresh_Click checks an error-lock
 * file and that invoice software is installed, then asks InvoicesxxManager to sync customer info.
 * SalesinvoiceTabControl_SyncCustomerInfoComplete then finds the install path whose tax number
 * matches the current customer, copies the session into MelreMex, extracts invoices, uploads on
 * success and reports disk or authorization problems. The refresh button is disabled for the whole
 * flow and re-enabled on every exit path; upload and export follow fplb's data-source events.
 */
using Common;
using SelbeVan.Business;
using SelbeVan.Models;
using SelbeVan.Utils;
using DalmeVel.Models;
using DalmeVel.Services;
using DalmeVel.Utilities;
using MelreMex;
using MelreMex.Model;
using UploadService = MelreMex.NetworkService.UploadService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelbeVan.Ui
{
    /// <summary>
    /// SalesinvoiceTabControl.xaml 的交互逻辑
    /// </summary>
    public partial class SalesinvoiceTabControl : UserControl
    {
        /// <summary>
        /// One instance for the control's lifetime, so the completion subscription made in
        /// btnRefresh_Click always targets the same manager.
        /// </summary>
        private InvoicesxxManager manager;

        public SalesinvoiceTabControl()
        {
            InitializeComponent();
            // 订阅fplb数据源改变回调
            this.fplb.FpDataSourceChanged += Fplb_FpDataSourceChanged;
            manager = new InvoicesxxManager();
        }

        /// <summary>
        /// fplb数据源改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Fplb_FpDataSourceChanged(object sender, ServiceEventArgs<bool> e)
        {
            // e.Result says whether the list has data; both buttons follow it, so an empty list
            // cannot be uploaded or exported.
            this.btnUpload.IsEnabled = e.Result;
            this.btnExport.IsEnabled = e.Result;
        }

        /// <summary>
        /// 用户信息同步完成后，提取并更新已开发票数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SalesinvoiceTabControl_SyncCustomerInfoComplete(object sender, ServiceEventArgs<Customer> e)
        {
            try
            {
                // A null customer means the sync produced nothing; only the button is re-enabled
                // and no extraction runs.
                if (e.Result != null)
                {
                    this.btnRefresh.IsEnabled = false;
                    bool isAuthorized = true;
                    bool isDiskConnected = false;
                    List<SoftwarePathInfo> softwarePaths = Util.SoftwarePaths; // 开票软件安装目录列表
                    // Reset before extraction so the flag reflects only this run.
                    MelreMex.NetworkService.AppData.IsExtractedByToday = false; // 是否是今日数据提取了
                    SoftwarePathInfo matchedPath = null;
                    string allsh = string.Empty;
                    // Each path's tax number is appended to allsh for the error log, and a path
                    // matches on either the taxpayer number or the unified code. If several match,
                    // the last one wins. Example: paths A and B with current number B give
                    // matchedPath B and allsh "A|B|".
                    foreach (var sft in softwarePaths)
                    {
                        allsh += sft.sh + "|";
                        if (sft.sh == InitData.CurKhxxNsrsbh || sft.sh == InitData.CurKhxxTyshdm)
                        {
                            matchedPath = sft;
                        }
                    }
                    //当前纳税人识别号在开票软件目录中找不到
                    if (matchedPath == null)
                    {
                        // No matching path stops the flow: the mismatch window is shown and the
                        // full list of found tax numbers is logged with the NRSSBHDIFF type.
                        ShbyzWindow win = new ShbyzWindow();
                        win.Owner = InitData.CurrentWindow;
                        win.ShowDialog();
                        LogsUtils.WriteLog(LogLevel.Error, "开票软件目录下的税号:" + allsh, true, LogRecordTypeCode.InvoiveExtractionErrorCode, GetExtractionErrorInfo(ExtractionErrorType.NRSSBHDIFF, ""));
                        this.btnRefresh.IsEnabled = true;
                        return;
                    }

                    Util.WriteLog("当前提取税号：" + matchedPath.sh);

                    // Copies the client's user name, token and base URL into MelreMex before
                    // Extract and UploadService are used.
                    HandOverSession();

                    //提取发票
                    Extract extract = new Extract(matchedPath, true, true);
                    // The Extract constructor performs the extraction; Result true starts an
                    // upload of the extracted invoices.
                    if (extract.Result)  // 发票更新成功进行异步上传
                    {
                        UploadService uploadClient = new UploadService();
                        uploadClient.UploadInvoice();
                    }
                    if (extract.IsConnectedDisk)
                    {
                        isDiskConnected = true;
                    }

                    // Code "-999" is treated as unauthorized. "-911" only shows a restart prompt
                    // and does not return, so the authorization and disk checks below still run.
                    if (extract.Code == "-999")
                    {
                        isAuthorized = false;
                    }

                    if (extract.Code == "-911")
                    {
                        MessageWindow msgWin911 = new MessageWindow("更新失败", "发票提取失败，请重新启动计算机后再进行提取！", false);
                        msgWin911.Owner = InitData.CurrentWindow;
                        msgWin911.ShowDialog();
                    }


                    // Authorization is checked before the disk, so an unauthorized result with a
                    // connected disk still takes the unauthorized branch. The success bubble
                    // appears only when both hold; each failure logs its own error type with the
                    // matched tax number and returns early.
                    if (isAuthorized)
                    {
                        if (isDiskConnected)
                        {
                            //气泡框提示信息
                            new ResultMsgWindow("更新数据成功！").ShowDialog();
                        }
                        else
                        {
                            MessageWindow msgwin = new MessageWindow("更新数据", DISK_OFFLINE_MESSAGE, false);
                            msgwin.Owner = InitData.CurrentWindow;
                            msgwin.ShowDialog();
                            LogsUtils.WriteLog(LogLevel.Error, DISK_OFFLINE_MESSAGE, true, LogRecordTypeCode.InvoiveExtractionErrorCode, GetExtractionErrorInfo(ExtractionErrorType.DISKOFFLINE, matchedPath.sh));
                            this.btnRefresh.IsEnabled = true;
                            return;
                        }
                    }
                    else
                    {
                        Util.WriteLog("该税号未授权，请联系财税顾问进行授权。返回报文：" + extract.ResultXML);
                        MessageWindow msgwin = new MessageWindow("更新数据", AUTHORIZED_FAILE_MESSAGE, false);
                        msgwin.Owner = InitData.CurrentWindow;
                        msgwin.ShowDialog();
                        LogsUtils.WriteLog(LogLevel.Error, AUTHORIZED_FAILE_MESSAGE, true, LogRecordTypeCode.InvoiveExtractionErrorCode, GetExtractionErrorInfo(ExtractionErrorType.AUTHORIZEDFAILE, matchedPath.sh));
                        this.btnRefresh.IsEnabled = true;
                        return;
                    }
                    // Reached only on success; the list is then refreshed through
                    // fplb.TabChangeEvent.
                    this.btnRefresh.IsEnabled = true;

                    // 提取完成后，点击发票列表刷新票表格
                    this.fplb.TabChangeEvent();
                }
                else
                {
                    this.btnRefresh.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the button re-enabled, so a failure cannot leave
                // refresh disabled.
                this.btnRefresh.IsEnabled = true;
                LogsUtils.WriteLog(LogLevel.Exception, ex.Message + ex.Source + ex.StackTrace, true);
            }
        }

        #region 导出
        /// <summary>
        /// 导出数据到excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever view fplb currently exposes through ExportDataView.
            ExportBgdWindow exportWindow = new ExportBgdWindow(fplb.ExportDataView);
            exportWindow.txtTitle.Text = "导出销售发票列表";
            exportWindow.Owner = InitData.CurrentWindow;
            exportWindow.ShowDialog();
        }
        #endregion

        /// <summary>
        /// 客户端的登录会话交给MelreMex的提取与上传
        /// </summary>
        private static void HandOverSession()
        {
            // Three static values are copied from the client's AppData into MelreMex's AppData;
            // nothing else is handed over.
            MelreMex.NetworkService.AppData.UserName = DalmeVel.Services.AppData.UserName;
            MelreMex.NetworkService.AppData.Token = DalmeVel.Services.AppData.Token;
            MelreMex.NetworkService.AppData.BaseUrl = DalmeVel.Services.AppData.BaseUrl;
        }

        #region 上传发票
        /// <summary>
        /// 异步上传发票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            UploadConfirmWindow window = new UploadConfirmWindow();
            window.CallBackHandler += (sender1, e1) =>
            {
                //点击 确定
                if (e1.Result)
                {
                    // Both the general internet check and the check against the fixed address must
                    // pass; otherwise the upload is not started and the cannot-connect window is
                    // shown.
                    if (NetworkDetection.IsConnectInternet() && NetworkDetection.IsConnectIPAddress("115.239.211.112"))
                    {
                        window.Close();
                        // 上传未上传的发票
                        HandOverSession();
                        new UploadService().UploadInvoice();
                        // The count shown in both the dialog and its title comes from
                        // fplb.SearchInvoices, called once for each.
                        UploadMessageWindow win = new UploadMessageWindow(fplb.SearchInvoices().Count, "发票");
                        win.txtTitle.Text = "上传发票（共" + fplb.SearchInvoices().Count + "项）";
                        win.Owner = InitData.CurrentWindow;
                        win.ShowDialog();
                    }
                    else
                    {
                        CannotConnectInternetWindow newwin = new CannotConnectInternetWindow("上传发票");
                        newwin.Owner = InitData.CurrentWindow;
                        newwin.ShowDialog();
                    }
                }
            };
            window.Owner = InitData.CurrentWindow;
            window.ShowDialog();
        }
        #endregion

        #region 分类统计事件
        /// <summary>
        /// A statistics selection is passed to the list as its sum filter, Is_Load is set, and
        /// switching to tab 0 shows the list.
        /// </summary>
        private void fltj_ResultChange(object sender, ServiceEventArgs<Invoicesxx> e)
        {
            this.fplb.GetSumInvoices = e.Result;
            this.fplb.Is_Load = true;
            this.tab.SelectedIndex = 0;
        }
        #endregion

        /// <summary>
        /// 选项卡改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab 1 is the statistics tab: Is_Load is cleared so the list is not refreshed there,
            // and the three action buttons are hidden until another tab is chosen.
            if (tab.SelectedIndex == 1)
            {
                //如果是分类统计tab，就不刷新
                this.fplb.Is_Load = false;
                this.btnUpload.Visibility = System.Windows.Visibility.Collapsed;
                this.btnExport.Visibility = System.Windows.Visibility.Collapsed;
                this.btnRefresh.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.btnUpload.Visibility = System.Windows.Visibility.Visible;
                this.btnExport.Visibility = System.Windows.Visibility.Visible;
                this.btnRefresh.Visibility = System.Windows.Visibility.Visible;
            }
        }

        #region 更新数据
        /// <summary>
        /// 请先插入税盘并打开开票软件，再执行【更新数据】
        /// </summary>
        private const string SOFTWARE_OFFLINE_MESSAGE = "请先插入税盘并打开开票软件，再执行【更新数据】";
        /// <summary>
        /// 请先插入税盘，再执行【更新数据】
        /// </summary>
        private const string DISK_OFFLINE_MESSAGE = "请先插入税盘，再执行【更新数据】";
        /// <summary>
        /// 企业尚未授权
        /// </summary>
        private const string AUTHORIZED_FAILE_MESSAGE = "请联系您的财税顾问进行授权，再更新数据";
        /// <summary>
        /// 企业的纳税人识别号与授权信息不一致，请联系您的财税顾问！
        /// </summary>
        private const string NSRSBH_DIFFERENT_MESSAGE = "企业的纳税人识别号与授权信息不一致，请联系您的财税顾问！";

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The presence of errlock.dat in the application folder blocks refresh. The count
                // from Util.GetLocks picks the message: below 3 asks for a restart, 3 or more
                // points to the adviser. Example: 2 gives the restart prompt and LOCKFAIL, while 3
                // gives the adviser prompt and LOCKMORETHAN3.
                string errorlockfile = System.AppDomain.CurrentDomain.BaseDirectory + "\\errlock.dat";
                if (File.Exists(errorlockfile))
                {
                    if (Util.GetLocks() < 3)
                    {
                        MessageWindow msgwin = new MessageWindow("提取失败", "发票数据更新失败，请重新启动计算机后再进行更新", false);
                        msgwin.Owner = InitData.CurrentWindow;
                        msgwin.ShowDialog();
                        LogsUtils.WriteLog(LogLevel.Error, "发票数据更新失败，请重新启动计算机后再进行更新", true, LogRecordTypeCode.InvoiveExtractionErrorCode, GetExtractionErrorInfo(ExtractionErrorType.LOCKFAIL, ""));
                    }
                    else
                    {
                        MessageWindow msgwin = new MessageWindow("提取失败", "发票数据更新失败，请联系您的财税顾问进行技术处理", false);
                        msgwin.Owner = InitData.CurrentWindow;
                        msgwin.ShowDialog();
                        LogsUtils.WriteLog(LogLevel.Error, "发票数据更新失败，请联系您的财税顾问进行技术处理", true, LogRecordTypeCode.InvoiveExtractionErrorCode, GetExtractionErrorInfo(ExtractionErrorType.LOCKMORETHAN3, ""));
                    }
                    return;
                }

                // Disabled before the software check; the completion handler re-enables it once
                // the sync result has been handled.
                btnRefresh.IsEnabled = false;
                // 检查开票软件是否已安装，如果未安装，提示用户安装开票软件
                if (!Util.IsExistedInvoiceSoftwarePath())
                {
                    MessageWindow msgwin = new MessageWindow("更新数据", SOFTWARE_OFFLINE_MESSAGE, false);
                    msgwin.Owner = InitData.CurrentWindow;
                    msgwin.ShowDialog();
                    LogsUtils.WriteLog(LogLevel.Error, SOFTWARE_OFFLINE_MESSAGE, true, LogRecordTypeCode.InvoiveExtractionErrorCode, GetExtractionErrorInfo(ExtractionErrorType.SOFTWAREOFFLINE, ""));
                    btnRefresh.IsEnabled = true;
                    return;
                }

                // 同步用户信息
                manager.SyncCustomerInfoComplete -= SalesinvoiceTabControl_SyncCustomerInfoComplete;
                // Removing the handler before adding it keeps exactly one subscription, so
                // repeated clicks do not run the extraction more than once per sync.
                manager.SyncCustomerInfoComplete += SalesinvoiceTabControl_SyncCustomerInfoComplete;
                manager.SyncCustomerInfo(true);
            }
            catch (Exception ex)
            {
                btnRefresh.IsEnabled = true;
                LogsUtils.WriteLog(LogLevel.Exception, ex.Message + ex.Source + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 获取发票提取错误信息
        /// </summary>
        /// <param name="errorType">发票提取错误信息类型</param>
        /// <param name="softwarensrsbh">开票软件所在目录下的纳税人识别号</param>
        /// <returns>发票提取错误信息</returns>
        private Common.Model.ExtractionInvoiceErrorInfo GetExtractionErrorInfo(ExtractionErrorType errorType, string softwarensrsbh)
        {
            // appversion comes from the local version, errortype is the enum's integer value as
            // text, systemversion is left empty, and softwarensrsbh is empty for errors raised
            // before any install path matched.
            Common.Model.ExtractionInvoiceErrorInfo info = new Common.Model.ExtractionInvoiceErrorInfo();
            info.appversion = DalmeVel.Utilities.SystemInfoManager.systemInfo.LocalVersion;
            info.errortype = ((int)errorType).ToString();
            info.systemversion = "";
            info.sapnsrsbh = InitData.CurKhxxNsrsbh;
            info.saptyshdm = InitData.CurKhxxTyshdm;
            info.softwarensrsbh = softwarensrsbh;
            return info;
        }
        #endregion
    }
}
