/*
 * Multi-binding converter that returns true only when every bound value is a true bool or a string
 * that upper-cases to "TRUE"; null or any other type makes it false, and converting back throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class BoolAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty values array passes All, so a binding with no values yields true.
            if (values.All(x => (x is bool && (bool)x) || (x is string && ((string)x).ToUpper() == "TRUE")))
                return true;

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(); //not supported since we are only converting in one direction
        }
    }
}
