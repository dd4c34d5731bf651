/*
 * Pairs a text box with a popup list so the list can be opened by clicking the text or the toggle
 * button and then browsed with the keyboard. currentItemIndex is the cursor shared by the key
 * handlers. Up and Down move it within the list and copy it into the list's selection, and Return
 * closes the popup and reads the selection back. Typing any other key while the popup is open and
 * the text is not blank selects the first entry. Opening the popup raises PopupOpenClicked,
 * closing it hides txtmsg, and losing focus from the text box or toggle button closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DalmeVel.Services;
using DalmeVel.Models;

namespace SelbeVan.Ui
{
    /// <summary>
    /// 自定义的工作控件，适用于带过滤功能的下拉数据绑定应用采集
    /// </summary>
    public partial class FilteredComboBox : UserControl
    {
        /// <summary>
        /// Keyboard cursor into the list. The arrow handlers keep it between 0 and ItemsCount - 1.
        /// It is read back from SelectedIndex on Return, and on close when a PopupCloseClicked
        /// handler is attached.
        /// </summary>
        private int currentItemIndex = 0;
        /// <summary>
        /// Raised from Popup_Closed with a payload of true, and only when a handler is attached.
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> PopupCloseClicked;
        /// <summary>
        /// Raised from Popup_Opened with this control as the payload, so a listener can tell which
        /// combo box opened.
        /// </summary>
        public event EventHandler<ServiceEventArgs<UserControl>> PopupOpenClicked;

        public FilteredComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns "" when nothing is selected. Because of the as-cast, it also returns null when
        /// the selected item is not a string.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                if (ListViewKmxx.SelectedItem != null)
                {
                    return ListViewKmxx.SelectedItem as string;
                }
                else
                {
                    return "";
                }
            }
        }
        public bool IsFocus { get; set; }

        /// <summary>
        /// Reports 0 whenever ItemsSource is unset, even if items were added to Items directly.
        /// </summary>
        public int ItemsCount
        {
            get {
                return (ListViewKmxx.ItemsSource == null) ? 0 : ListViewKmxx.Items.Count;
            }
        }

        /// <summary>
        /// Reading trims the text but writing stores the value unchanged, so a value set with
        /// spaces reads back without them.
        /// </summary>
        public string Text
        {
            get
            {
                return txtName.Text.Trim();
            }
            set
            {
                txtName.Text = value;
            }
        }
        /// <summary>
        /// 是否开启
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return Popup.IsOpen;
            }
            set
            {
                Popup.IsOpen = value;
            }
        }

        private void txtName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the text only opens the popup and never closes it; closing is left to the
            // toggle button, Return or loss of focus.
            if (Popup.IsOpen==false)
            {
                Popup.IsOpen = true;
                ListViewKmxx.ScrollIntoView(SelectedItem);
            }
            
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Each open scrolls the current selection into view, so a long list reopens at the
            // chosen entry.
            if (Popup.IsOpen)
            {
                Popup.IsOpen = false;
            }
            else
            {
                Popup.IsOpen = true;
                ListViewKmxx.ScrollIntoView(SelectedItem);
            }
        }

        /// <summary>
        /// 向上，向下，回车键的事件检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys act only while the popup is open; when it is closed they pass through to
                // the text box unchanged.
                if (IsOpen)
                {
                    if (e.Key == Key.Up)
                    {
                        txtName.Focus();

                        // Example: at index 0, Up gives -1, which is clamped back to 0, so the
                        // first entry stays selected.
                        currentItemIndex--;
                        if (currentItemIndex < 0)
                        {
                            currentItemIndex = 0;
                        }

                        ListViewKmxx.SelectedIndex = currentItemIndex;

                        ListViewKmxx.ScrollIntoView(SelectedItem);
                    }
                    else if (e.Key == Key.Down)
                    {
                        txtName.Focus();
                        currentItemIndex++;
                        // Example: with 5 items at index 4, Down gives 5, which is clamped to 4.
                        // With an empty list the clamp gives -1, and a SelectedIndex of -1 clears
                        // the selection.
                        if (currentItemIndex > ItemsCount - 1)
                        {
                            currentItemIndex = ItemsCount - 1;
                        }

                        ListViewKmxx.SelectedIndex = currentItemIndex;

                        ListViewKmxx.ScrollIntoView(SelectedItem);
                    }
                    else if (e.Key == Key.Return)
                    {
                        txtName.Focus();

                        if (IsOpen)
                        {
                            IsOpen = false;
                            // Copying SelectedIndex back makes an entry picked with the mouse the
                            // starting point for the next Up or Down.
                            currentItemIndex = ListViewKmxx.SelectedIndex;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is passed to a ResultMsgWindow instead of escaping the key
                // handler.
                new ResultMsgWindow(ex);
            }
        }
        /// <summary>
        /// 键弹起时事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (IsOpen)
                {
                    // The navigation keys are excluded because PreviewKeyDown already handled
                    // them.
                    if (e.Key != Key.Up
                        && e.Key != Key.Down
                        && e.Key != Key.Return)
                    {
                        List<SAPKmxx> _temp = new List<SAPKmxx>();

                        foreach (var kmxx in InitializationService.SapGlaccts)
                        {
                        }

                        if (!string.IsNullOrEmpty(this.Text.Trim()))
                        {
                            _temp = _temp.FindAll(
                                t =>
                                    (t.kmDm.Contains(this.Text) || t.kmMc.Contains(this.Text) || t.kmPyAll.Contains(this.Text) || t.kmPySzm.Contains(this.Text))
                                    && t.isParent == "0"
                                    );
                        }

                        // This selects the first entry without updating currentItemIndex, so the
                        // next arrow key moves from the old cursor position, not from entry 0.
                        if (this.txtName.Text.Trim() != string.Empty)
                        {
                            ListViewKmxx.SelectedIndex = 0;//设置为指向第一个
                            ListViewKmxx.ScrollIntoView(SelectedItem);
                        }

                    }



                }
            }
            catch (Exception ex)
            {

                new ResultMsgWindow(ex);
            }

        }

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Moving focus out of the text box closes an open popup.
            if (IsOpen)
            {
                IsOpen = false;
            }

        }

        private void Popup_Opened(object sender, EventArgs e)
        {

            if (PopupOpenClicked != null)
            {
                PopupOpenClicked(this, new ServiceEventArgs<UserControl>(this));
            }

        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // txtmsg is hidden on every close, whether or not a handler is attached.
            this.txtmsg.Visibility = System.Windows.Visibility.Collapsed;
            // The cursor is re-synced, and the close reported, only when a PopupCloseClicked
            // handler is attached.
            if (PopupCloseClicked != null)
            {
                currentItemIndex = ListViewKmxx.SelectedIndex;
                PopupCloseClicked(this, new ServiceEventArgs<bool>(true));
            }

        }

        private void ListViewKmxx_MouseEnter(object sender, MouseEventArgs e)
        {
            // IsFocus is true only while the mouse pointer is over the list.
            IsFocus = true;
        }

        private void ListViewKmxx_MouseLeave(object sender, MouseEventArgs e)
        {
            IsFocus = false;
        }

        private void ToggleButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus from the toggle button closes an open popup in the same way as the text
            // box does.
            if (IsOpen)
            {
                IsOpen = false;
            }
        }
    }
}
