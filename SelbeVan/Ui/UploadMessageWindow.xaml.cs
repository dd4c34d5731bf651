/*
 * Shows an upload progress bar for count items, driven by Go on a worker task that starts when the
 * window loads. The constructor scales counts under 100 into several bar steps per item, and Go
 * advances one step every 30 ms, posting each change to the UI thread. The cancel button sets the
 * shared _paused flag, which holds Go until the modal UploadMessageCancelWindow reports continue
 * or stop. After the last step, Go swaps the cancel button for btnCloseDown.
 */
using DalmeVel.Services;
using System;
using System.Windows;
using System.Windows.Input;

namespace SelbeVan.Ui {
    /// <summary>
    /// UploadMessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UploadMessageWindow : Window {

        /// <summary>
        /// This is the number of bar steps per item; the status line divides step numbers by it to
        /// show whole items.
        /// </summary>
        private Int32 _multiple = 1;
        private Int32 _count = 0;
        private String _title;
        /// <summary>
        /// Set on the UI thread by the cancel flow and read by Go on the worker thread.
        /// </summary>
        private Boolean _paused;
        #region 初始化方法
        public UploadMessageWindow(Int32 count, String title) {
            InitializeComponent();

            _title = title;
            _count = count;
            // Counts under 100 are scaled. For example, 15 items fall in the over-10 band, so
            // _multiple is 9 and the bar has 135 steps, about 4 s at 30 ms each. Counts of 100 or
            // more keep one step per item, and counts of 0 or less leave _multiple at 1.
            if (count < 100) {
                if (count > 50) {
                    _multiple = 2;
                } else if (count > 20) {
                    _multiple = 4;
                } else if (count > 10) {
                    _multiple = 9;
                } else if (count > 0) {
                    _multiple = 11;
                }
                _count = _multiple * count;
            }

            proBar.Maximum = _count;
            winUpload.Title = "上传" + title;
            this.Title = "上传" + title;

            // The heading shows the original count, not the scaled step total.
            txtTitle.Text = String.Format("上传{0}（共{1}项）", title, count);
        }

        /// <summary>
        /// Runs on a worker thread, so every UI change goes through the Dispatcher. While _paused
        /// is true it polls once a second. With count 0 the loop never runs and the finished state
        /// never appears.
        /// </summary>
        void Go() {
            for (Int32 i = 1; i <= _count; i++) {
                while (_paused) {
                    System.Threading.Thread.Sleep(1000);
                }
                // The updates run later, so each takes its own copy of the step.
                Int32 step = i;
                this.Dispatcher.BeginInvoke(new Action(() => {
                    proBar.Value = step;
                }));

                txtStatus.Dispatcher.BeginInvoke(new Action(() => {
                    // Integer division turns steps into finished items: step 20 of 135 with
                    // _multiple 9 shows 2/15.
                    txtStatus.Text = String.Format("正在上传：{0}/{1}", step / _multiple, _count / _multiple);
                }));

                System.Threading.Thread.Sleep(30);
                // After a one-second pause on the last step, the texts switch to the finished form
                // and btnCloseDown replaces the cancel button.
                if (i == _count) {
                    System.Threading.Thread.Sleep(1000);
                    txtStatus.Dispatcher.BeginInvoke(new Action(() => {
                        txtStatus.Text = String.Format("上传完成：{0}/{1}", _count / _multiple, _count / _multiple);
                    }));
                    txtTitle.Dispatcher.BeginInvoke(new Action(() => {
                        txtTitle.Text = String.Format("上传{0}（已选择{1}项）", _title, _count / _multiple);
                    }));
                    btnCancel.Dispatcher.BeginInvoke(new Action(() => {
                        btnCancel.Visibility = Visibility.Hidden;
                    }));
                    btnCloseDown.Dispatcher.BeginInvoke(new Action(() => {
                        btnCloseDown.Visibility = Visibility.Visible;
                    }));
                }
            }
        }
        #endregion



        #region 关闭按钮事件
        private void btnCls_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
        #endregion

        #region 右上角关闭按钮
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
        #endregion

        #region 鼠标按下拖拽
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                DragMove();
            } catch (Exception ex) {
                 new ResultMsgWindow(ex);
            }
        }
        #endregion

        #region 窗体加载事件
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Go runs on a thread-pool task so its sleeps do not block the UI thread.
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                Go();
            });
        }
        #endregion

        #region 取消上传事件
        /// <summary>
        /// The × button also lands here. Setting _paused first holds Go while the modal dialog is
        /// open. Continuing or stopping clears it; stopping also closes this window.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            //停止
            _paused = true;
            UploadMessageCancelWindow cancelWindow = new UploadMessageCancelWindow();
            cancelWindow.Owner = this;
            // The handler closes the dialog first, which lets ShowDialog below return.
            cancelWindow.ResultChange += (sender1, e1) => {
                cancelWindow.Close();
                if (e1.Result) {
                    _paused = false;
                } else {
                    _paused = false;
                    this.Close();
                }
            };
            cancelWindow.ShowDialog();
        } 

        /// <summary>
        /// This button can only be reached after Go has made btnCloseDown visible.
        /// </summary>
        private void btnCloseDown_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
        #endregion
    }
}
