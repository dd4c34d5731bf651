/*
 * Pages a list of customs-declaration rows (Bgdxx) shown in a DataGrid owned by the caller.
 * showPages takes the first page of rows, the page size, the total count and the query; it works
 * out the page count, shows the rows and draws the page links. Every navigation handler changes
 * pIndex and calls CallBgdxxList, which fetches that page from FiscalAssistantService with the
 * stored query, turns each CksBgd into a Bgdxx and redraws through ReadDataTable and
 * DisplayPagingInfo. showPages must run before any navigation, because grdList, metro and
 * queryCondition are set only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using SelbeVan.Models;
using SelbeVan.Business;
using System.Text.RegularExpressions;
using System.Windows.Input;
using SelbeVan.Utils;
using DalmeVel.Services;
using DalmeVel.Utilities;
using DalmeVel.Services.Models;
using DalmeVel.Models;

namespace SelbeVan.Ui
{
    /// <summary>
    /// BgdPager.xaml 的交互逻辑
    /// </summary>
    public partial class BgdPager : UserControl
    {
        /// <summary>
        /// Target grid from showPages; ReadDataTable sets its ItemsSource and deletePages sets it
        /// to null.
        /// </summary>
        DataGrid grdList;
        /// <summary>
        /// Busy indicator from showPages, started before each fetch and stopped when the reply or
        /// the error arrives.
        /// </summary>
        MetroGroundControl metro;
        /// <summary>
        /// Matches only unsigned digit strings such as "12"; the empty string, "-1" and " 3" all
        /// fail because + needs at least one digit and the anchors allow nothing else.
        /// </summary>
        private static Regex regNumber = new Regex(@"^[0-9]+$");
        /// <summary>
        /// The filter passed to showPages; every later page fetch sends the same values again.
        /// </summary>
        private Bgdxx queryCondition;
        /// <summary>
        /// 正在请求
        /// </summary>
        private bool isRequesting = false;

        /// <summary>
        /// Rows of the page now shown. showPages fills it, and each fetch reply replaces it.
        /// </summary>
        List<Bgdxx> thisBgdxxs = new List<Bgdxx>();
        /// <summary>
        /// Rows per page: the page count, the caption, the displayed slice and every fetch use it.
        /// </summary>
        int pageNum=10;
        /// <summary>
        /// 1-based number of the current page.
        /// </summary>
        int pIndex = 1;
        /// <summary>
        /// Page count from setMaxIndex, e.g. 3 for 25 rows at 10 per page, and 0 when the total is
        /// 0.
        /// </summary>
        int maxIndex = 1;
        /// <summary>
        /// Total row count given to showPages; fetches never change it, so the page count stays as
        /// set there.
        /// </summary>
        int allNum = 0;
        public BgdPager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清空列表
        /// </summary>
        public void deletePages()
        {
            // With no rows held, nothing is reset, not even the grid, the caption or the page
            // links.
            if (thisBgdxxs == null
                || thisBgdxxs.Count == 0)
                return;
            grdList.ItemsSource = null;
            // Removes the page links that DisplayPagingInfo drew.
            grid.Children.Clear();
            tbkRecords.Content = string.Empty;
            thisBgdxxs.Clear();

            // Back to the starting state, with a page size of 10.
            pIndex = 1;
            maxIndex = 1;
            allNum = 0;
            pageNum = 10;
            // Redraws with one page: a single link "1" and both arrows disabled. It also writes
            // the caption again from the reset values, so the caption cleared above is not left
            // empty.
            DisplayPagingInfo();
        }

        /// <summary>
        /// 显示，输入List
        /// </summary>
        public void showPages(DataGrid grd, MetroGroundControl metro, List<Bgdxx> bgdxx, int num, int allCount, Bgdxx query)
        {
            // Old rows go first so that only the caller's list is shown.
            if (thisBgdxxs != null && thisBgdxxs.Count != 0)
                thisBgdxxs.Clear();
            btnPrev.Visibility = Visibility.Visible;
            btnNext.Visibility = Visibility.Visible;

            btnPrev.Content = "＜";
            btnNext.Content = "＞";

            // The caller's rows are copied into the held list, so later changes to the caller's
            // list do not reach the pager.
            thisBgdxxs.AddRange(bgdxx);

            grdList = grd;
            this.metro = metro;
            // allNum and pageNum must be set before setMaxIndex, and maxIndex before
            // ReadDataTable, whose DisplayPagingInfo reads it.
            this.pageNum = num;
            pIndex = 1;
            allNum = allCount;
            this.queryCondition = query;
            setMaxIndex();
            ReadDataTable();

            // Typing a page number is allowed only when there is more than one page.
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
        /// 读取数据
        /// </summary>
        private void ReadDataTable()
        {
            // Sorts by XhId and shows the first min(Count, pageNum) rows, e.g. 12 rows at 10 per
            // page show the 10 lowest XhIds. Errors are logged, and the paging links are redrawn
            // in every case.
            try
            {
                //排序
                thisBgdxxs = new List<Bgdxx>(thisBgdxxs.OrderBy(t => t.XhId));
                List<Bgdxx> pageRows = new List<Bgdxx>();
                int len = 0;
                // At most pageNum rows are shown, matching the page size sent to the service.
                if (thisBgdxxs.Count < pageNum)
                {
                    len = thisBgdxxs.Count;
                }
                else
                {
                    len = pageNum;
                }
                for (int j = 0; j < len; j++)
                {
                    pageRows.Add(thisBgdxxs[j]);
                }


                // A new list is assigned on every call, so the grid always receives a fresh source
                // object.
                grdList.ItemsSource = pageRows;
            }
            catch (Exception ex)
            {
                LogsUtils.WriteLog(LogLevel.Error, "SelbeVan.Ui,Pager,ReadDataTable" + ex.Message + ex.StackTrace);
            }
            finally
            {
                //显示分页数据
                DisplayPagingInfo();
            }
        }

        /// <summary>
        /// 显示分页数据
        /// </summary>
        private void DisplayPagingInfo()
        {
            // Previous is disabled on the first page and Next on the last.
            if (pIndex == 1)
            { btnPrev.IsEnabled = false; }
            else
            { btnPrev.IsEnabled = true; }

            if (pIndex == maxIndex)
            {
                btnNext.IsEnabled = false;
            }
            else { btnNext.IsEnabled = true; }

            // Caption example: 10 per page and 25 in total give "每页10条，共25条".
            tbkRecords.Content = string.Format("每页{0}条，共{1}条", pageNum, allNum);
            // Children and columns are both cleared because each CreateBorder call appends two
            // more columns.
            grid.Children.Clear();
            grid.ColumnDefinitions.Clear();
            // More than five pages draws at most five links. With 9 pages: page 2 gives 1 2 3 4
            // …9, page 8 gives 1… 6 7 8 9, and page 5 gives 1… 4 5 6 …9.
            if (maxIndex > 5)
            {
                if (pIndex <= 3)
                {
                    grid.Children.Add(CreateBorder("1", 1, 30));
                    grid.Children.Add(CreateBorder("2", 2, 30));
                    grid.Children.Add(CreateBorder("3", 3, 30));
                    grid.Children.Add(CreateBorder("4", 4, 30));
                    // The dots stay in the label; tbl_MouseLeftButtonUp strips them to get the
                    // page number back.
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
                        grid.Children.Add(CreateBorder((pIndex).ToString(), pIndex, 30));
                        grid.Children.Add(CreateBorder((pIndex + 1).ToString(), pIndex + 1, 30));
                        grid.Children.Add(CreateBorder("..." + maxIndex.ToString(), maxIndex, 40));
                    }
                }
            }
            else
            {
                // Five pages or fewer: one link per page.
                for (int i = 0; i < maxIndex; i++)
                {
                    grid.Children.Add(CreateBorder((i + 1).ToString(), i + 1, 30));
                }
            }
        }

        /// <summary>
        /// 创建Border 控件
        /// </summary>
        /// <returns></returns>
        private Border CreateBorder(string content, int i, int width)
        {
            //创建文字左侧的空白
            ColumnDefinition cd = new ColumnDefinition();
            // Each link gets a 10-pixel gap column on its left, except page 1, whose gap is 0
            // wide.
            cd.Width = new System.Windows.GridLength(10);
            if (i == 1)
            {
                cd.Width = new System.Windows.GridLength(0);
            }
            grid.ColumnDefinitions.Add(cd);
            //内容的大小
            cd = new ColumnDefinition();
            // Content column: 30 pixels for plain numbers and 40 for labels with dots.
            cd.Width = new System.Windows.GridLength(width);
            grid.ColumnDefinitions.Add(cd);
            //显示的文字
            Border border = new Border();
            // Styles come from the control's resources; FindResource throws if the key cannot be
            // found.
            border.Style = this.FindResource("notCalledBorder") as Style;
            TextBlock tb = new TextBlock();
            tb.Text = content;
            tb.HorizontalAlignment = HorizontalAlignment.Center;

            tb.Style = this.FindResource("PageTextBlock3") as Style;
            // Down only marks the event handled, and Up does the navigation.
            tb.MouseLeftButtonUp += tbl_MouseLeftButtonUp;
            tb.MouseLeftButtonDown += tbl_MouseLeftButtonDown;

            border.Child = tb;
            // The current page's link gets a white border and is disabled, so clicking it does not
            // fetch again.
            if (i == pIndex)
            {
                (tb.Parent as Border).BorderBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                tb.IsEnabled = false;
            }
            // The link sits in the content column just added, the last one in the grid.
            Grid.SetColumn(border, grid.ColumnDefinitions.Count - 1);
            Grid.SetRow(border, 0);

            return border;
        }

        /// <summary>
        /// 第一页
        /// </summary>
        private void btnFirst_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Jumps to page 1 and fetches it.
            pIndex = 1;
            CallBgdxxList();
        }
        /// <summary>
        /// 第一页鼠标单击
        /// </summary>
        private void btnFirst_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it from bubbling to parent elements; the release
            // handler does the work.
            e.Handled = true;
        }
        /// <summary>
        /// 上一页
        /// </summary>
        private void btnPrev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ignored while a fetch is under way, so one page change is sent at a time.
            if (isRequesting)
            {
                return;
            }
            // On page 1 there is nothing before it.
            if (pIndex <= 1)
            { return; }
            pIndex--;
            CallBgdxxList();
        }

        /// <summary>
        /// 上一页鼠标单击
        /// </summary>
        private void btnPrev_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// The Click form of the previous-page action, with the same checks as the mouse handler.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }
            if (pIndex <= 1) return;
            pIndex--;
            CallBgdxxList();
        }

        /// <summary>
        /// 下一页
        /// </summary>
        private void btnNext_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }
            // On the last page there is nothing after it.
            if (pIndex >= maxIndex)
            {
                return;
            }
            pIndex++;
            CallBgdxxList();
        }

        /// <summary>
        /// 下一页鼠标单击
        /// </summary>
        private void btnNext_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// The Click form of the next-page action, with the same checks as the mouse handler.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }
            if (pIndex >= maxIndex) return;
            pIndex++;
            CallBgdxxList();
        }

        /// <summary>
        /// 最后一页
        /// </summary>
        private void btnLast_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Jumps to the last page, maxIndex, and fetches it.
            pIndex = maxIndex;
            CallBgdxxList();
        }

        /// <summary>
        /// 最后一页鼠标单击
        /// </summary>
        private void btnLast_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// 具体页
        /// </summary>
        private void tbl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }
            TextBlock tb = sender as TextBlock;
            if (tb == null)
                return;
            // Dots become spaces and are trimmed, so "…9" gives 9 and "1…" gives 1. The result is
            // then kept between 1 and maxIndex.
            int i = int.Parse(tb.Text.Replace('.', ' ').Trim());
            pIndex = i;
            if (i > maxIndex)
                pIndex = maxIndex;
            if (i < 1)
                pIndex = 1;
            CallBgdxxList();
        }

        /// <summary>
        /// 具体页鼠标按下
        /// </summary>
        private void tbl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Rounds the page count up: 25 rows at 10 per page give 2, and since 25 is not 20 the
        /// count becomes 3. 20 rows give 2 and 0 rows give 0.
        /// </summary>
        private void setMaxIndex()
        {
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
        /// 测试是否是数字
        /// </summary>
        public static bool IsNumber(string valString)
        {
            // True only for non-empty strings made of ASCII digits.
            return regNumber.Match(valString).Success;
        }
        /// <summary>
        /// 首页
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Click form of the first-page jump.
            pIndex = 1;
            CallBgdxxList();
        }
        private void pageGo_KeyDown(object sender, KeyEventArgs e)
        {
            if (isRequesting)
            {
                return;
            }
            //回车确认
            if (e.Key == Key.Return)
            {
                // Numbers above the page count, however long, jump to the last page. 0 does nothing
                // while there is at least one page. The box is emptied after every Enter, valid or
                // not.
                if (IsNumber(pageGo.Text))
                {
                    // The text is all digits here, so TryParse fails only on overflow;
                    // int.MaxValue then takes the else-branch and jumps to the last page.
                    int index = int.TryParse(pageGo.Text, out index) ? index : int.MaxValue;
                    if (index > 0 && index <= maxIndex)
                    {
                        pIndex = index;
                        CallBgdxxList();
                    }
                    else if (index >= maxIndex)
                    {
                        pIndex = maxIndex;
                        CallBgdxxList();
                    }
                }
                pageGo.Text = string.Empty;
            }
        }

        public void CallBgdxxList()
        {
            try
            {
                // Requires showPages to have run, since metro and queryCondition come from it. A
                // new service object is made for each call, so handlers never pile up on one
                // instance. Page changes are ignored until the reply or the error arrives.
                isRequesting = true;
                // From here on, isRequesting blocks the prev, next, link and Enter handlers until
                // one of the two callbacks below clears it.
                this.metro.Start();
                FiscalAssistantService service = new FiscalAssistantService();
                // The reply is built into a new list, and the held rows are replaced only once it
                // is complete.
                service.SyncCksBgdListCompleted += (sender1, e1) =>
                {
                    List<Bgdxx> pageBgdxxs = new List<Bgdxx>();
                    // A failed or empty result shows the requested page with no rows; metro is
                    // stopped either way.
                    if (e1.Result.success && e1.Result.data != null
                        && e1.Result.data.list != null && e1.Result.data.list.Count > 0)
                    {
                        // Rows are numbered from 1 in reply order; ReadDataTable sorts by this
                        // number.
                        int i = 1;
                        foreach (CksBgd info in e1.Result.data.list)
                        {
                            Bgdxx bgd = new Bgdxx();
                            bgd.XhId = i;
                            bgd.BgdNo = info.bgdNo;
                            bgd.CjType = info.cjType;
                            bgd.LjDate = info.ljDate;

                            // "N" shows as 否, and any other value, null included, shows as 是.
                            if (info.sbztDm == "N")
                            {
                                bgd.SbztDm = "否";
                            }
                            else
                            {
                                bgd.SbztDm = "是";
                            }
                            bgd.Spmc = info.hgcmname;
                            bgd.YbAmt = info.ybAmt;
                            bgd.YbBz = info.ybBz;
                            // A missing FOB value shows as "0".
                            if (info.ybFob == null)
                            {
                                bgd.YbFob = "0";
                            }
                            else
                            {
                                bgd.YbFob = info.ybFob;
                            }
                            bgd.Yf = info.yf;
                            bgd.Zf = info.zf;
                            bgd.Bf = info.bf;
                            pageBgdxxs.Add(bgd);
                            i++;
                        }
                    }

                    // Only the rows are replaced; allNum and maxIndex keep the values from
                    // showPages.
                    thisBgdxxs = pageBgdxxs;
                    ReadDataTable();

                    metro.Stop();
                    isRequesting = false;
                };
                // On a service error the indicator stops and the flag clears before the modal
                // message opens, so paging works again once the dialog closes.
                service.WebErrorOccurred += (sender2,e2) =>
                {
                    metro.Stop();
                    isRequesting = false;
                    new ResultMsgWindow(e2.Result).ShowDialog();
                };
                // pageNum is the page size, and pIndex is the 1-based page to fetch.
                service.AsyncCksBgdList(InitData.CurKhxxId,
                    queryCondition.BgdNo, "",
                    queryCondition.Kssj,
                    queryCondition.Jssj,
                    queryCondition.SbztDm, pageNum, pIndex);
            }
            catch (Exception ex)
            {
                // A failure while starting the call would otherwise leave paging locked and the
                // indicator running.
                isRequesting = false;
                metro?.Stop();
                // The window shows itself and logs the exception.
                new ResultMsgWindow(ex);
            }

        }
    }
}
