/*
 * Multi-value converter that gives black text while the bound drop-down is open or an item is
 * selected, and gray when neither holds.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace SelbeVan.Ui.Converter
{
    public class SyncParamForegroundConverter : IMultiValueConverter
    {
        private static SolidColorBrush gray = new SolidColorBrush(Color.FromRgb(148, 148, 148));
        private static SolidColorBrush black = new SolidColorBrush(Color.FromRgb(0, 0, 0));

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Nothing here catches errors, so the first value must be a bool. Anything else,
            // including DependencyProperty.UnsetValue, makes this cast throw out of Convert.
            bool isDropDownOpen = (bool)values[0];
            object selectedItem = values[1];

            if (isDropDownOpen || selectedItem != null)
            {
                return black;
            }
            else
            {
                return gray;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
