/*
 * Shared defaults for the key-value controls: font sizes for key and value text, star-sized grid
 * widths and heights, text box padding, and a light gray brush for key text.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Automation;

namespace AuroraUIComponent.UserControls
{
    public class UCCommonDef
    {
        public class UCKeyValueCommon
        {
            public const double DEFAULT_FONTSIZE_KEY = 12d;
            public const double DEFAULT_FONTSIZE_VALUE = 14d;
            public const string DEFAULT_WIDTH_KEY = "1*";
            public const string DEFAULT_WIDTH_VALUE = "1*";
            public const string DEFAULT_HEIGHT_KEY = "1*";
            public const string DEFAULT_HEIGHT_VALUE = "1*";
            /// <summary>
            /// Padding of two units on the left and right only, with none above or below.
            /// </summary>
            public static readonly Thickness DEFAULT_TEXTBOX_PADDING = new Thickness(2,0,2,0);

            public static readonly Brush DEFAULT_KEY_TEXTCOLOR = new SolidColorBrush(Color.FromRgb(187, 187, 187));
        }
    }
}
