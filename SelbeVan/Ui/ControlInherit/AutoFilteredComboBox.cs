/*
 * An editable WPF combo box that narrows a list of accounting-subject items as the user types. An
 * item matches either by its own text or by pinyin built from the SAPKmxx records passed to
 * SetDataSource. Changes to Text and to the caret selection both refresh the default collection
 * view of ItemsSource, and OnItemsSourceChanged chains FilterPredicate into that view's Filter.
 * After a text change, the first item left in the view is selected and its text is written back
 * with the untyped tail selected; silenceEvents keeps that write from filtering again. While the
 * list is open, Up and Down move a highlighted row by recolouring item containers, and Return
 * commits it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Collections;
using System.Windows.Input;
using DalmeVel.Models;
using System.Windows.Media;
using SelbeVan.Utils;
using SelbeVan.Ui.Converter;

namespace SelbeVan.Ui.ControlInherit
{
    /// <summary>
    /// 带过滤功能的下拉框-会计科目
    /// </summary>
    public class AutoFilteredComboBox : ComboBox
    {
        /// <summary>
        /// Creates a new instance of AutoFilteredComboBox
        /// </summary>
        public AutoFilteredComboBox()
        {
            // ComboBox raises no TextChanged event, so changes to the Text dependency property are
            // observed through its property descriptor instead.
            DependencyPropertyDescriptor textPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(TextProperty, typeof(AutoFilteredComboBox));
            textPropertyDescriptor.AddValueChanged(this, new EventHandler(OnTextChanged));
            // The descriptor holds this control, so the handler is detached while the control is
            // unloaded and attached again when it is loaded.
            Unloaded += (sender, e) => textPropertyDescriptor.RemoveValueChanged(this, new EventHandler(OnTextChanged));
            // Removing before adding keeps a single handler attached even when Loaded fires more
            // than once. The removal matches because delegates with the same target and method
            // compare equal.
            Loaded += (sender, e) => { textPropertyDescriptor.RemoveValueChanged(this, new EventHandler(OnTextChanged)); textPropertyDescriptor.AddValueChanged(this, new EventHandler(OnTextChanged)); };
        }

        /// <summary>
        /// Row highlighted by the arrow keys. setIndex resets it to SelectedIndex, or to 0 when
        /// nothing is selected, and OnPreviewKeyDown clamps it to the item range.
        /// </summary>
        int currentItemIndex;

        /// <summary>
        /// Subject records that FilterPredicate, GetPy and GetJp search by kmDm. While it is null,
        /// FilterPredicate only does a plain substring test of the typed text.
        /// </summary>
        List<SAPKmxx> sapGlacctResponse;
        /// <summary>
        /// Non-zero while OnTextChanged writes Text itself. OnTextChanged and
        /// EditableTextBox_SelectionChanged skip filtering then, so the completed text is not taken
        /// as new input.
        /// </summary>
        private int silenceEvents = 0;

        /// <summary>
        /// The DropDownOnFocus dependency property.
        /// </summary>
        public static readonly DependencyProperty DropDownOnFocusProperty =
            DependencyProperty.Register("DropDownOnFocus", typeof(bool), typeof(AutoFilteredComboBox), new UIPropertyMetadata(true));

        #region [ set method ]

        /// <summary>
        /// 行背景色
        /// </summary>
        string rowColor = "#FFFFFFFF";

        /// <summary>
        /// 选中行背景色
        /// </summary>
        string selectedRowColor = "#FFEDF6FF";

        /// <summary>
        /// Caret selection taken from the text box. When the selection reaches the end of Text,
        /// FilterPredicate treats it as the autocompleted tail and filters only on the part before
        /// it.
        /// </summary>
        int start = 0;
        int length = 0;

        void EditableTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The prompt text is cleared when focus arrives, so it is never used as filter text.
            if (EditableTextBox.Text == "请输入会计科目")
                EditableTextBox.Text = string.Empty;

            IsDropDownOpen = true;
        }

        /// <summary>
        /// 设置数据源
        /// </summary>
        /// <param name="sapGlacctResponse"></param>
        public void SetDataSource(List<SAPKmxx> sapGlacctResponse)
        {
            this.sapGlacctResponse = sapGlacctResponse;
        }

        #endregion


        #region [ DropDownOnFocus Property ]

        [Category("AutoFiltered ComboBox")]
        [Description("The way the combo box behaves when it receives focus.")]
        [DefaultValue(true)]
        public bool DropDownOnFocus
        {
            get { return (bool)GetValue(DropDownOnFocusProperty); }
            set { SetValue(DropDownOnFocusProperty, value); }
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The part exists only once a template supplying PART_EditableTextBox has been
            // applied, so the handlers and the binding are attached only then.
            if (EditableTextBox != null)
            {
                EditableTextBox.SelectionChanged += new RoutedEventHandler(EditableTextBox_SelectionChanged);
                EditableTextBox.GotFocus += new RoutedEventHandler(EditableTextBox_GotFocus);
                EditableTextBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(EditableTextBox_PreviewMouseLeftButtonDown);

                // The text foreground is recomputed by SyncParamForegroundConverter whenever
                // either the drop-down state or the selected item changes.
                MultiBinding mtiBinding = new MultiBinding()
                {
                    Bindings = { 
                            new Binding()
                            {
                                Path=new PropertyPath("IsDropDownOpen"),
                                Source=this,
                            },
                             new Binding()
                            {
                                Path=new PropertyPath("SelectedItem"),
                                Source=this,
                            }
                        },
                    Converter = new SyncParamForegroundConverter()
                };

                EditableTextBox.SetBinding(TextBox.ForegroundProperty, mtiBinding);
            }

        }

        /// <summary>
        /// A click in the text area toggles the list, so a second click closes it again.
        /// </summary>
        void EditableTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsDropDownOpen = !IsDropDownOpen;
        }

        /// <summary>
        /// Gets the text box.
        /// </summary>
        /// <returns>The template part which implements the text part of the combo box.</returns>
        protected TextBox EditableTextBox
        {
            // The part is looked up on every access, and it is null before a template is applied.
            get { return GetTemplateChild("PART_EditableTextBox") as TextBox; }
        }

        /// <summary>
        /// Gets the message text box.
        /// </summary>
        /// <returns>The template part which shows the message when no item matches.</returns>
        protected TextBox TxtMsg
        {
            get { return GetTemplateChild("txtmsg") as TextBox; }
        }

        /// <summary>
        /// A new caret position or selection changes what FilterPredicate cuts off, so the view is
        /// filtered again with the new start and length.
        /// </summary>
        void EditableTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (silenceEvents == 0)
            {
                start = ((TextBox)e.OriginalSource).SelectionStart;
                length = ((TextBox)e.OriginalSource).SelectionLength;

                RefreshFilter();		// ... and refilter
            }
        }

        /// <summary>
        /// Raises the GotFocus event.
        /// </summary>
        /// <param name="e">The System.Windows.RoutedEventArgs that contains the event data.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if ((this.ItemsSource != null) && DropDownOnFocus)
            {
            }
        }

        /// <summary>
        /// Refresh runs FilterPredicate over every item. Index 0 is then highlighted, and if no
        /// container exists there, setBackground shows the no-match message while the list is open.
        /// </summary>
        private void RefreshFilter()
        {
            // This only works if the items source is a collection view source (or simply a collection view).
            if (this.ItemsSource != null)
            {
                ICollectionView view = CollectionViewSource.GetDefaultView(this.ItemsSource);

                view.Refresh();
                setBackground(0, selectedRowColor);
            }
        }

        /// <summary>
        /// Returns true to keep an item in the view; a null item is always dropped, and empty Text
        /// keeps every item.
        /// </summary>
        private bool FilterPredicate(object value)
        {
            if (value == null) return false;
            if (this.Text.Length == 0) return true;
            string filterText = Text;
            // Example: Text has 12 characters, start is 2 and length is 10. The selection reaches
            // the end, so only the first 2 typed characters are used as the filter.
            if (length > 0 && (start + length) == Text.Length)
                filterText = filterText.Substring(0, start);

            if (sapGlacctResponse != null)
            {
                // Concatenated full pinyin of the item's code chain. For an 8-digit code this is
                // the kmPyAll of its 4-digit, 6-digit and 8-digit records, in that order.
                string kmDmpy = GetPy(value.ToString());//将编号转为拼音全称
                string kmDm = string.Empty;//科目编号
                if (value.ToString().Contains("-"))
                {
                    // The code is the item text before the first '-', or else before the first
                    // space.
                    kmDm = value.ToString().Substring(0, value.ToString().IndexOf("-"));
                }
                else
                {
                    kmDm = value.ToString().Substring(0, value.ToString().IndexOf(" "));
                }

                // The pinyin test does not depend on the record a, so this finds the record with
                // this code only when the chain's pinyin contains the filter text.
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => kmDmpy.Contains(filterText) && a.kmDm == kmDm);

                if (kmdyPY == null)
                {
                    // If the full pinyin does not contain the text, the same lookup is retried
                    // with the initials.
                    kmDmpy = GetJp(value.ToString());//将编号转为拼音首字母
                    kmdyPY = sapGlacctResponse.Find(a => kmDmpy.Contains(filterText) && a.kmDm == kmDm);
                }

                if (kmdyPY != null)
                {
                    // After a pinyin match, the record's kmMc becomes the filter text. The item
                    // then passes when its own display text contains that name.
                    filterText = kmdyPY.kmMc;
                }
            }

            // Without a pinyin match, this is a case-sensitive substring test of the typed text
            // against the item's ToString.
            return value.ToString().Contains(filterText);
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (newValue != null)
            {
                ICollectionView newView = CollectionViewSource.GetDefaultView(newValue);
                // Filter holds a combined delegate. Invoking a multicast Predicate returns the
                // result of the last delegate in the chain, which is the FilterPredicate appended
                // here.
                newView.Filter = (Predicate<object>)Delegate.Combine(newView.Filter, new Predicate<object>(FilterPredicate));
            }
            if (oldValue != null)
            {
                ICollectionView oldView = CollectionViewSource.GetDefaultView(oldValue);
                // A new delegate with the same target and method matches the one added earlier, so
                // Delegate.Remove takes FilterPredicate off the old view.
                oldView.Filter = (Predicate<object>)Delegate.Remove(oldView.Filter, new Predicate<object>(FilterPredicate));
            }
            base.OnItemsSourceChanged(oldValue, newValue);
        }

        void OnTextChanged(object sender, EventArgs e)
        {
            // The highlight goes back to the current selection before the list is filtered again.
            setIndex();
            // Filtering and completion run here only when the base text search is off; otherwise
            // the base ComboBox matches the typed text itself.
            if (!this.IsTextSearchEnabled && silenceEvents == 0)     // ... which forces on us the responsibility for pattern matching
            {
                RefreshFilter();		// ... and refilter

                // This code replicates the algorithm described at http://msdn.microsoft.com/library/en-us/wpf/html/9a08b814-2570-42ab-88b9-d9c843c65d84.asp
                // which is working barring the textbox remaining unchanged when backspacing.
                // Without an items source there is no view to complete from.
                if (Text.Length > 0 && this.ItemsSource != null)
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(this.ItemsSource);
                    // The break means only the first item that passes the filter is used for
                    // completion.
                    foreach (object item in view)
                    {
                        int fullLength = item.ToString().Length;
                        // Captured before the text box is rewritten, this is the length the user
                        // has typed so far.
                        int caret = Text.Length;
                        SelectedItem = item;
                        // Raised around the write so the resulting Text and selection changes do
                        // not filter again.
                        ++silenceEvents;
                        EditableTextBox.Text = item.ToString();
                        // Typed pinyin longer than the item leaves nothing selected.
                        EditableTextBox.Select(caret, Math.Max(0, fullLength - caret));
                        --silenceEvents;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获取拼音
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetPy(string value)
        {
            // Builds the full pinyin for an item by joining kmPyAll along its code chain. Example:
            // code 10010203 joins the records for 1001, 100102 and 10010203. Any record that is
            // missing is skipped, and codes that are not 4, 6 or 8 characters long give an empty
            // string.
            string kmDMpy = string.Empty;
            string kmDm = string.Empty;//科目编号
            if (value.Contains("-"))
            {
                kmDm = value.Substring(0, value.IndexOf("-"));
            }
            else
            {
                kmDm = value.Substring(0, value.IndexOf(" "));
            }

            if (kmDm.Length == 4)
            {
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);
                if (kmdyPY != null)
                {
                    kmDMpy = kmdyPY.kmPyAll;
                }
            }

            if (kmDm.Length == 6)
            {
                SAPKmxx kmdyPY_Tr = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 4));
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);

                if (kmdyPY_Tr != null)
                {
                    kmDMpy += kmdyPY_Tr.kmPyAll;
                }

                if (kmdyPY != null)
                {
                    kmDMpy += kmdyPY.kmPyAll;
                }
            }

            if (kmDm.Length == 8)
            {
                SAPKmxx kmdyPY_Tr = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 4));
                SAPKmxx kmdyPY_Sec = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 6));
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);

                if (kmdyPY_Tr != null)
                {
                    kmDMpy += kmdyPY_Tr.kmPyAll;
                }

                if (kmdyPY_Sec != null)
                {
                    kmDMpy += kmdyPY_Sec.kmPyAll;
                }

                if (kmdyPY != null)
                {
                    kmDMpy += kmdyPY.kmPyAll;
                }
            }
            return kmDMpy;
        }
        /// <summary>
        /// 获取拼音首字母
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetJp(string value)
        {
            // Works the same way as GetPy but joins the kmPySzm initials. Example: a 6-digit code
            // 100102 gives the initials of 1001 followed by those of 100102.
            string kmDMjp = string.Empty;
            string kmDm = string.Empty;//科目编号
            if (value.Contains("-"))
            {
                kmDm = value.Substring(0, value.IndexOf("-"));
            }
            else
            {
                kmDm = value.Substring(0, value.IndexOf(" "));
            }

            if (kmDm.Length == 4)
            {
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);
                if (kmdyPY != null)
                {
                    kmDMjp = kmdyPY.kmPySzm;
                }
            }

            if (kmDm.Length == 6)
            {
                SAPKmxx kmdyPY_Tr = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 4));
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);

                if (kmdyPY_Tr != null)
                {
                    kmDMjp += kmdyPY_Tr.kmPySzm;
                }

                if (kmdyPY != null)
                {
                    kmDMjp += kmdyPY.kmPySzm;
                }
            }

            if (kmDm.Length == 8)
            {
                SAPKmxx kmdyPY_Tr = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 4));
                SAPKmxx kmdyPY_Sec = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 6));
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);

                if (kmdyPY_Tr != null)
                {
                    kmDMjp += kmdyPY_Tr.kmPySzm;
                }

                if (kmdyPY_Sec != null)
                {
                    kmDMjp += kmdyPY_Sec.kmPySzm;
                }

                if (kmdyPY != null)
                {
                    kmDMjp += kmdyPY.kmPySzm;
                }
            }

            return kmDMjp;
        }

        /// <summary>
        /// 设置当前下拉框的位置
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDropDownOpened(EventArgs e)
        {
            // Opening the list starts the arrow-key highlight at the current selection.
            setIndex();
            base.OnDropDownOpened(e);
        }

        /// <summary>
        /// 方向键
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Any exception during key handling is logged and not rethrown, so the key press ends
            // quietly.
            try
            {
                if (IsDropDownOpen)
                {
                    if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        // The previous highlight goes back to the plain row colour unless that row
                        // is the selected item.
                        if (currentItemIndex > -1 && currentItemIndex != SelectedIndex)
                        {
                            setBackground(this.currentItemIndex, rowColor);
                        }

                        if (e.Key == Key.Up)
                        {
                            currentItemIndex--;
                            if (currentItemIndex < 0)
                            {
                                currentItemIndex = 0;
                            }
                        }
                        else if (e.Key == Key.Down)
                        {
                            currentItemIndex++;
                            // Down stops at the last item; for example, with 5 items, pressing
                            // Down at index 4 leaves it at 4.
                            if (currentItemIndex > Items.Count - 1)
                            {
                                currentItemIndex = Items.Count - 1;
                            }
                        }
                        setBackground(currentItemIndex, selectedRowColor);
                        // Marking the key handled stops the base ComboBox from moving the
                        // selection, so the arrows only move the highlight.
                        e.Handled = true;

                        return;
                    }
                    else if (e.Key == Key.Return)
                    {
                        // Return commits the highlighted row as the selection, then the base
                        // handler still processes the key.
                        SelectedIndex = currentItemIndex;
                    }
                }
                else
                {
                    if (!IsDropDownOpen)
                    {
                        // Any key pressed while the list is closed opens it before the base
                        // handler runs.
                        IsDropDownOpen = true;
                    }
                }
                base.OnPreviewKeyDown(e);
            }
            catch (Exception ex)
            {
                // The message and stack trace are written at Error level.
                LogsUtils.WriteLog(DalmeVel.Utilities.LogLevel.Error, "SelbeVan.Ui.ControlInherit.AutoFilteredComboBox.OnPreviewKeyDown," + ex.Message + ex.StackTrace, true, null, null);
            }
        }

        /// <summary>
        /// 设置当前下拉框的位置
        /// </summary>
        private void setIndex()
        {
            // 0 is used when nothing is selected, so the first row is highlighted.
            currentItemIndex = 0;
            if (this.SelectedIndex != -1)
            {
                currentItemIndex = this.SelectedIndex;
            }
        }

        /// <summary>
        /// 设置背景颜色
        /// </summary>
        /// <param name="currentItemIndex"></param>
        /// <param name="color"></param>
        private void setBackground(int currentItemIndex, string color)
        {
            BrushConverter bc = new BrushConverter();
            // ContainerFromIndex returns null when no container has been generated for that index.
            ComboBoxItem cboItem = (ComboBoxItem)ItemContainerGenerator.ContainerFromIndex(currentItemIndex);
            if (cboItem != null)
            {
                cboItem.Background = (Brush)bc.ConvertFromString(color);
                cboItem.Foreground = new SolidColorBrush(Color.FromRgb(000, 000, 000));
                cboItem.BringIntoView();

                // A row exists, so the no-match message is hidden; with no container and the list
                // open, the else branch shows it instead.
                TxtMsg.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (IsDropDownOpen)
                {
                    TxtMsg.Visibility = Visibility.Visible;
                }
            }

        }
    }
}
