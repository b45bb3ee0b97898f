/*
 * Multi-binding converter that returns true when at least one bound value is a true bool or a
 * string that upper-cases to "TRUE"; converting back throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class BoolOrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty values array fails Any, so the result is false.
            if (values.Any(x => (x is bool && (bool)x) || (x is string && ((string)x).ToUpper() == "TRUE")))
                return true;

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(); //not supported since we are only converting in one direction
        }
    }
}
