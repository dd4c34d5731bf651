using System.Windows.Controls;



namespace SelbeVan.Ui
{
    /// <summary>
    /// MetroGroundControl.xaml 的交互逻辑
    /// </summary>
    public partial class MetroGroundControl : UserControl
    {
        /// <summary>
        /// MetroGroundControl
        /// </summary>
        public MetroGroundControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 启动动画
        /// </summary>
        public void Start()
        {
            // Only visibility changes. The overlay spans both rows of the main screen, so it
            // covers the header and the tabs while shown.
            this.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 关闭动画
        /// </summary>
        public void Stop()
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
