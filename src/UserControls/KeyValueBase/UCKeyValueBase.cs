/*
 * Abstract base for key/value user controls that registers the dependency properties they share.
 * These cover alignment, text, font size, width, foreground and background colour for the key and
 * value parts, plus a read-only flag. Each property except the two alignments and KeyText binds
 * two-way by default. Derived classes must implement KeyTextChanged, which the property system
 * calls whenever the effective KeyText changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls.KeyValueBase
{
    /// <summary>
    /// Subclasses supply KeyTextChanged; every other property here is a plain dependency property
    /// with a default.
    /// </summary>
    public abstract class UCKeyValueBase : UserControl
    {
        /// <summary>
        /// Plain PropertyMetadata, so bindings on the alignments are one-way unless they say
        /// otherwise. The key defaults to Left and the value to Center.
        /// </summary>
        public static readonly DependencyProperty KeyHorizontalAlignmentProperty = DependencyProperty.Register(nameof(KeyHorizontalAlignment), typeof(HorizontalAlignment), typeof(UCKeyValueBase), new PropertyMetadata(HorizontalAlignment.Left));

        public static readonly DependencyProperty ValueHorizontalAlignmentProperty = DependencyProperty.Register(nameof(ValueHorizontalAlignment), typeof(HorizontalAlignment), typeof(UCKeyValueBase), new PropertyMetadata(HorizontalAlignment.Center));

        /// <summary>
        /// Defaults to an empty string. The change callback forwards each new value to the
        /// subclass, but it does not run for the default itself.
        /// </summary>
        public static readonly DependencyProperty KeyTextProperty = DependencyProperty.Register(nameof(KeyText), typeof(string), typeof(UCKeyValueBase), new PropertyMetadata(String.Empty, OnKeyTextChanged));

        /// <summary>
        /// Font-size defaults come from the shared UCCommonDef constants and update their source
        /// when bound.
        /// </summary>
        public static readonly DependencyProperty KeyTextSizeProperty = DependencyProperty.Register(nameof(KeyTextSize), typeof(double), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(UCCommonDef.UCKeyValueCommon.DEFAULT_FONTSIZE_KEY, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ValueTextSizeProperty = DependencyProperty.Register(nameof(ValueTextSize), typeof(double), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(UCCommonDef.UCKeyValueCommon.DEFAULT_FONTSIZE_VALUE, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The widths are typed as string, not double, and their defaults come from UCCommonDef.
        /// </summary>
        public static readonly DependencyProperty KeyTextWidthProperty = DependencyProperty.Register(nameof(KeyTextWidth), typeof(string), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(UCCommonDef.UCKeyValueCommon.DEFAULT_WIDTH_KEY, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ValueTextWidthProperty = DependencyProperty.Register(nameof(ValueTextWidth), typeof(string), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(UCCommonDef.UCKeyValueCommon.DEFAULT_WIDTH_VALUE, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Colour defaults are read from application resources once, when this type's static fields
        /// initialise. A missing key or a non-SolidColorBrush resource gives a null default, and
        /// later resource changes do not alter it.
        /// </summary>
        public static readonly DependencyProperty KeyTextFgColorProperty = DependencyProperty.Register(nameof(KeyTextFgColor), typeof(SolidColorBrush), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(Application.Current.Resources["DefaultKeyTextColor"] as SolidColorBrush, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ValueTextFgColorProperty = DependencyProperty.Register(nameof(ValueTextFgColor), typeof(SolidColorBrush), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(Application.Current.Resources["DefaultValueTextColor"] as SolidColorBrush, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Unlike the other colours, the key background default is a fixed transparent brush.
        /// </summary>
        public static readonly DependencyProperty KeyTextBgColorProperty = DependencyProperty.Register(nameof(KeyTextBgColor), typeof(SolidColorBrush), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ValueTextBgColorProperty = DependencyProperty.Register(nameof(ValueTextBgColor), typeof(SolidColorBrush), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(Application.Current.Resources["DefaultValueTextBgColor"] as SolidColorBrush, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(UCKeyValueBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Bindings, styles and XAML call GetValue and SetValue directly, so logic placed in these
        /// wrappers would be bypassed; use the metadata callbacks instead.
        /// </summary>
        public HorizontalAlignment KeyHorizontalAlignment
        {
            get => (HorizontalAlignment)GetValue(KeyHorizontalAlignmentProperty);
            set => SetValue(KeyHorizontalAlignmentProperty, value);
        }

        public HorizontalAlignment ValueHorizontalAlignment
        {
            get => (HorizontalAlignment)GetValue(ValueHorizontalAlignmentProperty);
            set => SetValue(ValueHorizontalAlignmentProperty, value);
        }

        public string KeyText
        {
            get => GetValue(KeyTextProperty) as string;
            set => SetValue(KeyTextProperty, value);
        }

        /// <summary>
        /// The static callback casts the owner and passes the new string on. It also fires for
        /// changes coming from bindings or styles.
        /// </summary>
        static void OnKeyTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as UCKeyValueBase).KeyTextChanged((string)e.NewValue);

        protected abstract void KeyTextChanged(string newValue);

        public double KeyTextSize
        {
            get => (double)GetValue(KeyTextSizeProperty);
            set => SetValue(KeyTextSizeProperty, value);
        }

        public double ValueTextSize
        {
            get => (double)GetValue(ValueTextSizeProperty);
            set => SetValue(ValueTextSizeProperty, value);
        }

        public string KeyTextWidth
        {
            get => GetValue(KeyTextWidthProperty) as string;
            set => SetValue(KeyTextWidthProperty, value);
        }

        public string ValueTextWidth
        {
            get => GetValue(ValueTextWidthProperty) as string;
            set => SetValue(ValueTextWidthProperty, value);
        }

        public SolidColorBrush KeyTextFgColor
        {
            get => GetValue(KeyTextFgColorProperty) as SolidColorBrush;
            set => SetValue(KeyTextFgColorProperty, value);
        }

        public SolidColorBrush ValueTextFgColor
        {
            get => GetValue(ValueTextFgColorProperty) as SolidColorBrush;
            set => SetValue(ValueTextFgColorProperty, value);
        }

        public SolidColorBrush KeyTextBgColor
        {
            get => GetValue(KeyTextBgColorProperty) as SolidColorBrush;
            set => SetValue(KeyTextBgColorProperty, value);
        }

        public SolidColorBrush ValueTextBgColor
        {
            get => GetValue(ValueTextBgColorProperty) as SolidColorBrush;
            set => SetValue(ValueTextBgColorProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }
    }
}
