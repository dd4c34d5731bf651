/*
 * Turns the configured tab control type into a height for binding: 0 when the type is Hidden,
 * otherwise 105.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DalmeVel.Utilities;

namespace DalmeVel.UI.Views.Converter
{
    public class TabControlStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                const double GridHeight = 105;

                if (SystemInfoManager.systemInfo != null)
                {
                    // Normal, any other type, a null SystemInfoManager.systemInfo and any
                    // exception all give 105; the bound value itself is ignored.
                    switch (SystemInfoManager.systemInfo.TabControlType)
                    {
                        case TabControlType.Hidden: return 0d;
                        case TabControlType.Normal: return GridHeight;
                    }
                }
                return GridHeight;
            }
            catch
            {
                return 105d;
            }
        }

        /// <summary>
        /// Always returns 105 whatever the incoming value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 105d;
        }
    }
}
