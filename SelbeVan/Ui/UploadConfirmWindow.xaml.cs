/*
 * Code-behind for a yes/no confirmation window that reports the user's choice through
 * CallBackHandler as a ServiceEventArgs<Boolean>.
 */
using DalmeVel.Services;
using System;
using System.Windows;
using System.Windows.Input;

namespace SelbeVan.Ui {
    /// <summary>
    /// UploadConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UploadConfirmWindow : Window {
        #region Events

        /// <summary>
        /// This is a public delegate field, not an event, so callers may assign or invoke it
        /// directly; when it is null, neither button reports anything.
        /// </summary>
        public EventHandler<ServiceEventArgs<Boolean>> CallBackHandler;

        #endregion

        #region 初始化方法
        public UploadConfirmWindow() {
            InitializeComponent();
        }
        #endregion

        #region 关闭按钮事件
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            // The window closes before false is reported, whereas the confirm button reports true
            // and leaves the window open.
            this.Close();
            if (CallBackHandler != null) {
                CallBackHandler(this, new ServiceEventArgs<Boolean>(false));
            }
        }
        #endregion

        #region 鼠标按下拖拽
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DragMove();
        }
        #endregion

        #region 确定事件
        private void btnConfirm_Click(object sender, RoutedEventArgs e) {
            if (CallBackHandler != null) {
                CallBackHandler(this, new ServiceEventArgs<Boolean>(true));
            }
        }
        #endregion
    }
}
