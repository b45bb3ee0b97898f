/*
 * A three-state LED control and a converter that both map an integer state to a brush. The control
 * keeps three colour strings as dependency properties. It rebuilds its ColorList brushes from them
 * in the constructor and whenever any of the three changes. LedLightConverterCustom3 works
 * independently of the control: it builds one of two fixed palettes from its converter parameter
 * and returns the brush at the state index, or a black brush for states outside 0..2.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    public partial class UCLedLightCustom3 : UserControl
    {
        /// <summary>
        /// The array is created once, by the first UpdateColors call, and its elements are replaced
        /// in place afterwards. ColorList therefore keeps returning the same array instance.
        /// </summary>
        private SolidColorBrush[] _ColorList;

        /// <summary>
        /// LedStatusVal has no callback. It binds two-way by default, so a binding without an
        /// explicit mode writes changes made on the control back to its source.
        /// </summary>
        public static readonly DependencyProperty LedStatusValProperty
            = DependencyProperty.Register(
            name: "LedStatusVal",
            propertyType: typeof(int),
            ownerType: typeof(UCLedLightCustom3),
            typeMetadata: new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// All three colour properties share OnStatusColorChanged. Their strings must be in a
        /// format ColorConverter accepts, or the rebuild throws inside the callback.
        /// </summary>
        public static readonly DependencyProperty StatusColor0Property
            = DependencyProperty.Register(
            name: "StatusColor0",
            propertyType: typeof(string),
            ownerType: typeof(UCLedLightCustom3),
            typeMetadata: new FrameworkPropertyMetadata("#000000", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnStatusColorChanged));
        public static readonly DependencyProperty StatusColor1Property
            = DependencyProperty.Register(
            name: "StatusColor1",
            propertyType: typeof(string),
            ownerType: typeof(UCLedLightCustom3),
            typeMetadata: new FrameworkPropertyMetadata("#000000", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnStatusColorChanged));
        public static readonly DependencyProperty StatusColor2Property
            = DependencyProperty.Register(
            name: "StatusColor2",
            propertyType: typeof(string),
            ownerType: typeof(UCLedLightCustom3),
            typeMetadata: new FrameworkPropertyMetadata("#000000", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnStatusColorChanged));


        /// <summary>
        /// ColorList is a plain CLR property with no change notification. A colour change replaces
        /// array elements but raises nothing for ColorList itself.
        /// </summary>
        public SolidColorBrush[] ColorList
        {
            get { return _ColorList; }
        }
        /// <summary>
        /// The as-cast together with ?. skips the rebuild when d is not this control.
        /// </summary>
        private static void OnStatusColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UCLedLightCustom3)?.UpdateColors();
        }
        /// <summary>
        /// The constructor calls this, and so does every change of StatusColor0..2.
        /// </summary>
        private void UpdateColors()
        {
            // Each call converts all three strings, not just the one that changed.
            if (_ColorList == null)
            {
                _ColorList = new SolidColorBrush[3];
            }
            _ColorList[0] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(StatusColor0));
            _ColorList[1] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(StatusColor1));
            _ColorList[2] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(StatusColor2));

        }

        public int LedStatusVal
        {
            get { return (int)GetValue(LedStatusValProperty); }
            set { SetValue(LedStatusValProperty, value); }
        }

        public string StatusColor0
        {
            get { return (string)GetValue(StatusColor0Property); }
            set { SetValue(StatusColor0Property, value); }
        }
        public string StatusColor1
        {
            get { return (string)GetValue(StatusColor1Property); }
            set { SetValue(StatusColor1Property, value); }
        }
        public string StatusColor2
        {
            get { return (string)GetValue(StatusColor2Property); }
            set { SetValue(StatusColor2Property, value); }
        }

        public UCLedLightCustom3()
        {
            // Properties set by a consumer are applied after the constructor and reach ColorList
            // through OnStatusColorChanged.
            InitializeComponent();

            // Builds brushes from the default strings, so ColorList is filled before any colour
            // property is set.
            UpdateColors();
        }
    }

    /// <summary>
    /// The converter keeps no state: a new palette and a new black brush are built on every call.
    /// </summary>
    public class LedLightConverterCustom3 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            SolidColorBrush[] _ColorList ;
            _ColorList = new SolidColorBrush[3];

            // The parameter is matched only as a boxed eLEDColorType. A plain string given as
            // ConverterParameter in XAML matches neither test and falls to the last branch, which
            // uses the same colours as the RGB case.
            if (parameter is eLEDColorType && (eLEDColorType)parameter ==  eLEDColorType.RYG)
            {
                _ColorList[0] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0075"));
                _ColorList[1] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0d41f"));
                _ColorList[2] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#77D970"));
            }
            else if (parameter is eLEDColorType && (eLEDColorType)parameter ==  eLEDColorType.RGB)
            {
                _ColorList[0] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0075"));
                _ColorList[1] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#75FF00"));
                _ColorList[2] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0075FF"));
            }
            else
            { 
                _ColorList[0] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0075"));
                _ColorList[1] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#75FF00"));
                _ColorList[2] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0075FF"));
            }

            Color backColor = (Color)ColorConverter.ConvertFromString("#000000");
            SolidColorBrush backBrush = new SolidColorBrush(backColor);

            // The cast needs a boxed int: a null value throws NullReferenceException, and other
            // types throw InvalidCastException. Example: 1 returns the second palette brush, while
            // 3 or -1 returns the black brush.
            int i = (int)value;

            if (i >= 0 && i < 3)
                return _ColorList[i];
            else
                return backBrush;
        }

        /// <summary>
        /// The converter works one way only, so a two-way binding that tries to write back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
