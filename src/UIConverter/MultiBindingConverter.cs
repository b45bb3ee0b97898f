/*
 * Passes the bound values through as a new array made by Clone. It keeps a reference to the
 * incoming array whenever at least one element is non-null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class MultiBindingConverter : IMultiValueConverter
    {
        private object[] validObject;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null values array makes Any throw.
            if (values.Any(x => x != null))
            {
                this.validObject = values;
            }
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
