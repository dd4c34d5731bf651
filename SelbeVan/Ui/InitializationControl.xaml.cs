/*
 * Hosts the main tabbed screen and its window chrome: closing, minimizing and dragging go through
 * the shared InitData.CurrentWindow, and menu events are re-raised to the host. Choosing a company
 * in xzZtCbx stores its id and name in InitData, then asks the InvoicesxxManager to sync customer
 * info. When that sync completes with a customer, the tabs are shown or hidden from the customer's
 * type fields. After that, the embedded lists are refreshed, except on the first completed sync.
 * The isFirstLoad field is the only state kept between syncs; the manager is created once and
 * reused for every sync.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using SelbeVan.Business;
using SelbeVan.Commons;
using SelbeVan.Utils;
using DalmeVel.Models;
using DalmeVel.Services;
using DalmeVel.Services.Models;

namespace SelbeVan.Ui
{
    /// <summary>
    /// InitializationControl.xaml 的交互逻辑
    /// </summary>
    public partial class InitializationControl : UserControl
    {
        /// <summary>
        /// 注销
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> LogoutClicked;

        /// <summary>
        /// 检查升级
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> CheckUpdateClicked;

        /// <summary>
        /// True until the first sync that returns a customer completes; SetData skips the list
        /// refresh while it is true.
        /// </summary>
        private bool isFirstLoad;
        /// <summary>
        /// Created once in the constructor and shared by every sync, so its completion event must
        /// not be subscribed more than once.
        /// </summary>
        private InvoicesxxManager manager;

        public InitializationControl()
        {

            InitializeComponent();
            isFirstLoad = true;


            // The manual sync button is visible only in the Test and Develop run environments; in
            // every other environment it stays hidden.
            if (DalmeVel.Utilities.SystemInfoManager.systemInfo.RunEnvironment == DalmeVel.Utilities.RunEnvironment.Test || DalmeVel.Utilities.SystemInfoManager.systemInfo.RunEnvironment == DalmeVel.Utilities.RunEnvironment.Develop)
            {
                btnSearch.Visibility = Visibility.Visible;
            }
            else
            {
                btnSearch.Visibility = Visibility.Hidden;

            }

            manager = new InvoicesxxManager();
        }

        #region 点击关闭
        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow closeWindow = new CloseWindow();
            // The close dialog is owned by the main window, and ShowDialog blocks this handler
            // until the dialog closes.
            closeWindow.Owner = InitData.CurrentWindow;
            closeWindow.ShowDialog();
        }
        #endregion


        #region 最大最小化
        /// <summary>
        /// 点击缩小按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            InitData.CurrentWindow.WindowState = WindowState.Minimized;
        }
        #endregion

        #region 菜单事件

        private void menuLogin_LogoutClicked(object sender, ServiceEventArgs<bool> e)
        {
            // Passes the menu's own result through to whoever listens on this control.
            LogoutClicked?.Invoke(this, new ServiceEventArgs<bool>(e.Result));
        }

        private void menuSetup_CheckUpdateClicked(object sender, ServiceEventArgs<bool> e)
        {
            // Always reports true, whatever value the menu event carried.
            CheckUpdateClicked?.Invoke(this, new ServiceEventArgs<bool>(true));
        }

        #endregion

        #region 拖动窗体
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove is called only while the left button is still down; the try block
                // catches anything it throws.
                if (e.ButtonState != MouseButtonState.Pressed) return;
                InitData.CurrentWindow.DragMove();
            }
            catch (Exception ex)
            {
                // The exception constructor logs the error and shows the dialog itself, so nothing
                // else is needed here.
                new ResultMsgWindow(ex);
            }

        }
        #endregion

        #region 切换TabItem
        /// <summary>
        ///  切换TabItem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Leaving tab index 1 resets Is_Load on the list inside xxfp.
                if (tabMain.SelectedIndex != 1)
                {
                    xxfp.fplb.Is_Load = false;
                }
                TabItem ti = tabMain?.SelectedItem as TabItem;
                if (ti?.Header.ToString() == "勾选认证")
                {
                    // The old browser is cleared before a new one is added, so the grid holds at
                    // most one browser after each visit to the tab.
                    gridGxrz.Children?.Clear();        // 清空子元素
                    WebBrowserControl webControl = new WebBrowserControl();
                    // The address is built from the current area code, so it follows whatever
                    // InitData.AreaCode holds when the tab is selected.
                    webControl.Url = ChangeAreaCodeForGxrzUtil.GetWebUrl(InitData.AreaCode);     // web链接
                    gridGxrz.Children.Add(webControl);
                }
                else if (ti?.Header.ToString() == "发票查验")
                {
                    gridFpcy.Children?.Clear();       // 清空子元素
                    WebBrowserControl webControl = new WebBrowserControl();
                    webControl.Url = "https://inv-veri.chinatax.gov.cn/";     // web链接
                    gridFpcy.Children.Add(webControl);
                }
            }
            catch (Exception ex)
            {
                LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.NetError, ex.Message + ex.StackTrace);
            }

        }
        #endregion

        #region 绑定企业下拉列表
        private void xzZtCbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The id and name are written to shared InitData before the sync, so the manager and
            // the refreshed lists see the new company.
            InitData.CurKhxxId = xzZtCbx?.SelectedValue?.ToString();
            QyzInfo curQyzinfo = xzZtCbx.SelectedItem as QyzInfo;
            InitData.CurKhxxName = curQyzinfo?.khMc;
            // 通过接口获取客户信息
            this.manager.SyncCustomerInfoComplete -= new EventHandler<ServiceEventArgs<Customer>>(InitializationControl_SyncCustomerInfoComplete);
            // Removing the handler before adding it keeps exactly one subscription, however many
            // times the selection changes.
            this.manager.SyncCustomerInfoComplete += new EventHandler<ServiceEventArgs<Customer>>(InitializationControl_SyncCustomerInfoComplete);
            this.manager.SyncCustomerInfo(true);
        }

        private void InitializationControl_SyncCustomerInfoComplete(object sender, ServiceEventArgs<Customer> e)
        {
            // A null result means no customer came back; in that case tabs, lists and the
            // first-load flag are all left unchanged.
            if (e.Result != null)
            {
                SetTabControl(e.Result);

                SetData(isFirstLoad);

                isFirstLoad = false;
            }
        }
        private void SetTabControl(Customer customer)
        {
            // For a zzsnslx value other than "1" or "2", the user gets a message and tabGxrz keeps
            // its current visibility.
            if (customer.zzsnslx == "1")
            {
                this.tabGxrz.Visibility = Visibility.Hidden;
            }
            else if (customer.zzsnslx == "2")
            {
                this.tabGxrz.Visibility = Visibility.Visible;
            }
            else
            {
                new ResultMsgWindow("未找到相关纳税人类型，请查看是否在财税业务平台中填写").ShowDialog();
            }
            if (customer.ckqyLx == "1")
            {
                tabBgd.Visibility = Visibility.Hidden;
                // Setting SelectedIndex raises tabMain_SelectionChanged; index 1 keeps Is_Load
                // unchanged, while index 0 in the else branch resets it.
                tabMain.SelectedIndex = 1;
                menuLogin.qyxxGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                tabBgd.Visibility = Visibility.Visible;
                tabMain.SelectedIndex = 0;
                menuLogin.qyxxGrid.Visibility = Visibility.Visible;
                // The helper tool check runs only when LoginService.Debut is true, and the warning
                // appears only if RunCkts returns false.
                if (LoginService.Debut && !ThirdApplicationHelper.RunCkts())
                {
                    new ResultMsgWindow("未检测到出口退税辅助工具，请检查相关文件是否存在").ShowDialog();
                }
            }
        }
        private void SetData(bool isFirstLoad)
        {
            // On the first completed sync nothing is refreshed; on each later sync the invoice
            // list and its search run again.
            if (!isFirstLoad)
            {
                this.xxfp.fplb.TabChangeEvent();
                this.xxfp.fltj.btnSearch_Click(this.xxfp.fltj.btnSearch, null);
                // The bgdzs search runs only when tabBgd is visible, which SetTabControl has just
                // decided from ckqyLx.
                if (tabBgd.Visibility == Visibility.Visible)
                {
                    this.bgdzsControl.btnSearch_Click(this.bgdzsControl.btnSearch, null);
                }
            }
        }
        #endregion 绑定客户下拉列表


        #region 客户切换后同步数据
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Syncs the selected customer again, as choosing it in the list does.
            xzZtCbx_SelectionChanged(xzZtCbx, null);
        }
        #endregion 客户切换后同步数据
    }
}
