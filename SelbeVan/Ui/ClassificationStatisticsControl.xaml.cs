/*
 * Shows invoice totals grouped one of four ways, chosen by the cbTssb index: 0 by invoice type, 1
 * by product name, 2 by customer and 3 by tax rate. Loading, the search button, a change of
 * grouping and the two void-flag buttons all call GetInvoicesClassStatisticxx. It builds a filter
 * from the date pickers, the shared zfbz field and the two text boxes, fills the grid and sums its
 * rows into labels X1 to X7. The four count handlers raise ResultChange with a filter that
 * GetInvoices builds from the selected row, so a subscriber can list the matching invoices.
 */
using SelbeVan.Business;
using SelbeVan.Models;
using SelbeVan.Utils;
using DalmeVel.Services;
using DalmeVel.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelbeVan.Ui
{
    /// <summary>
    /// 分类统计
    /// </summary>
    public partial class ClassificationStatisticsControl : UserControl
    {
        public ClassificationStatisticsControl()
        {
            InitializeComponent();
            // Formatting with day "01" and parsing back moves today to the 1st of its month; going
            // back 13 months from there gives the earliest date either calendar will display.
            dpStartPeriod.DisplayDateStart = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-13);
            dpEndPeriod.DisplayDateStart = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-13);
            // The default range runs from the 1st of the current month to now.
            dpStartPeriod.SelectedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-01"));
            dpEndPeriod.SelectedDate = DateTime.Now;
        }

        private List<InvoicesClassStatisticxx> Statistics
        {
            get
            {
                return DataInitialzationView.ItemsSource as List<InvoicesClassStatisticxx>;
            }
        }

        /// <summary>
        /// A hard cast that yields null when no row is selected; GetInvoices and the void-count
        /// handler test for that null.
        /// </summary>
        private InvoicesClassStatisticxx SelectedStatistic
        {
            get
            {
                return (InvoicesClassStatisticxx)DataInitialzationView.SelectedItem;
            }
        }

        /// <summary>
        /// 获取分类统计
        /// </summary>
        private void GetInvoicesClassStatisticxx()
        {
            try
            {
                // RunMetro is queued on the control's dispatcher instead of being called inline.
                this.Dispatcher.BeginInvoke(new Action(() => RunMetro()), null);
                Invoicesxx model = new Invoicesxx();
                model.Kpksrq = dpStartPeriod.SelectedDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                // The end bound is one day past the chosen end date, so the whole chosen day lies
                // before it.
                model.Kpjsrq = dpEndPeriod.SelectedDate.Value.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
                // zfbz holds whichever flag the void buttons last set, "0" at first.
                model.Zfbz = zfbz;
                model.Spmc = txtSpmc.Text.Trim();
                model.Gfmc = txtGhdw.Text.Trim();
                InvoicesxxManager invoicesxxManager = new InvoicesxxManager();
                var list = new List<InvoicesClassStatisticxx>();
                // SelectionChanged can fire while InitializeComponent is still naming elements, so
                // either control may be null; the list then stays empty and the total labels keep
                // their old text.
                if (cbTssb != null && lblTypeName != null)
                {
                    // Every index outside 0 to 3 leaves the list empty.
                    if (cbTssb.SelectedIndex == 0)//发票汇总
                    {
                        list = invoicesxxManager.GetInvoicesByFplx(model);
                    }
                    else if (cbTssb.SelectedIndex == 1)//商品汇总
                    {
                        list = invoicesxxManager.GetInvoicesBySpmc(model);
                    }
                    else if (cbTssb.SelectedIndex == 2)//客户汇总
                    {
                        list = invoicesxxManager.GetInvoicesByGhdw(model);
                    }
                    else if (cbTssb.SelectedIndex == 3)//税率汇总
                    {
                        list = invoicesxxManager.GetInvoicesBySl(model);
                    }
                    decimal hzje = 0, hzse = 0, jjhj = 0;
                    int zfs = 0, hzfs = 0, lzfs = 0, zffs = 0;
                    // Each row's figures are converted and added, and a null converts to zero; for
                    // example, two rows with Hzje of 100.50 and 20 give an X5 of 120.50. A value
                    // that cannot be parsed throws, and the catch below logs it.
                    foreach (var item in list)
                    {
                        hzje += Convert.ToDecimal(item.Hzje);
                        hzse += Convert.ToDecimal(item.Hzse);
                        jjhj += Convert.ToDecimal(item.Jjhj);
                        zfs += Convert.ToInt32(item.Zfs);
                        hzfs += Convert.ToInt32(item.Hzfs);
                        lzfs += Convert.ToInt32(item.Lzfs);
                        zffs += Convert.ToInt32(item.Zffs);
                    }
                    // Invoice counts are shown only for type and customer grouping; product and
                    // tax-rate grouping put a dash in all four count labels.
                    if (cbTssb.SelectedIndex == 0 || cbTssb.SelectedIndex == 2)
                    {
                        X1.Content = zfs.ToString();
                        X2.Content = hzfs.ToString();
                        X3.Content = lzfs.ToString();
                        X4.Content = zffs.ToString();
                    }
                    else
                    {
                        X1.Content = "——";
                        X2.Content = "——";
                        X3.Content = "——";
                        X4.Content = "——";
                    }
                    X5.Content = hzje.ToString(); //发票总价
                    X6.Content = hzse.ToString(); //发票总税额
                    X7.Content = jjhj.ToString(); //发票总额
                }
                // The grid is bound even when the guard above skipped the query, in which case it
                // shows an empty list.
                DataInitialzationView.ItemsSource = list;
                // Changing this placeholder's visibility also fires
                // noneDataControl_IsVisibleChanged, which hides or shows the totals grid to match.
                if (list.Count > 0)
                    noneDataControl.Visibility = Visibility.Collapsed;
                else
                    noneDataControl.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                // Any failure in the query or the sums is logged, and the grid keeps its previous
                // contents.
                Logger.WriteLog(LogLevel.ERROR, ex.Source + ex.StackTrace + ex.Message);
            }
        }

        private string zfbz = "0";
        //作废
        private void btnTure_Click(object sender, RoutedEventArgs e)
        {
            // Each click inverts the enabled state of both buttons, so if exactly one starts
            // enabled, the two take turns.
            btnTure.IsEnabled = !btnTure.IsEnabled;
            btnFalse.IsEnabled = !btnFalse.IsEnabled;
            // The flag is set before the query runs, so the new query uses it.
            zfbz = "2";
            GetInvoicesClassStatisticxx();
        }
        //有效
        private void btnFalse_Click(object sender, RoutedEventArgs e)
        {
            btnTure.IsEnabled = !btnTure.IsEnabled;
            btnFalse.IsEnabled = !btnFalse.IsEnabled;
            zfbz = "0";
            GetInvoicesClassStatisticxx();
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetInvoicesClassStatisticxx();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GetInvoicesClassStatisticxx();
        }

        /// <summary>
        /// The label text follows the grouping, and only the filter box for that grouping is shown.
        /// The box that becomes visible is cleared. Modes 0 and 3 leave both boxes' text as it was,
        /// and the query reads both boxes whether or not they are shown.
        /// </summary>
        private void cbTssb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbTssb != null && lblTypeName != null)
            {
                if (cbTssb.SelectedIndex == 0)
                {
                    lblTypeName.Content = "发票类型";
                    setVisibility(Visibility.Collapsed, Visibility.Collapsed);
                }
                else if (cbTssb.SelectedIndex == 1)
                {
                    lblTypeName.Content = "商品名称";
                    txtSpmc.Text = "";
                    setVisibility(Visibility.Visible, Visibility.Collapsed);
                }
                else if (cbTssb.SelectedIndex == 2)
                {
                    lblTypeName.Content = "客户名称";
                    txtGhdw.Text = "";
                    setVisibility(Visibility.Collapsed, Visibility.Visible);
                }
                else if (cbTssb.SelectedIndex == 3)
                {
                    lblTypeName.Content = "税率(%)";
                    setVisibility(Visibility.Collapsed, Visibility.Collapsed);
                }
                GetInvoicesClassStatisticxx();
            }
        }
        private void setVisibility(Visibility spmc, Visibility ghdw)
        {
            lblSpmc.Visibility = spmc;
            txtSpmc.Visibility = spmc;
            lblGhdw.Visibility = ghdw;
            txtGhdw.Visibility = ghdw;
        }

        /// <summary>
        /// Raised by the four count handlers with a filter for listing invoices; the
        /// null-conditional invoke means nothing happens when there is no subscriber.
        /// </summary>
        public event EventHandler<ServiceEventArgs<Invoicesxx>> ResultChange;

        /// <summary>
        /// Builds a drill-down filter from the dates, the void flag and the selected row. For every
        /// grouping, the row's key is in its Fplx column, and it is copied into the field for that
        /// grouping while the others become "全部" or empty. With no row selected, only dates and
        /// flag are set, and the text-box filters are never carried over.
        /// </summary>
        private Invoicesxx GetInvoices()
        {
            Invoicesxx invoices = new Invoicesxx();
            //开票日期始
            invoices.Kpksrq = dpStartPeriod.SelectedDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
            //开票日期结
            invoices.Kpjsrq = dpEndPeriod.SelectedDate.Value.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
            //作废标志 0为未作废1为已作废
            invoices.Zfbz = zfbz;
            if (cbTssb != null && lblTypeName != null && SelectedStatistic != null)
            {
                if (cbTssb.SelectedIndex == 0)
                {
                    invoices.Fplx = SelectedStatistic.Fplx;
                    invoices.Spmc = string.Empty;
                    invoices.Gfmc = string.Empty;
                    invoices.Kpsl = "全部";
                }
                else if (cbTssb.SelectedIndex == 1)
                {
                    invoices.Spmc = SelectedStatistic.Fplx;
                    invoices.Fplx = "全部";
                    invoices.Gfmc = string.Empty;
                    invoices.Kpsl = "全部";
                }
                else if (cbTssb.SelectedIndex == 2)
                {
                    invoices.Gfmc = SelectedStatistic.Fplx;
                    invoices.Spmc = string.Empty;
                    invoices.Fplx = "全部";
                    invoices.Kpsl = "全部";
                }
                else if (cbTssb.SelectedIndex == 3)
                {
                    invoices.Kpsl = SelectedStatistic.Fplx;
                    invoices.Gfmc = string.Empty;
                    invoices.Spmc = string.Empty;
                    invoices.Fplx = "全部";
                }
            }
            return invoices;
        }

        private void zfs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // "全部" marks this handler's filter as covering every invoice of the row.
            Invoicesxx invoices = GetInvoices();
            invoices.Bz = "全部";
            ResultChange?.Invoke(this, new ServiceEventArgs<Invoicesxx>(invoices));
        }

        private void hzfs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Invoicesxx invoices = GetInvoices();
            // The same filter as the total count, marked with "红字" instead.
            invoices.Bz = "红字";
            ResultChange?.Invoke(this, new ServiceEventArgs<Invoicesxx>(invoices));
        }

        private void lzfs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Invoicesxx invoices = GetInvoices();
            // The same filter as the total count, marked with "蓝字" instead.
            invoices.Bz = "蓝字";
            ResultChange?.Invoke(this, new ServiceEventArgs<Invoicesxx>(invoices));
        }

        private void zffs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Invoicesxx invoices = GetInvoices();
            // When the selected row has void invoices, the query asks for voided invoices of every
            // kind; when its void count is "0", or no row is selected, the query keeps the screen's
            // current void flag.
            if (SelectedStatistic != null && SelectedStatistic.Zffs != "0")
            {
                invoices.Zfbz = "1";
                invoices.Bz = "全部";
            }
            ResultChange?.Invoke(this, new ServiceEventArgs<Invoicesxx>(invoices));
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItemInfo = sender as MenuItem;
                // The clicked item's Tag text goes onto the clipboard; a missing item or Tag, or a
                // clipboard error, ends in the catch and is only logged.
                System.Windows.Clipboard.SetText(menuItemInfo?.Tag.ToString());
            }
            catch (Exception ex)
            {
                LogsUtils.WriteLog(LogLevel.ERROR, ex.Message + ex.StackTrace, true);
            }
        }

        private void noneDataControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the placeholder's new visibility, so the totals grid is shown exactly
            // when the placeholder is not.
            if ((bool)e.NewValue)
            {
                gridHj.Visibility = Visibility.Collapsed;
            }
            else
            {
                gridHj.Visibility = Visibility.Visible;
            }
        }

        /// <summary>正在运行</summary>
        private void RunMetro()
        {
            // The progress bar stops two seconds after it starts, whether or not the query has
            // finished. A timer left from an earlier start is released first, so it cannot stop
            // this run early.
            metrobar.Start();
            timer?.Dispose();
            // A Windows Forms timer raises Tick on the thread that created it, so StopMetro can
            // touch metrobar directly.
            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(StopMetro);
            timer.Interval = 2000;
            timer.Start();
        }
        private System.Windows.Forms.Timer timer;
        /// <summary>运行完成</summary>
        private void StopMetro(object myObject, EventArgs eventArgs)
        {
            metrobar.Stop();
            // Without this stop the timer would tick again every two seconds; the stopped instance
            // stays in the field until the next RunMetro disposes it.
            timer.Stop();
        }
    }
}
