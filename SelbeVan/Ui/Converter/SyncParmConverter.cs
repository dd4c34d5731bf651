/*
 * Multi-value converter that produces a marker. It returns "*" when the third bound value is null
 * and the code is not exempt, and an empty string otherwise. Codes cbk2, cbk6 and cbk7 are always
 * exempt, and cbk3 is exempt only when the description equals "未启用". ConvertBack splits the
 * incoming text on spaces.
 */
using System.Windows.Data;

namespace SelbeVan.Ui.Converter
{
    public class SyncParmConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null first or second value makes ToString throw, and so does an array shorter
                // than three. The catch turns both cases into an empty string.
                string code = values[0].ToString();
                string desc = values[1].ToString();
                object obj = values[2];

                // For example, code "cbk3" with a null third value gives "*" for any other
                // description but an empty string for "未启用".
                if (desc != "未启用")
                {
                    if (code == "cbk2" || code == "cbk6" || code == "cbk7")
                    {
                        return string.Empty;
                    }
                    else
                    {
                        if (obj == null)
                        {
                            return "*";
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
                else
                {

                    if (code == "cbk2" || code == "cbk3" || code == "cbk6" || code == "cbk7")
                    {
                        return string.Empty;
                    }
                    else
                    {
                        if (obj == null)
                        {
                            return "*";
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // There is no catch here, so a null or non-string value throws instead of returning an
            // empty array.
            return ((string)value).Split(' ');
        }
    }
}
