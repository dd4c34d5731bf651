/*
 * A drop-down export button. Clicking the toggle flips Popup open or closed, and clicking the
 * Excel or PDF item inside it raises XlsClicked or PdfClicked with a true payload. The control
 * never closes Popup after a format click; the subscriber closes it, as DeclareFormControl does.
 */
using SelbeVan.Business;
using SelbeVan.Utils;
using DalmeVel.Services;
using DalmeVel.Services.Models;
using DalmeVel.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelbeVan.Ui
{
    public partial class ExportButtonControl : UserControl
    {
        public event EventHandler<ServiceEventArgs<bool>> XlsClicked;
        public event EventHandler<ServiceEventArgs<bool>> PdfClicked;

        public ExportButtonControl()
        {
            InitializeComponent();
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (Popup.IsOpen)
            {
                Popup.IsOpen = false;
            }
            else
            {
                Popup.IsOpen = true;
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
        }

        private void xlsgs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each event is raised only when it has a subscriber, so a click with no handler
            // attached does nothing.
            if (XlsClicked != null)
            {
                XlsClicked(this, new ServiceEventArgs<bool>(true));
            }
        }
        private void pdfgs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (PdfClicked != null)
            {
                PdfClicked(this, new ServiceEventArgs<bool>(true));
            }
        }
    }
}
