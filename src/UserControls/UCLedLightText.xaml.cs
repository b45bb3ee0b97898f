/*
 * An LED-with-label control that declares dependency properties and nothing else: an on/off state,
 * key text with its size, colours and alignment, and two widths held as strings. All values flow
 * through these properties, and every one except KeyHorizontalAlignment binds two-way by default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    public partial class UCLedLightText : UserControl
    {

        /// <summary>
        /// This is the boolean state. Because it binds two-way by default, a binding without an
        /// explicit mode writes changes made on the control back to its source.
        /// </summary>
        public static readonly DependencyProperty LedStatusValProperty
            = DependencyProperty.Register(
            name: "LedStatusVal",
            propertyType: typeof(bool),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty KeyTextProperty
            = DependencyProperty.Register(
            name: "KeyText",
            propertyType: typeof(string),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty KeyTextSizeProperty
            = DependencyProperty.Register(
            name: "KeyTextSize",
            propertyType: typeof(double),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// The default is read from the application resources once, when the class's static fields
        /// are initialised, not per instance. Application.Current must exist by then, and a missing
        /// DefaultKeyTextColor key leaves the default null. Later changes to that resource do not
        /// reach this default.
        /// </summary>
        public static readonly DependencyProperty KeyTextFgColorProperty
            = DependencyProperty.Register(
            name: "KeyTextFgColor",
            propertyType: typeof(SolidColorBrush),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new FrameworkPropertyMetadata((SolidColorBrush)Application.Current.Resources["DefaultKeyTextColor"], FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// Defaults taken from Brushes are frozen and shared by every instance. A different colour
        /// therefore has to be set as a new brush rather than by changing the default's Color.
        /// </summary>
        public static readonly DependencyProperty ValueTextFgColorProperty
            = DependencyProperty.Register(
            name: "ValueTextFgColor",
            propertyType: typeof(SolidColorBrush),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public static readonly DependencyProperty KeyTextBgColorProperty
            = DependencyProperty.Register(
            name: "KeyTextBgColor",
            propertyType: typeof(SolidColorBrush),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The widths are stored as text rather than as a layout type, with defaults "1*" and "0".
        /// Any conversion happens wherever they are consumed.
        /// </summary>
        public static readonly DependencyProperty LEDWidthProperty
            = DependencyProperty.Register(
            name: "LEDWidth",
            propertyType: typeof(string),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new FrameworkPropertyMetadata("1*", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public static readonly DependencyProperty KeyTextWidthProperty
            = DependencyProperty.Register(
            name: "KeyTextWidth",
            propertyType: typeof(string),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new FrameworkPropertyMetadata("0", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// This property uses PropertyMetadata, not FrameworkPropertyMetadata, so unlike the others
        /// it binds one-way by default.
        /// </summary>
        public static readonly DependencyProperty KeyHorizontalAlignmentProperty =
        DependencyProperty.Register(
            name: "KeyHorizontalAlignment",
            propertyType: typeof(HorizontalAlignment),
            ownerType: typeof(UCLedLightText),
            typeMetadata: new PropertyMetadata(HorizontalAlignment.Left));

        public bool LedStatusVal
        {
            get { return (bool)GetValue(LedStatusValProperty); }
            set { SetValue(LedStatusValProperty, value); }
        }

        public string KeyText
        {
            get { return (string)GetValue(KeyTextProperty); }
            set { SetValue(KeyTextProperty, value); }
        }

        public double KeyTextSize
        {
            get { return (double)GetValue(KeyTextSizeProperty); }
            set { SetValue(KeyTextSizeProperty, value); }
        }

        public SolidColorBrush KeyTextFgColor
        {
            get { return (SolidColorBrush)GetValue(KeyTextFgColorProperty); }
            set { SetValue(KeyTextFgColorProperty, value); }
        }
        public SolidColorBrush ValueTextFgColor
        {
            get { return (SolidColorBrush)GetValue(ValueTextFgColorProperty); }
            set { SetValue(ValueTextFgColorProperty, value); }
        }

        public SolidColorBrush KeyTextBgColor
        {
            get { return (SolidColorBrush)GetValue(KeyTextBgColorProperty); }
            set { SetValue(KeyTextBgColorProperty, value); }
        }


        public string LEDWidth
        {
            get { return (string)GetValue(LEDWidthProperty); }
            set { SetValue(LEDWidthProperty, value); }
        }

        public string KeyTextWidth
        {
            get { return (string)GetValue(KeyTextWidthProperty); }
            set { SetValue(KeyTextWidthProperty, value); }
        }

        public HorizontalAlignment KeyHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(KeyHorizontalAlignmentProperty); }
            set { SetValue(KeyHorizontalAlignmentProperty, value); }
        }
        /// <summary>
        /// The constructor only loads the markup; every value arrives through the properties above.
        /// </summary>
        public UCLedLightText()
        {
            InitializeComponent();
        }


    }
}
