/*
 * Plugs the SelbeVan pages into the host window. The constructor builds the main page control and
 * forwards its logout and update-check requests as the plugin's own events. Setting ParentWindow
 * also publishes the host window to InitData.CurrentWindow. LoadDataAsync fills in the user name
 * and the company list, then signals LoadDataCompleted.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DalmeVel.Models;
using DalmeVel.Services;
using DalmeVel.Ui;
using SelbeVan.Business;
using SelbeVan.Ui;

namespace SelbeVan
{
    /// <summary>
    /// SelbeVan插件：主窗体的PluginManager从SelbeVan.dll中找到本类（DalmeVel.Ui.IPlugin），
    /// 以InitializationControl作为自定义页面（UserDefinitionControl）加载
    /// </summary>
    public class SelbeVanPlugin : IPlugin
    {
        /// <summary>
        /// 插件主页面：企业选择、用户菜单、设置菜单、窗体按钮和各业务页签
        /// </summary>
        private InitializationControl initializationControl;

        private Window parentWindow;

        /// <summary>
        /// 数据加载完成
        /// </summary>
        public event EventHandler<ServiceEventArgs<List<Customer>>> LoadDataCompleted;

        /// <summary>
        /// 退出登录（true：菜单退出；false：修改密码成功后重新登录）
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> LogoutCompleted;

        /// <summary>
        /// 检查升级
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> CheckUpdateCompleted;

        public SelbeVanPlugin()
        {
            initializationControl = new InitializationControl();
            // 页面的注销、检查升级请求交给主窗体
            initializationControl.LogoutClicked += (sender, e) =>
            {
                // The page's event arguments are passed on unchanged, so the host receives the
                // true or false value that LogoutCompleted describes.
                LogoutCompleted?.Invoke(this, e);
            };
            initializationControl.CheckUpdateClicked += (sender, e) =>
            {
                CheckUpdateCompleted?.Invoke(this, e);
            };
            // This exposed page is what the host loads. TabItems, DetailPage and MenuItems are
            // never set by this class.
            UserDefinitionControl = initializationControl;
        }

        public List<TabItem> TabItems { get; set; }

        public Grid DetailPage { get; set; }

        /// <summary>
        /// 主窗体；页面的最小化、拖动和各弹出窗口以它为InitData.CurrentWindow
        /// </summary>
        public Window ParentWindow
        {
            get { return parentWindow; }
            set
            {
                parentWindow = value;
                // The window is stored in both places so that code which only sees InitData uses
                // the same window.
                InitData.CurrentWindow = value;
            }
        }

        public List<Menu> MenuItems { get; set; }

        public UserControl UserDefinitionControl { get; set; }

        /// <summary>
        /// 加载数据：用户菜单显示用户名，企业下拉列表取当前用户的企业（选中第一家即同步该企业信息），完成后回调LoadDataCompleted
        /// </summary>
        public void LoadDataAsync(List<Customer> customers = null)
        {
            initializationControl.menuLogin.Text = AppData.UserFullName;

            FiscalAssistantService service = new FiscalAssistantService();
            // Handlers are attached before AsyncQyzInfo starts, so a fast reply is not missed.
            service.SyncQyzInfoCompleted += (sender, e) =>
            {
                initializationControl.xzZtCbx.ItemsSource = e.Result;
                if (e.Result.Count > 0)
                {
                    // The first company is selected only when the list is non-empty, which avoids
                    // an out-of-range index on an empty result.
                    initializationControl.xzZtCbx.SelectedIndex = 0;
                }
                // The customers argument is passed back untouched and may be null; the synced
                // company list goes only to the combo box. On a web error this event is not
                // raised; only the error window is shown.
                LoadDataCompleted?.Invoke(this, new ServiceEventArgs<List<Customer>>(customers));
            };
            service.WebErrorOccurred += (sender, e) =>
            {
                new ResultMsgWindow(e.Result).ShowDialog();
            };
            service.AsyncQyzInfo(AppData.UserID);
        }
    }
}
