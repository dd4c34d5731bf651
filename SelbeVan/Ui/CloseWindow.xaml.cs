using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalmeVel.Services;
using DalmeVel.Utilities;

namespace SelbeVan.Ui
{
    /// <summary>
    /// CloseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CloseWindow : Window
    {
        #region 变量
		internal event EventHandler<ServiceEventArgs<bool>> ExitClicked;
        private string value = string.Empty;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        internal CloseWindow()
        {
            InitializeComponent();
            // While AppData.IsSbChecking is set, the wording warns that a declaration result is
            // pending. Confirming still shuts down.
            if (AppData.IsSbChecking)
            {
                this.txtMsg.Content = "正在等待申报结果，请不要关闭我";
                this.btnConfig.Content = "狠心关闭";
            }
        }

		/// <summary>
        /// 构造函数
        /// </summary>
        internal CloseWindow(string value)
        {
            InitializeComponent();
			this.value = value;
			this.txtMsg.Content = "确认退出到登录界面吗？";
        }
        #endregion

        #region 方法
        /// <summary>
		/// 退出确认提示框 - 取消
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Cancel only closes the window and raises nothing.
			this.Close();
		}

		/// <summary>
		/// 退出确认提示框 - x取消
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// 拖动窗口
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// With WindowStyle None there is no title bar; the top canvas provides dragging, and
			// DragMove is valid only during a left-button press.
			this.DragMove();
		}

		/// <summary>
		/// 退出确认提示框 - 确定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnConfig_Click(object sender, RoutedEventArgs e)
		{
			// Built with a value, the window returns to sign-in: it closes and raises ExitClicked
			// for its caller to log out. Otherwise the application shuts down.
			if (!string.IsNullOrEmpty(this.value))
			{
				this.Close();
				ExitClicked?.Invoke(this, new ServiceEventArgs<bool>(true));
				return;
			}
			System.Windows.Application.Current.Shutdown();
		}


		#endregion

	}
}
