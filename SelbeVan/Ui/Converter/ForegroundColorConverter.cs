/*
 * WPF value converter that gives red text when the bound value's text is exactly "否" and black in
 * every other case, including null, empty and the catch path. ConvertBack throws, so it fits only
 * one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SelbeVan.Ui.Converter
{
    public class ForegroundColorConverter : IValueConverter
    {
        /// <summary>
        /// Both brushes are static and shared by every instance and binding that uses this
        /// converter.
        /// </summary>
        private static SolidColorBrush red = new SolidColorBrush(Color.FromRgb(255,0,0));
        private static SolidColorBrush black = new SolidColorBrush(Color.FromRgb(0, 0, 0));

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return black;
            }
            try
            {
                // The comparison is exact and ordinal, so a value with surrounding spaces still
                // gives black.
                if (value.ToString() == "否")
                {
                    return red;
                }
                else
                {
                    return black;
                }
            }
            catch
            {
                return black;
            }
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException( );
        }
    }
}
