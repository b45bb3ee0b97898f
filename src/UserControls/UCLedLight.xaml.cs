/*
 * Shows an on/off light. The control exposes one boolean, LedStatusVal, and LedLightConverter maps
 * a boolean to a brush, one color for false and another for true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCLedLight.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCLedLight : UserControl
    {
        /// <summary>
        /// Binds two-way by default, so a binding that names no Mode writes changes back to its
        /// source; the default value is false, the off state.
        /// </summary>
        public static readonly DependencyProperty LedStatusValProperty =
           DependencyProperty.Register("LedStatusVal", typeof(bool), typeof(UCLedLight), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public UCLedLight()
        {
            InitializeComponent();
        }

        public bool LedStatusVal
        {
            get
            {
                return (bool)GetValue(LedStatusValProperty);
            }
            set
            {
                SetValue(LedStatusValProperty, value);
            }
        }

    }

    public class LedLightConverter : IValueConverter
    {
        /// <summary>
        /// Builds fresh brushes on every call. Unboxing value to bool throws if it is null or not a
        /// bool, so the binding source must supply a boolean.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SolidColorBrush colorOff = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0075"));
            SolidColorBrush colorOn = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#77D970"));
            Color alarmColor = (Color)ColorConverter.ConvertFromString("#000000"); // Alarm 표시
            SolidColorBrush alarm = new SolidColorBrush(alarmColor);
            bool status = (bool)value;

            if (status == false)
            {
                return colorOff;
            }
            else if (status == true)
            {
                return colorOn;
            }
            else
            {
                return alarmColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; any binding that writes back through this converter gets
            // NotImplementedException.
            throw new NotImplementedException();
        }
    }
}
