/*
 * Code-behind for the dialog shown when an upload is interrupted; its two buttons only raise
 * ResultChange, and neither closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DalmeVel.Services;

namespace SelbeVan.Ui {
    /// <summary>
    /// UploadMessageCancelWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UploadMessageCancelWindow : Window {

        public event EventHandler<ServiceEventArgs<Boolean>> ResultChange;

        #region 初始化方法
        public UploadMessageCancelWindow() {
            InitializeComponent();
        }
        #endregion

        #region 继续上传事件
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            // Reports false, which UploadMessageWindow treats as stop: it closes this dialog and
            // then itself.
            if(ResultChange != null) {
                ResultChange.Invoke(this, new ServiceEventArgs<Boolean>(false));
            }
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e) {
            // Reports true; UploadMessageWindow then closes this dialog and clears its pause flag
            // so the progress loop resumes.
            if(ResultChange != null) {
                ResultChange.Invoke(this, new ServiceEventArgs<Boolean>(true));
            }
            
        }
        #endregion

        #region 鼠标按下拖拽
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DragMove();
        }
        #endregion
    }
}
