/*
 * Splits a list of invoice rows across pages of a DataGrid and draws numbered page buttons for
 * them. showPages stores the grid, the first rows, the page size, the total count and the query,
 * computes maxIndex, and displays the first page. Each navigation handler sets pIndex and calls
 * CallInvoicesxxList, which fetches one page through InvoicesxxManager with the stored query and
 * hands it to ReadDataTable. ReadDataTable sorts the rows, fills the grid, and always finishes
 * with DisplayPagingInfo, which rebuilds the arrow states, the count label and the number buttons.
 * Several handlers return early while isRequesting is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using SelbeVan.Business;
using SelbeVan.Models;
using SelbeVan.Utils;
using System.Windows.Input;

namespace SelbeVan.Ui
{
    /// <summary>
    /// 分页控件
    /// </summary>
    public partial class InitPager : UserControl
    {

        /// <summary>
        /// Set by showPages. Until then ReadDataTable cannot fill a grid, and its resulting
        /// exception is only logged.
        /// </summary>
        DataGrid grdList = null;

        MetroGroundControl metro;

        /// <summary>
        /// The Prev, Next, number and go-to handlers return at once while this is true. The First
        /// and Last handlers do not check it.
        /// </summary>
        bool isRequesting = false;

        /// <summary>
        /// Holds the rows currently loaded. Each fetch in CallInvoicesxxList replaces it, and
        /// ReadDataTable replaces it again with a sorted copy.
        /// </summary>
        List<Invoicesxx> thisInvoicesxx = new List<Invoicesxx>();
        /// <summary>
        /// Passed back unchanged to the manager on every page fetch, so all pages come from the
        /// query given to showPages.
        /// </summary>
        Invoicesxx queryCondition;

        int pageNum = 10;//每页显示数量
        int pIndex = 1;//当前页
        /// <summary>
        /// Computed by setMaxIndex from allNum and pageNum. Only showPages recomputes it.
        /// </summary>
        int maxIndex = 1;//最大页
        int allNum = 0;//总数量

        public InitPager()
        {
            InitializeComponent();
        }

        public void deletePages()
        {
            // Does nothing when no rows are loaded, so an empty pager keeps its buttons and label.
            if (thisInvoicesxx == null || thisInvoicesxx.Count == 0) return;

            grdList.ItemsSource = null;
            grid.Children.Clear();
            tbkRecords.Content = string.Empty;

            thisInvoicesxx.Clear();
            
            pIndex = 1;
            maxIndex = 1;
            allNum = 0;
            pageNum = 10;

            // Rebuilds the controls from the reset state: one button "1", both arrows disabled,
            // and the label rewritten with a page size of 10 and a total of 0.
            DisplayPagingInfo();
        }
        /// <summary>
        /// 使分页控件显示
        /// </summary>
        /// <param name="grd">页面控件的DataGrid</param>
        /// <param name="invoices">表中数据</param>
        /// <param name="num">每页显示数量</param>
        /// <param name="allCount">总数量</param>
        /// <param name="query">查询条件</param>
        public void showPages(DataGrid grd, MetroGroundControl metro, List<Invoicesxx> invoices, int num, int allCount, Invoicesxx query)
        {
            if (thisInvoicesxx != null && thisInvoicesxx.Count != 0)
            {
                thisInvoicesxx.Clear();
            }

            btnPrev.Visibility = Visibility.Visible;
            btnNext.Visibility = Visibility.Visible;
            btnPrev.Content = "＜";
            btnNext.Content = "＞";

            thisInvoicesxx.AddRange(invoices);
            grdList = grd;
            this.metro = metro;

            // A num of 0 makes the integer division in setMaxIndex throw DivideByZeroException,
            // which showPages does not catch.
            pageNum = num;
            pIndex = 1;
            allNum = allCount;
            queryCondition = query;

            setMaxIndex();
            ReadDataTable();

            // The go-to box accepts typing only when there is more than one page.
            if (maxIndex > 1)
            {
                pageGo.IsReadOnly = false;
            }
            else
            {
                pageGo.IsReadOnly = true;
            }
        }
        /// <summary>
        /// 将数据显示到DataGrid之中
        /// </summary>
        private void ReadDataTable()
        {

            try
            {
                // Rows are sorted by Id and at most the first pageNum are shown. For example, 20
                // loaded records with pageNum 8 show only the 8 lowest Ids.
                thisInvoicesxx = new List<Invoicesxx>(thisInvoicesxx.OrderBy(t => t.Id));
                List<Invoicesxx> pageRows = new List<Invoicesxx>();

                // endRow is the smaller of the row count and pageNum. For example, 5 rows with
                // pageNum 10 show all 5 rows.
                int endRow = 0;
                if (thisInvoicesxx.Count < pageNum)
                {
                    endRow = thisInvoicesxx.Count;
                }
                else
                {
                    endRow = pageNum;
                }
                for (int i = 0; i < endRow; i++)
                {
                    pageRows.Add(thisInvoicesxx[i]);
                }
                grdList.ItemsSource = pageRows;

            }
            catch (Exception ex)
            {
                // Errors are only logged here. The finally block still redraws the paging
                // controls, so the buttons stay in step with pIndex even when the grid is not
                // filled.
                LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Quiet, ex.Message + ex.StackTrace, true, null, null);
            }
            finally
            {
                DisplayPagingInfo();
            }

        }
        /// <summary>
        /// 控制分页的样式和功能
        /// </summary>
        private void DisplayPagingInfo()
        {
            // Prev is disabled on page 1 and Next on the last page. When allNum is 0, maxIndex is
            // 0, so Next stays enabled, but its handlers do nothing because pIndex is not below
            // maxIndex.
            if (pIndex == 1)
            {

                btnPrev.IsEnabled = false;
            }
            else
            {
                btnPrev.IsEnabled = true;
            }
            if (pIndex == maxIndex)
            {
                btnNext.IsEnabled = false;
            }
            else
            {
                btnNext.IsEnabled = true;
            }

            tbkRecords.Content = "每页" + pageNum + "条，共" + allNum + "条";

            // Children and columns are both cleared because CreateBorder appends two columns per
            // button, and old columns would otherwise push the new buttons to the right.
            grid.Children.Clear();
            grid.ColumnDefinitions.Clear();

            //中间页
            if (maxIndex > 5)
            {
                if (pIndex <= 3)
                {
                    grid.Children.Add(CreateBorder("1", 1, 30));
                    grid.Children.Add(CreateBorder("2", 2, 30));
                    grid.Children.Add(CreateBorder("3", 3, 30));
                    grid.Children.Add(CreateBorder("4", 4, 30));
                    grid.Children.Add(CreateBorder("..." + maxIndex.ToString(), maxIndex, 40));

                }
                else
                {
                    grid.Children.Add(CreateBorder("1...", 1, 40));
                    if (maxIndex - pIndex <= 2)
                    {
                        grid.Children.Add(CreateBorder((maxIndex - 3).ToString(), maxIndex - 3, 30));
                        grid.Children.Add(CreateBorder((maxIndex - 2).ToString(), maxIndex - 2, 30));
                        grid.Children.Add(CreateBorder((maxIndex - 1).ToString(), maxIndex - 1, 30));
                        grid.Children.Add(CreateBorder(maxIndex.ToString(), maxIndex, 30));
                    }
                    else
                    {
                        grid.Children.Add(CreateBorder((pIndex - 1).ToString(), pIndex - 1, 30));
                        grid.Children.Add(CreateBorder(pIndex.ToString(), pIndex, 30));
                        grid.Children.Add(CreateBorder((pIndex + 1).ToString(), pIndex + 1, 30));
                        grid.Children.Add(CreateBorder("..." + maxIndex.ToString(), maxIndex, 40));
                    }
                }


            }
            else
            {
                // With five pages or fewer, every page gets its own button, and with maxIndex 0
                // none are drawn.
                for (int i = 0; i < maxIndex; i++)
                {
                    grid.Children.Add(CreateBorder((i + 1).ToString(), i + 1, 30));
                }
            }

        }
        private Border CreateBorder(string content, int i, int width)
        {


            // Each button takes a spacer column 10 wide and then a column of the given width. Page
            // 1 gets a zero-width spacer so the first button sits flush left.
            ColumnDefinition column = new ColumnDefinition();
            column.Width = new GridLength(10);
            if (i == 1)
            {
                column.Width = new GridLength(0);
            }
            grid.ColumnDefinitions.Add(column);

            column = new ColumnDefinition();
            column.Width = new GridLength(width);
            grid.ColumnDefinitions.Add(column);

            Border border = new Border();

            // FindResource throws if these style keys cannot be found from this control.
            border.Style = this.FindResource("notCalledBorder") as Style;
            var tb = new TextBlock() { Text = content, HorizontalAlignment = HorizontalAlignment.Center };

            tb.Style = this.FindResource("PageTextBlock3") as Style;

            #region

            // Number clicks are routed to tbl_MouseLeftButtonUp, which parses the page number back
            // out of the text.
            tb.MouseLeftButtonUp += new MouseButtonEventHandler(tbl_MouseLeftButtonUp);
            tb.MouseLeftButtonDown += new MouseButtonEventHandler(tbl_MouseLeftButtonDown);
            #endregion

            border.Child = tb;


            // The button for the current page gets a white border and a disabled text block, so it
            // cannot be clicked again.
            if (i == pIndex)
            {
                (tb.Parent as Border).BorderBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                tb.IsEnabled = false;
            }

            // Placed in the column just added, so the buttons appear left to right in the order
            // they are created.
            Grid.SetColumn(border, grid.ColumnDefinitions.Count - 1);
            Grid.SetRow(border, 0);

            return border;
        }

        //row1 <首页 上一页 当前页　下一页 尾页>

        #region event
        /// <summary>
        /// 首页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFirst_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Unlike Prev and Next, First is not blocked by isRequesting.
            pIndex = 1;
            CallInvoicesxxList();
        }

        private void btnFirst_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each MouseLeftButtonDown handler marks the event handled so it stops routing to
            // parent elements. Only the button-up handlers act.
            e.Handled = true;
        }
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }

            // Going back is ignored on page 1, so pIndex never drops below 1 here.
            if (pIndex > 1)
            {
                pIndex -= 1;
                CallInvoicesxxList();
            }
        }

        private void btnPrev_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            // This is the same step back as btnPrev_MouseLeftButtonUp, with the same guards.
            if (isRequesting)
            {
                return;
            }
            if (pIndex > 1)
            {
                pIndex -= 1;
                CallInvoicesxxList();

            }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }
            // Going forward is ignored on the last page, so pIndex never passes maxIndex here.
            if (pIndex < maxIndex)
            {
                pIndex += 1;
                CallInvoicesxxList();
            }
        }

        private void btnNext_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // This is the same step forward as btnNext_MouseLeftButtonUp, with the same guards.
            if (isRequesting)
            {
                return;
            }
            if (pIndex < maxIndex)
            {
                pIndex += 1;
                CallInvoicesxxList();
            }
        }
        /// <summary>
        /// 末页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLast_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Jumps straight to maxIndex without checking isRequesting.
            pIndex = maxIndex;
            CallInvoicesxxList();
        }

        private void btnLast_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// 中间的数字页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }

            var tbl = sender as TextBlock;
            if (tbl == null) return;
            // Button labels such as "...10" or "1..." become "10" and "1" once the dots are
            // replaced by spaces and trimmed. The result is then clamped to the range 1 to
            // maxIndex.
            int i = int.Parse(tbl.Text.Replace('.', ' ').Trim());
            pIndex = i;
            if (i > maxIndex) pIndex = maxIndex;
            if (i < 1) pIndex = 1;
            CallInvoicesxxList();
        }

        private void tbl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void setMaxIndex()
        {
            // Rounds the page count up. Example: allNum 25 with pageNum 10 gives 25 / 10 = 2, and
            // since 25 is not 20 and is larger, the count becomes 3. allNum 20 stays at 2.
            int pageCount = allNum / pageNum;
            if (allNum != pageCount * pageNum)
            {

                if (allNum < pageCount * pageNum)
                {
                    pageCount--;
                }
                else
                {
                    pageCount++;
                }
            }
            maxIndex = pageCount;
        }

        /// <summary>
        /// Matches one or more ASCII digits and nothing else, so empty text, signs and spaces fail.
        /// </summary>
        private static Regex regNumber = new Regex(@"^[0-9]+$");
        /// <summary>
        /// 正则
        /// </summary>
        /// <param name="valString"></param>
        /// <returns></returns>
        public static bool IsNumber(String valString)
        {
            // Passing null makes Regex.Match throw ArgumentNullException.
            return regNumber.Match(valString).Success;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Like btnFirst_MouseLeftButtonUp, this does not check isRequesting.
            pIndex = 1;
            CallInvoicesxxList();
        }

        private void pageGo_KeyDown(object sender, KeyEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }

            // Only Return acts. A number above maxIndex, however long, jumps to the last page,
            // while 0 or non-digit text does nothing. The box is cleared after every Return.
            if (e.Key == Key.Return)
            {
                if (IsNumber(pageGo.Text))
                {
                    // A digit string too long for int fails TryParse and falls back to
                    // int.MaxValue, which then selects the last page.
                    int index = int.TryParse(pageGo.Text, out index) ? index : int.MaxValue;

                    if (index > 0 && index <= maxIndex)
                    {
                        pIndex = index;
                        CallInvoicesxxList();
                    }
                    else if (index >= maxIndex)
                    {
                        pIndex = maxIndex;
                        CallInvoicesxxList(); 
                    }
                }
                pageGo.Text = string.Empty;
            }
        }

        /// <summary>
        /// 调用后台数据库取得数据
        /// </summary>
        public void CallInvoicesxxList()
        {
            // Public so a caller can refetch the current page. allNum and maxIndex are not
            // recomputed here, so the page count stays as showPages set it.
            try
            {
                Pagerxx billPager = new Pagerxx();
                // Fetches pageNum rows starting at row (pIndex - 1) * pageNum. For example, with
                // pageNum 8 page 3 starts at row 16.
                billPager.Rownum = (pIndex - 1) * pageNum; //rownum
                billPager.Pagenum = pageNum;//pagenum


                InvoicesxxManager manager = new InvoicesxxManager();

                thisInvoicesxx = manager.GetInvoicesByCondition( queryCondition, billPager);

                ReadDataTable();
            }
            catch (Exception ex)
            {
                // Errors here are shown to the user in a ResultMsgWindow, while ReadDataTable only
                // logs them.
                new ResultMsgWindow(ex);
            }
        }
        #endregion
    }
}
