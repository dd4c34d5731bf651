/*
 * Multi-value WPF converter that picks a background brush from three bound values. A false first
 * bool gives gray. Otherwise, a true second bool together with a null or empty third string gives
 * pale yellow, and every other case gives transparent.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SelbeVan.Ui.Converter
{
    public class KmdyBgColorConverter : IMultiValueConverter
    {
        private static SolidColorBrush paleYellow = new SolidColorBrush(Color.FromRgb(255, 255, 221));
        private static SolidColorBrush gray = new SolidColorBrush( Color.FromRgb( 236, 239,242));

        public object Convert( object[ ] values, Type targetType, object parameter, CultureInfo culture )
        {
            // A failed cast lands in the catch and returns Transparent, not gray. This covers too
            // few values or a non-bool such as DependencyProperty.UnsetValue. The second and third
            // values are read only when the first is true.
            try
            {
                bool yhzhb = (bool)values[ 0 ];
                if ( !yhzhb )
                {
                    return gray;
                }
                bool hpbm = (bool)values[1];
                string kmdy = (string)values[2];
                
                if (hpbm && string.IsNullOrEmpty(kmdy))
                {
                    return paleYellow ;//背景黄
                }
                return Brushes.Transparent;//透明
            }
            catch
            {
                return Brushes.Transparent;
            }
        }

        public object[ ] ConvertBack( object value, Type[ ] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException( );
        }
    }
}
