/*
 * Runs the customs declaration query screen. The user picks a date range of at most 90 days, a
 * declaration number and a declared-status filter, and every matching record is fetched in one
 * asynchronous service call and turned into Bgdxx rows stored in bgdxxs. The completion handler
 * fills the totals labels and gives the list to paging1 to show ten rows per page, or shows the
 * no-data control. bgdxxs is the state that export and upload share, so both act on the latest
 * completed query. A query runs when the control loads and on each search click.
 */
using SelbeVan.Business;
using SelbeVan.Models;
using SelbeVan.Utils;
using DalmeVel.Services;
using DalmeVel.Services.Models;
using DalmeVel.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using SelbeVan;

namespace SelbeVan.Ui
{
    /// <summary>
    /// Interaction logic for DeclareFormControl.xaml
    /// </summary>
    public partial class DeclareFormControl : UserControl
    {
        public DeclareFormControl()
        {
            InitializeComponent();
            exportBtn.XlsClicked += ExportBtn_XlsClicked;
            exportBtn.PdfClicked += ExportBtn_PdfClicked;

            // Both pickers can browse back 13 months. The start defaults to the first day of the
            // current month, built by formatting as yyyy-MM-01 and parsing the text back, and the
            // end defaults to now.
            dpStartPeriod.DisplayDateStart = DateTime.Now.AddMonths(-13);
            dpEndPeriod.DisplayDateStart = DateTime.Now.AddMonths(-13);
            dpStartPeriod.SelectedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-01"));
            dpEndPeriod.SelectedDate = DateTime.Now;
        }

        private void ExportBtn_PdfClicked(object sender, ServiceEventArgs<bool> e)
        {
            ExportBgd(true);
        }

        private void ExportBtn_XlsClicked(object sender, ServiceEventArgs<bool> e)
        {
            ExportBgd(false);
        }

        /// <summary>
        /// 导出报关单：按列表的列导出最近一次查询的全部报关单（不只是当前页）
        /// </summary>
        /// <param name="isPdf">true为PDF格式，false为Excel格式</param>
        private void ExportBgd(bool isPdf)
        {
            // The format popup on the export button is closed before the modal export window
            // opens. That window receives the grid and the bgdxxs list, and its radio buttons
            // preselect the format the user clicked.
            exportBtn.Popup.IsOpen = false;
            ExportBgdWindow exportWindow = new ExportBgdWindow(DataInitialzationView, bgdxxs);
            exportWindow.txtTitle.Text = "导出报关单列表";
            exportWindow.rbPdf.IsChecked = isPdf;
            exportWindow.rbExcel.IsChecked = !isPdf;
            exportWindow.Owner = InitData.CurrentWindow;
            exportWindow.ShowDialog();
        }

        /// <summary>
        /// 上传报关单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            UploadBgdConfirmWindow uploadBgdConfirmWindow = new UploadBgdConfirmWindow();
            uploadBgdConfirmWindow.CallBackHandler += (sender1, e1) =>
            {
                // Only a confirmed result goes on. Both connectivity checks must pass before the
                // confirmation window is closed and the upload window opens.
                if (e1.Result)
                {
                    //查询互联网连接
                    if (NetworkDetection.IsConnectInternet() && NetworkDetection.IsConnectIPAddress("115.239.211.112"))
                    {
                        uploadBgdConfirmWindow.Close();

                        // The count comes from bgdxxs, so it covers every row of the latest query
                        // and not only the visible page.
                        int totalCount = bgdxxs.Count;
                        UploadMessageWindow window = new UploadMessageWindow(totalCount, "报关单");
                        window.txtTitle.Text = "上传报关单（共" + totalCount + "项）";
                        window.Owner = InitData.CurrentWindow;
                        window.ShowDialog();
                    }
                    else
                    {
                        CannotConnectInternetWindow cannotConnectInternet = new CannotConnectInternetWindow("上传报关单");
                        cannotConnectInternet.Owner = InitData.CurrentWindow;
                        cannotConnectInternet.ShowDialog();
                    }
                }
            };
            uploadBgdConfirmWindow.Owner = InitData.CurrentWindow;
            uploadBgdConfirmWindow.ShowDialog();
        }

        /// <summary>
        /// 当加载用户的时候执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The popup is looked up inside the download button. If the lookup throws, the
                // error is logged and bgdPopup stays null, which the hover handlers check for.
                this.bgdPopup = UiHelper.FindChild<Popup>(this.btnDownload, "xzbgdPopup");
            }
            catch (Exception ex)
            {
                LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, ex.Message + ex.StackTrace);
            }

            GetBgdxx();
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetBgdxx();
        }

        /// <summary>
        /// 数据查询
        /// </summary>
        private void GetBgdxx()
        {
            try
            {
                // Reading Value when a picker has no date throws, and the catch below handles it.
                DateTime kssj = dpStartPeriod.SelectedDate.Value;
                DateTime jssj = dpEndPeriod.SelectedDate.Value;

                //期间查询不能超过90天
                if ((dpEndPeriod.SelectedDate.Value - dpStartPeriod.SelectedDate.Value).Days > 90)
                {
                    new ResultMsgWindow("所选期间不能超过90天").ShowDialog();
                    return;
                }

                // The progress bar starts only after validation, so the early return above leaves
                // it idle. The completion or error handler stops it.
                metrobar.Start();

                Bgdxx queryCondition = new Bgdxx();
                queryCondition.BgdNo = this.txtBgdh.Text.Trim();
                queryCondition.Kssj = dpStartPeriod.SelectedDate.Value.ToString("yyyy-MM-dd");
                queryCondition.Jssj = dpEndPeriod.SelectedDate.Value.ToString("yyyy-MM-dd");

                //是否申报查询条件
                if (this.cbTssb.SelectedIndex == 0)
                { queryCondition.SbztDm = ""; }
                else if (this.cbTssb.SelectedIndex == 1)
                { queryCondition.SbztDm = "Y"; }
                else
                { queryCondition.SbztDm = "N"; }

                FiscalAssistantService fiscalAssistantService = new FiscalAssistantService();
                // Each completion replaces bgdxxs with a new list, so export and upload always see
                // the newest results. On failure or an empty result the list stays empty.
                fiscalAssistantService.SyncCksBgdListCompleted += (sender1, e1) =>
                {
                    bgdxxs = new List<Bgdxx>();
                    if (e1.Result.success && e1.Result.data != null && e1.Result.data.list != null && e1.Result.data.list.Count > 0)
                    {
                        // XhId numbers the rows from 1 in the order the service returned them.
                        int xhId = 1;
                        decimal sumYbAmt = 0L;
                        decimal sumYf = 0L;
                        decimal sumZf = 0L;
                        decimal sumBf = 0L;
                        decimal sumFob = 0L;
                        foreach (CksBgd info in e1.Result.data.list)
                        {
                            Bgdxx bgdxx = new Bgdxx();
                            bgdxx.XhId = xhId;
                            bgdxx.BgdNo = info.bgdNo;
                            bgdxx.CjType = info.cjType;
                            bgdxx.LjDate = info.ljDate;
                            // Only an exact "N" shows 否. Any other value, including null, shows 是.
                            if (info.sbztDm == "N")
                            { bgdxx.SbztDm = "否"; }
                            else
                            { bgdxx.SbztDm = "是"; }
                            bgdxx.Spmc = info.hgcmname;
                            bgdxx.YbAmt = info.ybAmt;
                            sumYbAmt += Convert.ToDecimal(info.ybAmt);
                            bgdxx.YbBz = info.ybBz;
                            // A null FOB is displayed as "0" and left out of the FOB sum. The
                            // other amounts are added for every row.
                            if (info.ybFob == null)
                            { bgdxx.YbFob = "0"; }
                            else
                            {
                                bgdxx.YbFob = info.ybFob;
                                sumFob += Convert.ToDecimal(info.ybFob);
                            }
                            bgdxx.Yf = info.yf;
                            sumYf += Convert.ToDecimal(info.yf);
                            bgdxx.Zf = info.zf;
                            sumZf += Convert.ToDecimal(info.zf);
                            bgdxx.Bf = info.bf;
                            sumBf += Convert.ToDecimal(info.bf);
                            bgdxxs.Add(bgdxx);
                            xhId++;
                        }

                        // These totals cover all returned rows, not just the current page.
                        x1.Content = sumYbAmt; //原币总金额
                        x2.Content = sumYf; //运费
                        x3.Content = sumBf; //保费
                        x4.Content = sumZf; //杂费
                        x5.Content = sumFob;//FOB价格
                        btnUpload.IsEnabled = true;

                        //分页
                        paging1.Visibility = Visibility.Visible;
                        // The page size is 10. paging1 receives the whole list and its count and
                        // does the page slicing itself.
                        paging1.showPages(DataInitialzationView, metrobar, bgdxxs, 10, bgdxxs.Count(), queryCondition);
                        noneDataControl.Visibility = Visibility.Hidden;//无数据控件
                    }
                    else
                    {
                        //不能上传
                        btnUpload.IsEnabled = false;

                        //停用分页
                        paging1.Visibility = Visibility.Hidden;

                        //数据清空
                        this.DataInitialzationView.ItemsSource = null;

                        //启用无数据控件
                        noneDataControl.Visibility = Visibility.Visible;
                    }

                    metrobar.Stop();
                };
                // On a web error the bar stops and the message is shown. bgdxxs and the grid keep
                // the previous query's results.
                fiscalAssistantService.WebErrorOccurred += (sender2, e2) =>
                {
                    metrobar.Stop();
                    new ResultMsgWindow(e2.Result).ShowDialog();
                };
                // Asking for page 1 with a page size of 100000 fetches the matching records in a
                // single request, and paging is then done locally.
                fiscalAssistantService.AsyncCksBgdList(InitData.CurKhxxId, queryCondition.BgdNo, "", queryCondition.Kssj, queryCondition.Jssj, queryCondition.SbztDm, 100000, 1);
            }
            catch (Exception ex)
            {
                new ResultMsgWindow(ex);
            }
        }

        /// <summary>
        /// 主界面合计显隐控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void noneDataControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The totals grid is hidden whenever the no-data control is visible, so an empty
            // result never shows old totals.
            if ((bool)e.NewValue)
            {
                gridHj.Visibility = Visibility.Hidden;
            }
            else
            { gridHj.Visibility = Visibility.Visible; }
        }

        /// <summary>
        /// This stays null until the load handler finds the popup in the download button.
        /// </summary>
        private Popup bgdPopup = null;

        /// <summary>
        /// This is null until the first query completes, after which it holds the rows of the
        /// latest successful or empty query.
        /// </summary>
        private List<Bgdxx> bgdxxs { get; set; }

        /// <summary>
        /// 下载报关单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // RunCkts returning false shows a missing-tool message. Exceptions are passed to
                // ResultMsgWindow.
                bool isOpen = ThirdApplicationHelper.RunCkts();
                if (!isOpen)
                {
                    new ResultMsgWindow("未检测到出口退税辅助工具，请检查相关文件是否存在").ShowDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                new ResultMsgWindow(ex);
            }
        }

        private void btnDownload_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Hovering over the download button opens its popup and leaving closes it. Both
            // handlers skip this if the lookup at load failed.
            if (this.bgdPopup != null)
            { this.bgdPopup.IsOpen = true; }
        }

        private void btnDownload_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.bgdPopup != null)
            { this.bgdPopup.IsOpen = false; }
        }

        private void dpStartPeriod_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!dpStartPeriod.SelectedDate.HasValue)
            { return; }
            // For example, a start picked 100 days ago gives start plus 90, which lies in the
            // past, so that becomes the end. A start 30 days ago would give a future date, so the
            // end becomes now. DisplayDateEnd also stops the end picker from browsing past that
            // limit.
            DateTime endtime = dpStartPeriod.SelectedDate.Value.AddDays(90);
            if (endtime > DateTime.Now)
            { endtime = DateTime.Now; }
            dpEndPeriod.SelectedDate = endtime;
            dpEndPeriod.DisplayDateEnd = endtime;
        }
    }
}
