/*
 * Turns a boolean into a localized caption for a WPF binding: true gives the "Stop" string token
 * and false gives "Start". ConvertBack throws, so the binding must be one-way.
 */
using Aurora;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AuroraUIComponent.UserControls.SequenceDrawer
{
    class StartStopTokenConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value == true)
                return Application.Current.FindStrToken("Stop");
            else
                return Application.Current.FindStrToken("Start");
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
