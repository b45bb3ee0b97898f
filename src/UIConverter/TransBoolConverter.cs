using Aurora;
using Aurora.View;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class TransBoolConverter : BoolConverter, IValueConverter
    {
        /// <summary>
        /// The class declares IValueConverter itself, so a binding calls this method rather than the
        /// base one; a string result is looked up as a text token.
        /// </summary>
        public new object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var converted = base.Convert(value, targetType, parameter, culture);
            return (converted is string res) ? Application.Current.FindStrToken(res, true, "뭔가 잘못했어!") : converted;
        }

        public new object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
