/*
 * A second accounting-subject combo box that filters as the user types, using the same Text
 * observation, default-view filter and first-match completion. Its FilterPredicate keeps an item
 * when the lower-cased typed text appears in the full pinyin or initials of the item's own record
 * or of its 4- or 6-digit ancestors; otherwise it falls back to a case-insensitive substring test.
 * Changes to the IsCaseSensitive property are observed the same way as Text; setting it true
 * disables the base text search, and any change refilters. Arrow keys move a highlighted row only
 * while the list is open and nothing is selected. currentItemIndex carries the chosen index from
 * drop-down close to the next open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Media;
using DalmeVel.Models;
using System.Collections;

namespace SelbeVan.Ui.ControlInherit
{
    /// <summary>
    /// 带过滤功能的下拉框-会计科目
    /// </summary>
    public class AutoFilteredComboBoxKmdy : ComboBox
    {
        /// <summary>
        /// 会计科目
        /// </summary>
        List<SAPKmxx> sapGlacctResponse;

        /// <summary>
        /// Hooks Text changes through a property descriptor because ComboBox raises no TextChanged
        /// event. The descriptor holds this control, so its handlers are detached while the
        /// control is unloaded and attached again when it is loaded.
        /// </summary>
        public AutoFilteredComboBoxKmdy() : base()
        {
            DependencyPropertyDescriptor textPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(TextProperty, typeof(AutoFilteredComboBoxKmdy));
            textPropertyDescriptor.AddValueChanged(this, new EventHandler(OnTextChanged));
            Unloaded += (sender, e) => textPropertyDescriptor.RemoveValueChanged(this, new EventHandler(OnTextChanged));
            Loaded += (sender, e) => { textPropertyDescriptor.RemoveValueChanged(this, new EventHandler(OnTextChanged)); textPropertyDescriptor.AddValueChanged(this, new EventHandler(OnTextChanged)); };
            // IsCaseSensitive changes are watched through a property descriptor, with the same
            // detach-on-unload and reattach-on-load pattern.
            RegisterIsCaseSensitiveChangeNotification();
        }

        /// <summary>
        /// Non-zero while OnTextChanged writes the completed item text, which stops OnTextChanged
        /// and EditableTextBox_SelectionChanged from filtering again.
        /// </summary>
        private int silenceEvents = 0;

        /// <summary>
        /// Caret selection from the text box; a selection that runs to the end of Text is cut from
        /// the filter text.
        /// </summary>
        private int start = 0;
        private int length = 0;
        /// <summary>
        /// Highlighted row index; -1 means none. It is reset when ItemsSource changes, saved from
        /// SelectedIndex when the list closes, and written back to SelectedIndex when it opens.
        /// </summary>
        private int currentItemIndex = -1;
        private string rowColor = "#FFFFFFFF";
        private string selectedRowColor = "#99CCFF";

        /// <summary>
        /// 设置数据源
        /// </summary>
        /// <param name="sapGlacctResponse"></param>
        public void SetDataSource(List<SAPKmxx> sapGlacctResponse)
        {
            this.sapGlacctResponse = sapGlacctResponse;
        }

        #region [ IsCaseSensitive Property ]

        /// <summary>
        /// 设置字符大小写
        /// </summary>
        [Category("AutoFiltered ComboBox")]
        [Description("The way the combo box treats the case sensitivity of typed text.")]
        [DefaultValue(true)]
        public bool IsCaseSensitive
        {
            get { return (bool)GetValue(IsCaseSensitiveProperty); }
            set { SetValue(IsCaseSensitiveProperty, value); }
        }
        /// <summary>
        /// The IsCaseSensitive dependency property.
        /// </summary>
        public static readonly DependencyProperty IsCaseSensitiveProperty =
            DependencyProperty.Register("IsCaseSensitive", typeof(bool), typeof(AutoFilteredComboBoxKmdy), new UIPropertyMetadata(false));

        protected virtual void OnIsCaseSensitiveChanged(object sender, EventArgs e)
        {
            // Turning case sensitivity on switches off the base text search, which hands filtering
            // to OnTextChanged. Turning it off leaves IsTextSearchEnabled as it was.
            if (IsCaseSensitive) IsTextSearchEnabled = false;
            // The refilter runs whichever way the value changed.
            RefreshFilter();		// maybe the filtering mechanism has changed, so we refilter
        }

        private void RegisterIsCaseSensitiveChangeNotification()
        {
            DependencyPropertyDescriptor isCaseSensitivePropertyDescriptor = DependencyPropertyDescriptor.FromProperty(IsCaseSensitiveProperty, typeof(AutoFilteredComboBoxKmdy));
            isCaseSensitivePropertyDescriptor.AddValueChanged(this, new EventHandler(OnIsCaseSensitiveChanged));
            Unloaded += (sender, e) => isCaseSensitivePropertyDescriptor.RemoveValueChanged(this, new EventHandler(OnIsCaseSensitiveChanged));
            Loaded += (sender, e) => { isCaseSensitivePropertyDescriptor.RemoveValueChanged(this, new EventHandler(OnIsCaseSensitiveChanged)); isCaseSensitivePropertyDescriptor.AddValueChanged(this, new EventHandler(OnIsCaseSensitiveChanged)); };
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

        /// <summary>
        /// The DropDownOnFocus dependency property.
        /// </summary>
        public static readonly DependencyProperty DropDownOnFocusProperty =
            DependencyProperty.Register("DropDownOnFocus", typeof(bool), typeof(AutoFilteredComboBoxKmdy), new UIPropertyMetadata(true));

        #endregion

        /// <summary>
        /// Gets the editable text box.
        /// </summary>
        /// <returns>The template part which implements the editable text part of the combo box.</returns>
        protected TextBox EditableTextBox
        {
            get { return GetTemplateChild("PART_EditableTextBox") as TextBox; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (EditableTextBox != null)
            {
                EditableTextBox.SelectionChanged += new RoutedEventHandler(EditableTextBox_SelectionChanged);
                EditableTextBox.GotFocus += new RoutedEventHandler(EditableTextBox_GotFocus);
                EditableTextBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(EditableTextBox_PreviewMouseLeftButtonDown);
            }

        }

        void EditableTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click in the text area toggles the list open or closed.
            IsDropDownOpen = !IsDropDownOpen;
        }

        void EditableTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A new caret position changes how much of Text FilterPredicate uses, so the view is
        /// filtered again.
        /// </summary>
        private void EditableTextBox_SelectionChanged(object sender, RoutedEventArgs e)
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

            if ((ItemsSource != null) && DropDownOnFocus) { }
        }

        private void RefreshFilter()
        {
            // This only works if the items source is a collection view source (or simply a collection view).
            if (ItemsSource != null)
            {
                ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource);
                view.Refresh();
            }
        }

        /// <summary>
        /// Returns true to keep an item; a null item is dropped, and empty Text keeps every item.
        /// </summary>
        private bool FilterPredicate(object value)
        {
            if (value == null) return false;
            if (Text.Length == 0) return true;
            string filterText = Text;
            // Example: after "10" completes to a 12-character item, start is 2 and length is 10,
            // so the filter text is "10".
            if (length > 0 && (start + length) == Text.Length)
                filterText = filterText.Substring(0, start);

            if (sapGlacctResponse != null)
            {
                string kmDm = string.Empty;
                // The code is the item text before the first space; an empty item text leaves the
                // code empty, which matches none of the length branches.
                if (!string.IsNullOrEmpty(value.ToString()))
                {
                    kmDm = value.ToString().Substring(0, value.ToString().IndexOf(" "));
                }
                if (kmDm.Length == 4)
                {
                    // A record matches when the lower-cased typed text occurs in its kmPyAll or
                    // kmPySzm, which are compared as stored. Example: typing "KC" is tested as
                    // "kc".
                    SAPKmxx kmdyPY = sapGlacctResponse.Find(a => (a.kmPyAll.Contains(filterText.ToLower()) || a.kmPySzm.Contains(filterText.ToLower())) && a.kmDm == kmDm);
                    if (kmdyPY != null)
                    {
                        return true;
                    }
                }
                else if (kmDm.Length == 6)
                {
                    SAPKmxx kmdyPY = sapGlacctResponse.Find(a => (a.kmPyAll.Contains(filterText.ToLower()) || a.kmPySzm.Contains(filterText.ToLower())) && a.kmDm == kmDm);
                    if (kmdyPY != null)
                    {
                        return true;
                    }
                    // For a 6-digit code, the parent 4-digit record's pinyin also counts, so
                    // typing a parent's initials keeps its children in the list.
                    kmdyPY = sapGlacctResponse.Find(a => (a.kmPyAll.Contains(filterText.ToLower()) || a.kmPySzm.Contains(filterText.ToLower())) && a.kmDm == kmDm.Substring(0, 4));
                    if (kmdyPY != null)
                    {
                        return true;
                    }
                }
                else if (kmDm.Length == 8)
                {
                    // An 8-digit code is checked against its own record, then its 4-digit root,
                    // then its 6-digit parent, and the first match returns true.
                    SAPKmxx kmdyPY = sapGlacctResponse.Find(a => (a.kmPyAll.Contains(filterText.ToLower()) || a.kmPySzm.Contains(filterText.ToLower())) && a.kmDm == kmDm);
                    if (kmdyPY != null)
                    {
                        return true;
                    }
                    kmdyPY = sapGlacctResponse.Find(a => (a.kmPyAll.Contains(filterText.ToLower()) || a.kmPySzm.Contains(filterText.ToLower())) && a.kmDm == kmDm.Substring(0, 4));
                    if (kmdyPY != null)
                    {
                        return true;
                    }
                    kmdyPY = sapGlacctResponse.Find(a => (a.kmPyAll.Contains(filterText.ToLower()) || a.kmPySzm.Contains(filterText.ToLower())) && a.kmDm == kmDm.Substring(0, 6));
                    if (kmdyPY != null)
                    {
                        return true;
                    }

                }
            }
            // Fallback: a case-insensitive substring test of the item's display text, so typing
            // digits of the code or part of the name also matches.
            return value.ToString().ToLower().Contains(filterText.ToLower());
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (newValue != null)
            {
                ICollectionView newView = CollectionViewSource.GetDefaultView(newValue);
                newView.Filter = (Predicate<object>)Delegate.Combine(newView.Filter, new Predicate<object>(FilterPredicate));
            }
            if (oldValue != null)
            {
                ICollectionView oldView = CollectionViewSource.GetDefaultView(oldValue);
                oldView.Filter = (Predicate<object>)Delegate.Remove(oldView.Filter, new Predicate<object>(FilterPredicate));
            }
            // Indexes from the old source do not apply to the new one, so the saved index is
            // cleared; the next drop-down open then sets SelectedIndex to -1.
            currentItemIndex = -1;
            base.OnItemsSourceChanged(oldValue, newValue);
        }

        void OnTextChanged(object sender, EventArgs e)
        {
            // Filtering and completion run here only when the base text search is off; otherwise
            // the base ComboBox handles the typed text.
            if (!IsTextSearchEnabled && silenceEvents == 0)     // ... which forces on us the responsibility for pattern matching
            {
                RefreshFilter();		// ... and refilter

                // This code replicates the algorithm described at http://msdn.microsoft.com/library/en-us/wpf/html/9a08b814-2570-42ab-88b9-d9c843c65d84.asp
                // which is working barring the textbox remaining unchanged when backspacing.
                // Without an items source there is no view to complete from.
                if (Text.Length > 0 && ItemsSource != null)
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource);
                    // Only the first item that passes the filter is taken, because of the break
                    // below.
                    foreach (object item in view)
                    {
                        int fullLength = item.ToString().Length;
                        int caret = Text.Length;
                        SelectedItem = item;
                        // Raised around the write so the Text and selection changes it causes are
                        // not treated as typing.
                        ++silenceEvents;
                        EditableTextBox.Text = item.ToString();
                        // Selects the completed tail after what was typed. Example: typing "10"
                        // with item "1001 库存现金" (12 characters) selects 10 characters from index
                        // 2. Typed pinyin longer than the item leaves nothing selected.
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
            string py = string.Empty;
            // Joins kmPyAll along the code chain: the 4-digit root, then the 6-digit parent, then
            // the record itself. Example: code 100102 gives the pinyin of 1001 followed by that of
            // 100102. The code is the text before the first space, and missing records are
            // skipped.
            string kmDm = value.Substring(0, value.IndexOf(" "));
            if (kmDm.Length == 4)
            {
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);
                if (kmdyPY != null)
                {
                    py = kmdyPY.kmPyAll;
                }
            }
            if (kmDm.Length == 6)
            {
                SAPKmxx kmdyPY_Tr = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 4));
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);
                if (kmdyPY_Tr != null)
                {
                    py += kmdyPY_Tr.kmPyAll;
                }
                if (kmdyPY != null)
                {
                    py += kmdyPY.kmPyAll;
                }
            }
            if (kmDm.Length == 8)
            {
                SAPKmxx kmdyPY_Tr = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 4));
                SAPKmxx kmdyPY_Sec = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 6));
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);
                if (kmdyPY_Tr != null)
                {
                    py += kmdyPY_Tr.kmPyAll;
                }
                if (kmdyPY_Sec != null)
                {
                    py += kmdyPY_Sec.kmPyAll;
                }
                if (kmdyPY != null)
                {
                    py += kmdyPY.kmPyAll;
                }

            }
            return py;
        }

        /// <summary>
        /// 获取拼音首字母
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetJp(string value)
        {
            string jp = string.Empty;
            // Works the same way as GetPy but joins kmPySzm initials. Codes that are not 4, 6 or 8
            // characters long return an empty string.
            string kmDm = value.Substring(0, value.IndexOf(" "));
            if (kmDm.Length == 4)
            {
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);
                if (kmdyPY != null)
                {
                    jp = kmdyPY.kmPySzm;
                }
            }
            if (kmDm.Length == 6)
            {
                SAPKmxx kmdyPY_Tr = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 4));
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);
                if (kmdyPY_Tr != null)
                {
                    jp += kmdyPY_Tr.kmPySzm;
                }
                if (kmdyPY != null)
                {
                    jp += kmdyPY.kmPySzm;
                }
            }
            if (kmDm.Length == 8)
            {
                SAPKmxx kmdyPY_Tr = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 4));
                SAPKmxx kmdyPY_Sec = sapGlacctResponse.Find(a => a.kmDm == kmDm.Substring(0, 6));
                SAPKmxx kmdyPY = sapGlacctResponse.Find(a => a.kmDm == kmDm);
                if (kmdyPY_Tr != null)
                {
                    jp += kmdyPY_Tr.kmPySzm;
                }
                if (kmdyPY_Sec != null)
                {
                    jp += kmdyPY_Sec.kmPySzm;
                }
                if (kmdyPY != null)
                {
                    jp += kmdyPY.kmPySzm;
                }
            }
            return jp;
        }

        /// <summary>
        /// 方向键
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Arrow-key highlighting runs only while the list is open and nothing is selected.
            // When an item is selected, the keys go straight to the base ComboBox, which moves the
            // selection itself.
            if (IsDropDownOpen && SelectedIndex == -1)
            {
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    ComboBoxItem cboItem;
                    BrushConverter bc = new BrushConverter();

                    // The previously highlighted row goes back to the plain row colour before the
                    // index moves.
                    if (currentItemIndex > -1 && currentItemIndex != SelectedIndex)
                    {
                        cboItem = (ComboBoxItem)ItemContainerGenerator.ContainerFromIndex(currentItemIndex);
                        if (cboItem != null)
                        {
                            cboItem.Background = (Brush)bc.ConvertFromString(rowColor);
                            cboItem.Foreground = new SolidColorBrush(Color.FromRgb(000, 000, 000));
                        }
                    }

                    if (e.Key == Key.Up)
                    {
                        currentItemIndex--;
                        // Up stops at the first row; Down stops at the last. Example: with 3
                        // items, pressing Down at index 2 keeps 2.
                        if (currentItemIndex < 0)
                        {
                            currentItemIndex = 0;
                        }
                    }
                    else if (e.Key == Key.Down)
                    {
                        currentItemIndex++;
                        if (currentItemIndex > Items.Count - 1)
                        {
                            currentItemIndex = Items.Count - 1;
                        }
                    }

                    // A row whose container has not been generated gets no colour, but the index
                    // still moves.
                    cboItem = (ComboBoxItem)ItemContainerGenerator.ContainerFromIndex(currentItemIndex);
                    if (cboItem != null)
                    {
                        cboItem.Background = (Brush)bc.ConvertFromString(selectedRowColor);
                        cboItem.Foreground = new SolidColorBrush(Color.FromRgb(000, 000, 000));
                        cboItem.BringIntoView();
                    }
                    // Marking the key handled keeps the base ComboBox from also acting on the
                    // arrow.
                    e.Handled = true;

                    return;
                }
                else if (e.Key == Key.Return)
                {
                    // The range check guards against an index beyond the current, possibly
                    // filtered, item count.
                    if (currentItemIndex > -1 && currentItemIndex < Items.Count)
                    {
                        // Return selects the highlighted row, and then the base handler still
                        // receives the key.
                        SelectedItem = Items[currentItemIndex];
                    }
                }
            }
            else
            {
                if (!IsDropDownOpen)
                {
                    // Any key pressed while the list is closed opens it.
                    IsDropDownOpen = true;
                }
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// The base handler raises SelectionChanged, so listeners learn the new choice.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// 记录当前选中位置
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDropDownClosed(EventArgs e)
        {
            // Only a real selection is remembered; closing with nothing selected keeps the earlier
            // index.
            if (SelectedItem != null)
            {
                currentItemIndex = SelectedIndex;
            }
            base.OnDropDownClosed(e);
        }

        /// <summary>
        /// 恢复当前选中位置
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDropDownOpened(EventArgs e)
        {
            // Restores the index remembered at close. Example: choose item 3 and close, and the
            // next open selects item 3 again; after a new ItemsSource the saved -1 clears the
            // selection.
            SelectedIndex = currentItemIndex;
            base.OnDropDownOpened(e);
        }
    }
}
