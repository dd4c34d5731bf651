/*
 * Shows a placeholder for empty lists; setting TipContent writes the text to the label and keeps
 * it, and the getter returns the kept text, 暂无数据 until something else is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeVan.Ui
{
    /// <summary>
    /// NoneDataControl.xaml 的交互逻辑
    /// </summary>
    public partial class NoneDataControl : UserControl
    {
        private string _tipContent = "暂无数据";
        public string TipContent
        {
            get { return _tipContent; }
            set
            {
                // The label changes only through this setter; the default string is never written
                // to it here.
                lblTip.Content = value;
                _tipContent = value;
            }
        }
        public NoneDataControl()
        {
            InitializeComponent();
        }
    }
}
