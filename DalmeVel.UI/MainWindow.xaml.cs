/*
 * Builds the main shell window. It sizes and lays out the window from
 * SystemInfoManager.systemInfo, then loads plugin modules through PluginManager and places their
 * tabs, menu items and optional user-defined panel into this window's grids. Every module gets
 * gridAddControl as its detail page, which bt_Click and tab changes hide and empty again.
 * Depending on ProductType, modules load their data in a chain, all at once, or, for the last
 * module, only when the last tab is selected. The sync button pulls customers from
 * CustomerInfoService, passes them to the modules and then uploads base and tax information for
 * each local customer, with shared flags limiting how often result messages appear.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DalmeVel.Models;
using DalmeVel.Services;
using DalmeVel.Services.Models;
using DalmeVel.Ui;
using System.IO;
using DalmeVel.UI.Views.MessageWindow;
using System.Threading.Tasks;
using DalmeVel.Utilities;
using DalmeVel.UI.Views;

namespace DalmeVel.UI.Views
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>

    public partial class MainWindow : Window
    {
        #region Fields
        /// <summary>
        /// True while the window is at the centered 1024 by 630 size, false while it fills the work
        /// area; plus_Click and Window_MouseDoubleClick flip it. It starts false, so the first
        /// toggle shrinks the window.
        /// </summary>
        private bool isFormSizeChange;
        /// <summary>
        /// Set while the last tab is selected and its module's load has been started; selecting any
        /// other tab clears it.
        /// </summary>
        private bool isLastTabFocused;
        /// <summary>
        /// Within one sync run, each of these three flags lets one result window of its kind
        /// appear. SynCustomerInfo sets all three to true, and the first matching reply clears its
        /// flag. Base-info failures and tax failures use separate flags, so one run can show the
        /// failure text twice.
        /// </summary>
        private bool hasShowRightMsg;
        private bool hasShowWrongMsg;
        private bool hasShowCusWrongMsg;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        internal MainWindow()
        {
            this.InitializeComponent();

            // The XAML height is capped to the work area, which excludes the taskbar, so the
            // window never starts taller than the usable screen.
            if (this.Height > SystemParameters.WorkArea.Height)
            {
                this.Height = SystemParameters.WorkArea.Height;
            }
            txbTitle.Text = AppData.VersionText;
            isFormSizeChange = false;
            AppData.CenterWindow = this;
            imageIco.ImageSource = new BitmapImage(new Uri("pack://application:,,,/sap_ico.ico", UriKind.Absolute));
            Icon = new BitmapImage(new Uri("pack://application:,,,/sap_ico.ico", UriKind.Absolute));
            //设置客户信息同步视图状态
            if (LoginService.Debut == false || (File.Exists(Environment.CurrentDirectory + "\\CustomerInfo.dll") == false))
            {
                // The sync controls are hidden when LoginService.Debut is false, when
                // CustomerInfo.dll is missing from the current directory, or for the 小规模 and 一般纳税人
                // product types; otherwise they keep their XAML visibility.
                gridSynchControl.Visibility = Visibility.Hidden;
                waittingControl.Visibility = Visibility.Hidden;

            }
            else if (SystemInfoManager.systemInfo.ProductType == ProductType.小规模 || SystemInfoManager.systemInfo.ProductType == ProductType.一般纳税人)
            {
                gridSynchControl.Visibility = Visibility.Hidden;
                waittingControl.Visibility = Visibility.Hidden;
            }
            // Starts the date and user-name requests before plugins load; their handlers fill
            // AppData and the user menu whenever the replies arrive.
            SetAppData();

            LoadPlugins();

            cvsMainWindow.MouseLeftButtonDown += new MouseButtonEventHandler(Canvas_MouseLeftButtonDown);
            
             //多TAB页状态
            if (SystemInfoManager.systemInfo.NoTabHeight < 0)
            {
                // A negative NoTabHeight becomes 40 before it is used as a row height, because
                // GridLength rejects negative values. Zero is kept and also removes the margins
                // below.
                SystemInfoManager.systemInfo.NoTabHeight = 40;
            }

            // A configured width is used only when it is positive and fits the work area;
            // otherwise the XAML width stays.
            if(SystemInfoManager.systemInfo.WindowsWidth>0){ //定义窗架宽度

                if (SystemInfoManager.systemInfo.WindowsWidth <= SystemParameters.WorkArea.Width)
                {
                    this.Width = SystemInfoManager.systemInfo.WindowsWidth;
                }

            }
            
            // The single-tab layout uses NoTabHeight for the title row and the multi-tab layout a
            // fixed 140; any other TabControlType leaves the XAML height.
            switch (SystemInfoManager.systemInfo.TabControlType)
            {
                case TabControlType.单TAB页:
                    girdRowDefinitionTitle.Height = new GridLength(SystemInfoManager.systemInfo.NoTabHeight);

                    break;
                case TabControlType.多TAB页:
                    girdRowDefinitionTitle.Height = new GridLength(140);
                    break;
            }

            if (SystemInfoManager.systemInfo.NoTabHeight == 0)
            {
                gridOutControl.Margin = new Thickness(0);
                gridAddControl.Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// Loads each configured plugin DLL, then walks PluginManager.MainWindows in list order.
        /// That order sets where each module's tabs and menu items are placed.
        /// </summary>
        private void LoadPlugins()
        {
            // Both offsets run across all modules. Tabs start 10 pixels in and step by 110, so
            // three tabs get left margins 10, 120 and 230. Menu items step by 85 from the right.
            int marginLeft = 10, menuMarginRight = 0;
            if (SystemInfoManager.systemInfo.LoadDllName != null && SystemInfoManager.systemInfo.LoadDllName.Count > 0)
            {
                foreach (var item in SystemInfoManager.systemInfo.LoadDllName)
                {
                    PluginManager.LoadMainWindowPlugin(item.ToString());
                }

                if (PluginManager.MainWindows != null && PluginManager.MainWindows.Count > 0)
                {
                    foreach (var mainWindow in PluginManager.MainWindows)
                    {
                        // All modules share gridAddControl as their detail page, so bt_Click and
                        // tab changes can hide and empty it whichever module filled it.
                        mainWindow.DetailPage = this.gridAddControl;
                        mainWindow.ParentWindow = this;

                        //加载TabItem
                        if (mainWindow.TabItems != null && mainWindow.TabItems.Count > 0)
                        {

                            foreach (var tabItem in mainWindow.TabItems)
                            {
                                tabItem.Margin = new Thickness(marginLeft, 40, 0, 0);

                                this.tabMainControl.Items.Add(tabItem);

                                marginLeft += 110;
                            }
                        }

                        //加载对应Menu
                        if (mainWindow.MenuItems != null && mainWindow.MenuItems.Count > 0)
                        {
                            // The menu column is 85 pixels per menu item across all modules so
                            // far. menuMarginRight already holds the width of earlier modules' items.
                            MenuColumnDef.Width = new GridLength(menuMarginRight + 85 * mainWindow.MenuItems.Count, GridUnitType.Pixel);
                            foreach (var menuItem in mainWindow.MenuItems)
                            {
                                // Items stack leftward from the right edge. With two items in the
                                // first module and one in the second, the right margins are 0, 85
                                // and 170, and the column width grows to 170 and then 255.
                                menuItem.Margin = new Thickness(0, 12, menuMarginRight, 0);

                                GridObnelixMenu.Children.Add(menuItem);

                                menuMarginRight += 85;
                            }
                        }
                        //子页面加载
                        if (SystemInfoManager.systemInfo.UserDefinition && mainWindow.UserDefinitionControl != null)
                        {
                            // Visibility is set on every pass, so the module processed last
                            // decides which of the two grids shows.
                            UserDefinitionGrid.Visibility = Visibility.Visible;
                            UserDefinitionControl.Children.Add(mainWindow.UserDefinitionControl);
                            this.SystemDefinitionGrid.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            this.UserDefinitionGrid.Visibility = Visibility.Hidden;
                            this.SystemDefinitionGrid.Visibility = Visibility.Visible;
                        }
                    }

                    if (SystemInfoManager.systemInfo.ProductType == ProductType.公共服务平台)
                    {
                        if (LoginService.Debut == false)
                        {
                            // For the public service platform, module 0 loads first and its
                            // completion starts the others. The loop runs from 1 to Count-2,
                            // leaving out the last module, which loads when the last tab is
                            // selected; with four modules, modules 1 and 2 load here. Nothing
                            // loads here when Debut is true.
                            PluginManager.MainWindows[0].LoadDataCompleted += (s, e) =>
                                {
                                    for (int i = 1; i < PluginManager.MainWindows.Count - 1; i++)
                                    {
                                        PluginManager.MainWindows[i].LoadDataAsync(null);
                                    }
                                };
                            PluginManager.MainWindows[0].LoadDataAsync(null);
                        }
                    }
                    else if (SystemInfoManager.systemInfo.ProductType == ProductType.小规模 || SystemInfoManager.systemInfo.ProductType == ProductType.一般纳税人 || SystemInfoManager.systemInfo.ProductType == ProductType.Fiscal)
                    {
                        //增加自动更新监听
                        foreach (var mainWindow in PluginManager.MainWindows)
                        {
                            // For these product types every module starts loading at once and gets
                            // version and logout listeners.
                            mainWindow.LoadDataAsync(null);
                            //自动版本监听
                            mainWindow.CheckUpdateCompleted += (s, e) =>
                            {
                                // A completed update check runs the same version check as the menu
                                // item, passing the module as sender and no event args.
                                MenuItem_Click(s, null);
                            };
                            //退出登陆监听
                            mainWindow.LogoutCompleted += (s, e) =>
                            {
                                //退出
                                if (e.Result)
                                {
                                    // A true result opens the exit confirmation. Any other result
                                    // returns to a new login window, closing this window and
                                    // emptying the tabs and the shared module list first.
                                    txbloginout_MouseDown(s, null);
                                }
                                else
                                {
                                    // The login window is created before this window closes and is
                                    // shown only after the tabs and PluginManager.MainWindows are
                                    // emptied.
                                    LogonWindow logonWin = new LogonWindow();
                                    this.Close();
                                    this.tabMainControl.Items.Clear();
                                    PluginManager.MainWindows.Clear();
                                    logonWin.Show();
                                }
                            };
                        }
                    }

                }
            }
        }

        #region Events
        /// <summary>
        /// 退出系统
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txbloginout_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // CloseWindow is shown modally with the argument "1". The tabs and the shared module
            // list are emptied only if its ExitClicked fires.
            CloseWindow win = new CloseWindow("1");
            win.Owner = this;
            win.ExitClicked += (sender1, e1) =>
            {
                this.tabMainControl.Items.Clear();
                PluginManager.MainWindows.Clear();
            };
            win.ShowDialog();
        }

        /// <summary>
        /// 设置页面的基本信息：当前日期、用户名称等
        /// </summary>
        private void SetAppData()
        {
            // One LoginService serves both requests. Each Completed handler is attached before its
            // matching call, so the reply is not missed.
            LoginService service = new LoginService();
            service.GetDateCompleted += (s, e) =>
            {
                AppData.TaxDate = e.Result;
            };
            service.GetSystemDateAsync();


            service.GetUserNameCompleted += (s, e) =>
            {
                // GetUserNameAsync is started from a thread-pool task, so the reply may arrive off
                // the UI thread. BeginInvoke moves all control changes onto this window's
                // dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txbTitle1.Text = e.Result;

                    #region 设置中途增加内容
                    // The user menu is built in code: a transparent menu whose single item shows
                    // the user name and opens a submenu with one exit item. If
                    // ObnelixMenuItemStyle is missing from the resources, the lookup returns null
                    // and the items keep the default style.
                    System.Windows.Controls.Menu userMenu = new System.Windows.Controls.Menu()
                    {
                        Background = System.Windows.Media.Brushes.Transparent,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Cursor = Cursors.Hand,
                        BorderThickness = new Thickness(0),
                        Foreground = System.Windows.Media.Brushes.White

                    };

                    MenuItem userNameItem = new MenuItem()
                    {
                        Style = Application.Current.Resources["ObnelixMenuItemStyle"] as Style,
                        Header = e.Result

                    };

                    MenuItem exitItem = new MenuItem()
                    {
                        Style = Application.Current.Resources["ObnelixMenuItemStyle"] as Style,
                        Header = "退出",
                        Foreground = System.Windows.Media.Brushes.Black

                    };
                    exitItem.Click += exitItem_Click;

                    userNameItem.Items.Add(exitItem);

                    userMenu.Items.Add(userNameItem);
                    userNameItem.Margin = new Thickness(0, 12, 0, 0);
                    // Each time this handler runs it adds another menu to GridObnelixNameMenu.
                    GridObnelixNameMenu.Children.Add(userMenu);
                    #endregion
                }));
            };
            Task.Factory.StartNew(() =>
            {
                service.GetUserNameAsync();
            });
        }

        /// <summary>
        /// Same exit flow as txbloginout_MouseDown, reached from the user-name menu.
        /// </summary>
        private void exitItem_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow win = new CloseWindow("1");
            win.Owner = this;
            win.ExitClicked += (sender1, e1) =>
            {
                this.tabMainControl.Items.Clear();
                PluginManager.MainWindows.Clear();
            };
            win.ShowDialog();

        }

        /// <summary>
        /// Closes the shared detail page by hiding gridAddControl and removing whatever a module
        /// placed in it.
        /// </summary>
        private void bt_Click(object sender, RoutedEventArgs e)
        {
            gridAddControl.Visibility = Visibility.Hidden;
            gridAddControl.Children.Clear();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the logout paths, CloseWindow gets no argument and no ExitClicked handler, so
            // the tabs and module list are left as they are.
            CloseWindow win = new CloseWindow();
            win.Owner = this;
            win.ShowDialog();
        }

        private void btnMinSize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }


        /// <summary>
        /// Toggles between filling the work area and a 1024 by 630 window centered in it. On a 1920
        /// by 1040 work area, the small window sits at left 448 and top 205.
        /// </summary>
        private void plus_Click(object sender, RoutedEventArgs e)
        {
            if (isFormSizeChange)
            {
                this.Width = SystemParameters.WorkArea.Width;
                this.Height = SystemParameters.WorkArea.Height;
                this.Left = 0;
                this.Top = 0;
                isFormSizeChange = false;
            }
            else if (isFormSizeChange == false)
            {
                this.Width = 1024;
                this.Height = 630;
                this.Left = SystemParameters.WorkArea.Width / 2 - this.Width / 2;
                this.Top = SystemParameters.WorkArea.Height / 2 - this.Height / 2;
                isFormSizeChange = true;
            }
        }

        /// <summary>
        /// Same toggle as plus_Click, triggered by a double click.
        /// </summary>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (isFormSizeChange)
            {
                this.Width = SystemParameters.WorkArea.Width;
                this.Height = SystemParameters.WorkArea.Height;
                this.Left = 0;
                this.Top = 0;
                isFormSizeChange = false;
            }
            else if (isFormSizeChange == false)
            {
                this.Width = 1024;
                this.Height = 630;
                this.Left = SystemParameters.WorkArea.Width / 2 - this.Width / 2;
                this.Top = SystemParameters.WorkArea.Height / 2 - this.Height / 2;
                isFormSizeChange = true;
            }

        }

        /// <summary>
        /// While the sync runs, the waiting overlay takes the place of the sync button.
        /// </summary>
        private void btnSynch_Click(object sender, RoutedEventArgs e)
        {
            waittingControl.Visibility = Visibility.Visible;
            gridSynchControl.Visibility = Visibility.Hidden;
            CustomerInfoService custService = new CustomerInfoService();
            // A failed sync, or one that returns no customers, comes back through WebErrorOccurred:
            // the waiting overlay is hidden and the sync button shown again, so the user can retry.
            custService.WebErrorOccurred += (sender1, e1) =>
            {
                waittingControl.Visibility = Visibility.Hidden;
                gridSynchControl.Visibility = Visibility.Visible;
            };
            custService.SyncCustomerCompleted += (sender1, e1) =>
            {
                // When customers come back, modules 0 to Count-2 receive the list and the last
                // module is left for its tab; with four modules, modules 0, 1 and 2 load. The
                // overlay is hidden only in this branch.
                if (e1.Result.Count > 0)
                {
                    for (int i = 0; i < PluginManager.MainWindows.Count - 1; i++)
                    {
                        PluginManager.MainWindows[i].LoadDataAsync(e1.Result);
                    }
                    waittingControl.Visibility = Visibility.Hidden;
                }

                //纳税人基础信息同步
                this.SynCustomerInfo(custService);
                //客户信息结果弹出
                if (CustomerInfoService.Customers.FindAll(t => { return t.ExistInLocal == false; }).Count > 0)
                {
                    // Customers that the service marks as not existing locally are listed in a
                    // modal MessageWindow. ShowDialog blocks until the dialog closes, so module 0
                    // reloads with null data only afterwards.
                    MessageWindow.MessageWindow message = new MessageWindow.MessageWindow(CustomerInfoService.Customers.FindAll(t => { return t.ExistInLocal == false; }));
                    message.Owner = this;
                    message.ShowDialog();
                }
                PluginManager.MainWindows[0].LoadDataAsync(null);
            };
            // Starts the sync with the arguments 1 and 1000; both handlers above are attached
            // before this call.
            custService.SyncCustomerAsync(1, 1000);
        }

        /// <summary>
        /// Uploads base and tax information for each synced customer that exists locally. Customers
        /// whose details CustomerManager cannot find by gsswdjNo are skipped.
        /// </summary>
        private void SynCustomerInfo(CustomerInfoService service)
        {
            // Resetting the flags here lets each sync run show its result messages again.
            hasShowRightMsg = true;
            hasShowWrongMsg = true;
            hasShowCusWrongMsg = true;
            try
            {
                var customers = CustomerInfoService.Customers.FindAll(t => { return t.ExistInLocal == true; });
                foreach (var item in customers)
                {
                    var customer = PluginManager.CustomerManager.GetCustomerDetailByTexpayerID(item.gsswdjNo);
                    if (customer != null)
                    {
                        // The local detail record takes the id of the synced entry before it is
                        // uploaded.
                        customer.id = item.id;
                        // Each local customer gets its own service, so its handlers see only the
                        // replies for this customer. The flags above keep the result windows from
                        // repeating across customers.
                        var customerService = new CustomerInfoService();
                        customerService.UpdateCustomerBaseInfoCompleted += (sender2, e2) =>
                            {
                                if (!e2.Result)
                                {
                                    if (hasShowCusWrongMsg)
                                    {
                                        hasShowCusWrongMsg = false;
                                        var msg = new ResultMsgWindow("客户信息同步失败");
                                        msg.ShowDialog();
                                    }
                                }
                            };
                        customerService.UpLoadCustomerBaseInfoAsync(customer);
                        // The taxes handler is attached after the base-info upload starts but
                        // before the taxes upload it listens to.
                        customerService.UpdateTaxesInfoCompleted += (sender2, e2) =>
                        {
                            if (e2.Result.success)
                            {
                                if (hasShowRightMsg)
                                {
                                    // The service has already stored "已同步" for this customer;
                                    // it is written here again with the first success, which
                                    // clears hasShowRightMsg. A failure writes "未同步" for it.
                                    item.KhxxState = "已同步";
                                    hasShowRightMsg = false;
                                    service.Update(item);
                                    var msg = new ResultMsgWindow("客户信息同步成功");
                                    msg.ShowDialog();
                                }
                            }
                            else
                            {
                                // Every failure writes 未同步 back through the outer service, but
                                // only the first failure in the run shows a message.
                                item.KhxxState = "未同步";
                                service.Update(item);
                                if (hasShowWrongMsg)
                                {
                                    hasShowWrongMsg = false;
                                    var msg = new ResultMsgWindow("客户信息同步失败");
                                    msg.ShowDialog();
                                }
                            }
                        };
                        customerService.UpLoadTaxesInfoAsync(customer);
                    }

                }
            }
            catch (Exception e)
            {
                // An exception ends the loop, so later customers are not processed; only the
                // exception message is logged.
                Logger.WriteLog(LogLevel.Error, "ObnelixWindowsClient.Views.MainWindow SynCustomerInfo " + e.Message);
            }
        }


       

        #endregion

        //窗体移动
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the left button is no longer
                // pressed. The exception text is shown in a result window so the exception does
                // not escape the handler.
                DragMove();
            }
            catch (Exception ex)
            {
                ResultMsgWindow win = new ResultMsgWindow(ex.ToString());
                win.ShowDialog();
            }
        }

        private void tabMainControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any tab change closes the shared detail page first.
            this.gridAddControl.Visibility = System.Windows.Visibility.Hidden;
            gridAddControl.Children.Clear();
            // The last tab loads the last module lazily. isLastTabFocused stops it reloading when that
            // tab is selected again without leaving it, and is cleared when any other tab is
            // selected, so each return to the tab loads the data again.
            if (tabMainControl.SelectedIndex == (tabMainControl.Items.Count - 1) && PluginManager.MainWindows != null && PluginManager.MainWindows.Count > 1)
            {
                // This check needs more than one module, so with a single module the last tab
                // never triggers a load here.
                if (isLastTabFocused == false)
                {
                    isLastTabFocused = true;
                    try
                    {
                        // The last tab is treated as the last module's tab. A load error is only
                        // logged, and the flag stays set.
                        PluginManager.MainWindows[PluginManager.MainWindows.Count - 1].LoadDataAsync(null);
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog(LogLevel.Error, "tabMainControl_SelectionChanged" + ex.Message + ex.StackTrace);
                    }
                }
            }
            else
            {
                isLastTabFocused = false;
            }
        }

        /// <summary>
        /// Asks VersionService whether an upgrade is needed. If so, and JalnoVik is not already
        /// running, JalnoVik.exe is launched from the startup folder with one argument: the
        /// download URL, server version, result content, local version and IsForcibly joined by
        /// &amp;. Otherwise the content is shown in a modal UpgradeWindow.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            VersionService service = new VersionService();
            service.GetVersionCompleted += (s, args) =>
            {
                if (args.Result.NeedUpgrade)
                {
                    if (!RunThirdAppliaction.IsRun("JalnoVik"))
                    {
                        System.Diagnostics.Process.Start(
                            System.Windows.Forms.Application.StartupPath + "\\JalnoVik.exe",
                            AppData.ServerDownLoadUrl + "&" + AppData.ServerVersion + "&" + args.Result.content + "&" + AppData.LocalVersion + "&" + AppData.IsForcibly
                            );
                    }
                }
                else
                {
                    UpgradeWindow win = new UpgradeWindow(args.Result.content);
                    win.Owner = this;
                    win.ShowDialog();
                }
            };
            service.GetVersionAsync();
        }
    }
}
