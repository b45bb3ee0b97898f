using Aurora;
using Aurora.View;
using System;
using System.Globalization;
using System.Windows;

namespace AuroraUIComponent.UIConverter
{
    public class TransBoolConverter : BoolConverter
    {
        /// <summary>
        /// Hides rather than overrides the base method, so it runs only when called through this
        /// type; a string result is looked up as a text token.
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
