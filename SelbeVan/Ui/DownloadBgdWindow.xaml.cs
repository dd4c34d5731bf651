/*
 * Code-behind for a window where the user picks a file path. Dragging the canvas moves the window,
 * and the close and cancel buttons both close it. The path button writes the chosen file name into
 * txtDownloadPath.
 */
using DalmeVel.Utilities;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace SelbeVan.Ui {
    /// <summary>
    /// DownloadBgdWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadBgdWindow : Window {
        public DownloadBgdWindow() {
            InitializeComponent();
        }

        #region 右上角关闭
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
        #endregion

        #region 鼠标按下拖拽
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                // DragMove throws InvalidOperationException when the left mouse button is no
                // longer down, so the exception goes to ResultMsgWindow instead of escaping the
                // handler.
                this.DragMove();
            } catch (Exception ex) {
                 new ResultMsgWindow(ex);
            }
        }
        #endregion

        #region 取消事件
        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        #endregion

        #region 加载事件
        private void Window_Loaded(object sender, RoutedEventArgs e) {
        }
        #endregion

        #region 导出下载报文事件
        private void btnDownload_Click(object sender, RoutedEventArgs e) {
        }
        #endregion

        #region 下载路径选择
        private void btnDownloadPath_Click(object sender, RoutedEventArgs e) {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "所有文件(*.*)|*.*" + "|" + "ais文件(*.ais)|*.ais|aiy文件(*.aiy)|*.aiy";
            ofd.RestoreDirectory = true;
            // Only OK updates the text box; on Cancel it keeps its previous value.
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                txtDownloadPath.Text = ofd.FileName;
            }

        }
        #endregion
    }
}
