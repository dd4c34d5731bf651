/*
 * Queries invoices with the filters on screen and shows them as a paged list, with running totals,
 * an export grid and a drop-down panel of line items for the selected row. Loading the control can
 * first prefill the filters from GetSumInvoices when Is_Load is set, then calls GetQueryResult.
 * GetQueryResult runs SearchInvoices, which turns the controls into an Invoicesxx filter through
 * SearchParameter and writes the sums. It then hands the rows to paging1, reloads the export grid
 * and raises FpDataSourceChanged. Picking a row loads its details and opens the panel through the
 * isDropTable setter. A progress bar runs on a two-second timer beside each query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SelbeVan.Business;
using SelbeVan.Models;
using SelbeVan.Utils;
using DalmeVel.Services;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using DalmeVel.UI;
using DalmeVel.Utilities;
using DalmeVel.Models;
using Common;
using Timer = System.Windows.Forms.Timer;
namespace SelbeVan.Ui
{
    /// <summary>
    /// 销项发票控件
    /// </summary>
    public partial class SalesinvoiceControl : UserControl
    {
        /// <summary>
        /// A Windows Forms timer, so its Tick handler runs on the UI thread's message loop and may
        /// touch metrobar directly.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// 获取导出数据是否成功发生改变
        /// </summary>
        public event EventHandler<ServiceEventArgs<Boolean>> FpDataSourceChanged;
        public Invoicesxx GetSumInvoices { get; set; }
        public bool Is_Load { get; set; }
        public SalesinvoiceControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the setter finds droptable and droptableGrid and
            // hides the detail panel from the start.
            isDropTable = false;
            // Both pickers only offer dates from thirteen months before the first day of the
            // current month.
            dpStartPeriod.DisplayDateStart = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-13);
            dpStopPeriod.DisplayDateStart = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-13);
            // The default range runs from the first day of the current month to today.
            dpStartPeriod.SelectedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-01"));
            dpStopPeriod.SelectedDate = DateTime.Now;
        }

        #region 数据填充属性
        /// <summary>
        /// 输出发票信息列表
        /// </summary>
        private List<Invoicesxx> Invoicesxxs
        {
            // Yields null when the grid has no source or its source is not a List<Invoicesxx>.
            get { return DataInitialzationView.ItemsSource as List<Invoicesxx>; }
        }
        /// <summary>
        /// 当前发票属性
        /// </summary>
        private Invoicesxx SelectedInvoice
        {
            // A null SelectedItem gives null, which DataInitialzationView_SelectionChanged treats
            // as no selection.
            get { return (Invoicesxx)DataInitialzationView.SelectedItem; }
        }
        /// <summary>
        /// 按同样的查询条件取出全部发票明细，填充导出表格
        /// </summary>
        private void LoadExportData()
        {
            // Runs a separate query with GetInvoicesxx and no pager, rebuilding the filter from
            // the controls so it matches the one the list used.
            InvoicesxxManager manager = new InvoicesxxManager();
            ExportInvoices = manager.GetInvoicesxx(SearchParameter());
            this.ExportDataView.ItemsSource = ExportInvoices;
        }

        public List<Invoicesxx> ExportInvoices
        {
            get;
            set;
        }

        #endregion

        #region 查询方法


        /// <summary>
        /// 组装查询条件对象
        /// </summary>
        /// <returns></returns>
        public Invoicesxx SearchParameter()
        {
            Invoicesxx param = new Invoicesxx();
            // SelectedDate.Value throws if a picker has been cleared; callers such as
            // GetQueryResult log the error and show it in a dialog.
            param.Kpksrq = dpStartPeriod.SelectedDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
            // The stop day is sent as the next day at midnight, so picking the 15th sends the 16th
            // at 00:00:00.
            param.Kpjsrq = dpStopPeriod.SelectedDate.Value.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
            param.Gfmc = txtgfdf.Text.Trim();
            param.Fphm = txtfphm.Text.Trim();
            param.Zfbz = cbzfbz.Text.Trim();
            param.Spmc = txtspmc.Text.Trim();
            // Combo texts become codes; any text not matched here is passed on unchanged.
            if (param.Zfbz == "全部")
            {
                param.Zfbz = "-1";
            }
            else if (param.Zfbz == "正常")
            {
                param.Zfbz = "0";
            }
            else if (param.Zfbz == "作废")
            {
                param.Zfbz = "1";
            }
            param.Fplx = cbfplx.Text.Trim();
            if (param.Fplx == "全部")
            {
                param.Fplx = "-1";
            }
            else if (param.Fplx == "增值税专用发票")
            {
                param.Fplx = "1";
            }
            else if (param.Fplx == "增值税普通发票")
            {
                param.Fplx = "2";
            }
            else if (param.Fplx == "机动车销售统一发票")
            {
                param.Fplx = "3";
            }
            else if (param.Fplx == "电子增值税普通发票")
            {
                param.Fplx = "4";
            }
            // The status text is passed through as shown, with no mapping to a code.
            param.Bz = cbfpzt.Text.Trim();
            param.Kpsl = cbsl.Text.Trim();
            // Percent labels become decimal fractions, so 13% is sent as 0.13; the 免税 and ***
            // entries keep their text.
            if (param.Kpsl == "全部")
            {
                param.Kpsl = "-1";
            }
            else if (param.Kpsl == "0%")
            {
                param.Kpsl = "0.00";
            }
            else if (param.Kpsl == "3%")
            {
                param.Kpsl = "0.03";
            }
            else if (param.Kpsl == "5%")
            {
                param.Kpsl = "0.05";
            }
            else if (param.Kpsl == "6%")
            {
                param.Kpsl = "0.06";
            }
            else if (param.Kpsl == "11%")
            {
                param.Kpsl = "0.11";
            }
            else if (param.Kpsl == "13%")
            {
                param.Kpsl = "0.13";
            }
            else if (param.Kpsl == "17%")
            {
                param.Kpsl = "0.17";
            }
            else if (param.Kpsl == "免税")
            {
                param.Kpsl = "免税";
            }
            else if (param.Kpsl == "***")
            {
                param.Kpsl = "***";
            }
            return param;
        }

        /// <summary>
        /// 查询开票表
        /// </summary>
        public List<Invoicesxx> SearchInvoices()
        {
            // Every query here asks with row 0 and 1000000; paging of the returned list is left to
            // paging1.
            Pagerxx pager = new Pagerxx();
            pager.Rownum = 0;
            pager.Pagenum = 1000000;
            InvoicesxxManager manager = new InvoicesxxManager();
            var invoicesList = manager.GetInvoicesByCondition(SearchParameter(), pager);
            if (invoicesList.Count > 0)
            {
                // For example, two rows with Kpje 100.00 and 50.50 give a first total of 150.50,
                // written to X6 via decimal ToString.
                decimal jehj = 0;
                decimal sehj = 0;
                decimal jshj = 0;
                foreach (var item in invoicesList)
                {
                    jehj = jehj + Convert.ToDecimal(item.Kpje);
                    sehj = sehj + Convert.ToDecimal(item.Kpse);
                    jshj = jshj + Convert.ToDecimal(item.Jshj);
                }
                X6.Content = jehj.ToString();
                X8.Content = sehj.ToString();
                X9.Content = jshj.ToString();
            }
            else
            {
                // An empty result resets the three totals to 0 rather than leaving the previous
                // query's sums.
                X6.Content = "0";
                X8.Content = "0";
                X9.Content = "0";
            }
            return invoicesList;
        }

        #endregion

        /// <summary>
        /// 页面加载时，更新数据及初始化
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The popup lives inside btnToolTips' ControlTemplate, so it can only be found
                // once the template is applied. If the lookup fails, toolTipPopup stays null and the
                // hover handlers do nothing.
                toolTipPopup = Ui.UiHelper.FindChild<Popup>(btnToolTips, "xxfpPopup");
            }
            catch (Exception exception)
            {
                //写入程序执行日志
                SelbeVan.Utils.LogsUtils.WriteLog(LogLevel.ERROR, exception.Message + exception.StackTrace);
            }


            try
            {


                // Both values must be set by the caller before the control loads; otherwise the
                // constructor's defaults are used.
                if (Is_Load && GetSumInvoices != null)
                {
                    // A date string Convert.ToDateTime cannot parse throws here, and the outer
                    // catch then skips the query entirely.
                    dpStartPeriod.SelectedDate = Convert.ToDateTime(GetSumInvoices.Kpksrq);
                    // The statistics' end bound is the day after the last day counted; the picker
                    // holds that last day, as SearchParameter adds the day again.
                    dpStopPeriod.SelectedDate = Convert.ToDateTime(GetSumInvoices.Kpjsrq).AddDays(-1);
                    txtgfdf.Text = GetSumInvoices.Gfmc;
                    txtspmc.Text = GetSumInvoices.Spmc;
                    // The invoice type arrives here as a name, while SearchParameter sends codes.
                    if (GetSumInvoices.Fplx == "增值税专用发票")
                    {
                        // These indexes must follow the item order of cbfplx, because
                        // SearchParameter later reads the selected item's text back.
                        cbfplx.SelectedIndex = 1;
                    }
                    else if (GetSumInvoices.Fplx == "增值税普通发票")
                    {
                        cbfplx.SelectedIndex = 2;
                    }
                    else if (GetSumInvoices.Fplx == "机动车销售统一发票")
                    {
                        cbfplx.SelectedIndex = 3;
                    }
                    else if (GetSumInvoices.Fplx == "电子增值税普通发票")
                    {
                        cbfplx.SelectedIndex = 4;
                    }
                    else if (GetSumInvoices.Fplx == "全部")
                    {
                        cbfplx.SelectedIndex = 0;
                    }
                    // A status value matching none of these names leaves the current selection
                    // unchanged.
                    if (GetSumInvoices.Bz == "红字")
                    {
                        cbfpzt.SelectedIndex = 1;
                    }
                    else if (GetSumInvoices.Bz == "蓝字")
                    {
                        cbfpzt.SelectedIndex = 2;
                    }
                    else if (GetSumInvoices.Bz == "全部")
                    {
                        cbfpzt.SelectedIndex = 0;
                    }
                    // The rate arrives as a bare percent number, so 13 selects index 6; that item
                    // must be the one SearchParameter reads as 13% and sends as 0.13.
                    if (GetSumInvoices.Kpsl == "17")
                    {
                        cbsl.SelectedIndex = 7;
                    }
                    else if (GetSumInvoices.Kpsl == "13")
                    {
                        cbsl.SelectedIndex = 6;
                    }
                    else if (GetSumInvoices.Kpsl == "11")
                    {
                        cbsl.SelectedIndex = 5;
                    }
                    else if (GetSumInvoices.Kpsl == "6")
                    {
                        cbsl.SelectedIndex = 4;
                    }
                    else if (GetSumInvoices.Kpsl == "5")
                    {
                        cbsl.SelectedIndex = 3;
                    }
                    else if (GetSumInvoices.Kpsl == "3")
                    {
                        cbsl.SelectedIndex = 2;
                    }
                    else if (GetSumInvoices.Kpsl == "0")
                    {
                        cbsl.SelectedIndex = 1;
                    }
                    else if (GetSumInvoices.Kpsl == "全部")
                    {
                        cbsl.SelectedIndex = 0;
                    }
                    else if (GetSumInvoices.Kpsl == "免税")
                    {
                        cbsl.SelectedIndex = 8;
                    }
                    else if (GetSumInvoices.Kpsl == "***")
                    {
                        cbsl.SelectedIndex = 9;
                    }
                    // The incoming codes differ from the ones SearchParameter sends: 2 selects the
                    // first entry, 1 the second and 0 the third.
                    if (GetSumInvoices.Zfbz == "2")
                    {
                        cbzfbz.SelectedIndex = 0;
                    }
                    else if (GetSumInvoices.Zfbz == "1")
                    {
                        cbzfbz.SelectedIndex = 1;
                    }
                    else if (GetSumInvoices.Zfbz == "0")
                    {
                        cbzfbz.SelectedIndex = 2;
                    }
                }
                // Runs whether or not the filters were prefilled.
                GetQueryResult();

                // Starts with the detail panel closed and empty, since a new result list
                // invalidates any earlier selection.
                isDropTable = false;
                DataDetailView.ItemsSource = null;

            }
            catch (Exception exception)
            {
                //写入程序执行日志
                SelbeVan.Utils.LogsUtils.WriteLog(LogLevel.ERROR, exception.Message + exception.StackTrace);
            }
        }
        /// <summary>
        /// 绑定数据列表执行发票数据查询方法
        /// </summary>
        private void GetQueryResult()
        {
            try
            {
                // Queued rather than called directly. When called on the UI thread, the bar starts
                // only after this synchronous search returns, and then runs for two seconds.
                this.Dispatcher.BeginInvoke(new Action(() => RunMetro()));
                List<Invoicesxx> list = SearchInvoices();
                if (list.Count > 0)
                {
                    paging1.Visibility = Visibility.Visible;
                    // The list is shown eight rows per page; the filter is passed along with it.
                    paging1.showPages(DataInitialzationView, metrobar, list, 8, list.Count, SearchParameter());
                    // The export grid is reloaded in both branches, so it never keeps rows from an
                    // earlier query.
                    LoadExportData();
                    noneDataControl.Visibility = Visibility.Collapsed;
                    // Subscribers learn whether the query returned rows: true here, false in the
                    // empty branch.
                    if (FpDataSourceChanged != null)
                    {
                        this.FpDataSourceChanged(this, new ServiceEventArgs<Boolean>(true));
                    }

                }
                else
                {
                    paging1.Visibility = Visibility.Collapsed;
                    DataInitialzationView.ItemsSource = null;
                    LoadExportData();
                    noneDataControl.Visibility = Visibility.Visible;
                    if (FpDataSourceChanged != null)
                    {
                        this.FpDataSourceChanged(this, new ServiceEventArgs<Boolean>(false));
                    }
                }

            }
            catch (Exception exception)
            {
                //写入程序执行日志
                SelbeVan.Utils.LogsUtils.WriteLog(LogLevel.ERROR, exception.Message + exception.StackTrace);
                // Any failure during the query or the paging is also shown to the user in a modal
                // dialog, after being logged.
                new ResultMsgWindow(exception.Message).ShowDialog();
            }
        }

        /// <summary>
        /// 进度条
        /// </summary>
        private void RunMetro()
        {
            metrobar.Start();
            // A timer left from an earlier query is released, so it cannot stop this run early.
            timer?.Dispose();
            timer = new Timer();
            timer.Tick += new EventHandler(StopMetro);
            // The bar stops after 2000 ms whether or not any work is still running.
            timer.Interval = 2000;
            timer.Start();
        }

        /// <summary>
        /// 停止进度条
        /// </summary>
        /// <param name="myObject"></param>
        /// <param name="eventArgs"></param>
        private void StopMetro(Object myObject, EventArgs eventArgs)
        {
            metrobar.Stop();
            // Stopping the timer makes it fire only once per run.
            timer.Stop();
        }
        /// <summary>
        /// 选项卡切换改变
        /// </summary>
        public void TabChangeEvent()
        {
            // Repeats the search-button steps, but the result of GetIsSuccessInvoices is
            // discarded, so no prompt is shown on a tab change.
            GetQueryResult();
            isDropTable = false;
            DataDetailView.ItemsSource = null;
            InvoicesxxManager manager = new InvoicesxxManager();
            manager.GetIsSuccessInvoices(AppData.UserName);
        }
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetQueryResult();
            isDropTable = false;
            DataDetailView.ItemsSource = null;
            InvoicesxxManager manager = new InvoicesxxManager();
            // The check comes after the query, so results are still shown when the prompt appears.
            bool isSuccess = manager.GetIsSuccessInvoices(AppData.UserName);
            if (!isSuccess)
            {
                MessageWindow msg = new MessageWindow("提示", "请先点击【更新数据】后再查询", false);
                // Owning the prompt by InitData.CurrentWindow keeps it on top of the main window
                // while it blocks.
                msg.Owner = InitData.CurrentWindow;
                msg.ShowDialog();
            }
        }

        #region 数据详情块操作
        /// <summary>
        /// 数据详情块控制高度
        /// </summary>
        private bool _isDropTable
        {
            get;
            set;
        }


        private Popup toolTipPopup = null;


        /// <summary>
        /// Setting this value also applies the panel layout. True gives droptable a 150 bottom
        /// margin and shows droptableGrid. False removes the margin and hides the grid; it is
        /// Hidden, not Collapsed, so it keeps its layout space.
        /// </summary>
        private bool isDropTable
        {
            get
            {
                return _isDropTable;
            }
            set
            {
                _isDropTable = value;
                if (this.droptable != null && this.droptableGrid != null)
                {
                    if (_isDropTable)
                    {
                        this.droptable.Margin = new Thickness(0, 0, 0, 150);
                        this.droptableGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.droptable.Margin = new Thickness(0);
                        this.droptableGrid.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void droptable_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the layout first, then swaps the arrow image and clears or reveals the
            // selection to match.
            isDropTable = !isDropTable;
            ChangeDropTableStatus(isDropTable);
        }

        private void ChangeDropTableStatus(bool isDrop)
        {
            if (isDrop)
            {
                droptable.Source = new BitmapImage(new Uri("/SelbeVan;component/Ui/Images/dropdown_table_down.png", UriKind.Relative));
                // Keeps the selected row in view as the panel opens over the lower part of the
                // list.
                this.DataInitialzationView?.ScrollIntoView(this.DataInitialzationView?.SelectedItem ?? 0);
            }
            else
            {
                droptable.Source = new BitmapImage(new Uri("/SelbeVan;component/Ui/Images/dropdown_table_up.png", UriKind.Relative));
                // Clearing a selected row raises SelectionChanged, whose null branch calls this
                // method with false again. The second pass finds nothing selected and raises no
                // further event.
                this.DataInitialzationView.SelectedItem = null;
                this.DataDetailView.ItemsSource = null;
            }
        }


        /// <summary>
        /// 鼠标移动到按钮上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (this.toolTipPopup != null)
            {
                this.toolTipPopup.IsOpen = true;
            }
        }
        /// <summary>
        /// 鼠标移出按钮控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.toolTipPopup != null)
            {

                this.toolTipPopup.IsOpen = false;
            }
        }
        #endregion

        private void DataInitialzationView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SelectedInvoice != null)
            {
                InvoicesxxManager manager = new InvoicesxxManager();
                // Line items are looked up by invoice code and number.
                DataDetailView.ItemsSource = manager.GetInvoicesDetailByCondition(this.SelectedInvoice.Fpdm, this.SelectedInvoice.Fphm);
                // The image and scroll update run only when the panel was closed, so moving
                // between rows while it is open does not redo them.
                if (!isDropTable)
                {
                    ChangeDropTableStatus(true);
                }
                // Set after ChangeDropTableStatus so the layout change applies whether or not the
                // panel was already open.
                isDropTable = true;
            }
            else
            {
                ChangeDropTableStatus(false);
            }
        }

        private void noneDataControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The totals grid is hidden whenever the no-data placeholder shows, so stale or zero
            // sums are not displayed; Hidden keeps its space in the layout.
            if ((bool)e.NewValue)
            {
                gridHj.Visibility = Visibility.Hidden;
            }
            else
            {
                gridHj.Visibility = Visibility.Visible;
            }
        }

    }
}
