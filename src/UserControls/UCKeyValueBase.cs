/*
 * Defines the dependency properties shared by key/value controls: text, alignment, font sizes,
 * widths and brushes for the key and value, plus a read-only flag. Each one is registered against
 * the closed type UCKeyValueBase<TSubClass>, so every subclass gets its own registrations. Most
 * bind two-way by default. Changes to KeyText and KeyTextFgColor pass through static callbacks to
 * abstract hooks, which the subclass implements to update its template parts.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    public abstract class UCKeyValueBase<TSubClass> : CustomControlBase<TSubClass>
    {
        /// <summary>
        /// Defaults to Left; with no change callback, nothing in this class reacts when it changes.
        /// </summary>
        public static readonly DependencyProperty KeyHorizontalAlignmentProperty =
            DependencyProperty.Register("KeyHorizontalAlignment", typeof(HorizontalAlignment), typeof(UCKeyValueBase<TSubClass>),
                new PropertyMetadata(HorizontalAlignment.Left));

        public HorizontalAlignment KeyHorizontalAlignment
        {
            get => (HorizontalAlignment)GetValue(KeyHorizontalAlignmentProperty);
            set => SetValue(KeyHorizontalAlignmentProperty, value);
        }

        public static readonly DependencyProperty KeyTextProperty =
            DependencyProperty.Register("KeyText", typeof(String), typeof(UCKeyValueBase<TSubClass>),
                new PropertyMetadata(null, OnKeyTextChanged));

        public String KeyText
        {
            get => (String)GetValue(KeyTextProperty);
            set => SetValue(KeyTextProperty, value);
        }

        /// <summary>
        /// The property system needs a static callback; the as-cast with ?. skips any object that
        /// is not a matching control, and passes on the new text, which may be null.
        /// </summary>
        private static void OnKeyTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UCKeyValueBase<TSubClass>)?.KeyTextChanged((String)e.NewValue);
        }

        /// <summary>
        /// Defaults come from UCCommonDef.UCKeyValueCommon; the two-way option means a binding that
        /// omits Mode writes changes back to its source.
        /// </summary>
        public static readonly DependencyProperty KeyTextSizeProperty =
            DependencyProperty.Register("KeyTextSize", typeof(double), typeof(UCKeyValueBase<TSubClass>), new FrameworkPropertyMetadata(UCCommonDef.UCKeyValueCommon.DEFAULT_FONTSIZE_KEY, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double KeyTextSize
        {
            get => (double)GetValue(KeyTextSizeProperty);
            set => SetValue(KeyTextSizeProperty, value);
        }

        public static readonly DependencyProperty ValueTextSizeProperty =
            DependencyProperty.Register("ValueTextSize", typeof(double), typeof(UCKeyValueBase<TSubClass>), new FrameworkPropertyMetadata(UCCommonDef.UCKeyValueCommon.DEFAULT_FONTSIZE_VALUE, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double ValueTextSize
        {
            get => (double)GetValue(ValueTextSizeProperty);
            set => SetValue(ValueTextSizeProperty, value);
        }

        /// <summary>
        /// Widths are held as strings, not numbers, which lets a subclass assign unit-suffixed text
        /// such as "0px".
        /// </summary>
        public static readonly DependencyProperty KeyTextWidthProperty =
            DependencyProperty.Register("KeyTextWidth", typeof(String), typeof(UCKeyValueBase<TSubClass>), new FrameworkPropertyMetadata(UCCommonDef.UCKeyValueCommon.DEFAULT_WIDTH_KEY, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public String KeyTextWidth
        {
            get => (String)GetValue(KeyTextWidthProperty);
            set => SetValue(KeyTextWidthProperty, value);
        }

        public static readonly DependencyProperty ValueTextWidthProperty =
            DependencyProperty.Register("ValueTextWidth", typeof(String), typeof(UCKeyValueBase<TSubClass>), new FrameworkPropertyMetadata(UCCommonDef.UCKeyValueCommon.DEFAULT_WIDTH_VALUE, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public String ValueTextWidth
        {
            get => (String)GetValue(ValueTextWidthProperty);
            set => SetValue(ValueTextWidthProperty, value);
        }

        /// <summary>
        /// The default brush is looked up once, when this closed type's static fields initialize,
        /// under the application resource key DefaultKeyTextColor; a missing resource leaves the
        /// default null, and replacing that resource later does not change the registered default.
        /// </summary>
        public static readonly DependencyProperty KeyTextFgColorProperty =
            DependencyProperty.Register("KeyTextFgColor", typeof(SolidColorBrush), typeof(UCKeyValueBase<TSubClass>),
                new PropertyMetadata(
                    (SolidColorBrush)Application.Current.Resources["DefaultKeyTextColor"]
                    , OnKeyTextFGColorChanged));

        /// <summary>
        /// The new value arrives as a Brush and is null when the property is cleared, so the
        /// subclass hook must accept null.
        /// </summary>
        private static void OnKeyTextFGColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UCKeyValueBase<TSubClass>)?.KeyTextFGColorChanged(e.NewValue as Brush);
        }

        protected abstract void KeyTextFGColorChanged(Brush brush);

        /// <summary>
        /// Unlike the key brush, the value brush has a fixed white default and no change callback.
        /// </summary>
        public static readonly DependencyProperty ValueTextFgColorProperty =
            DependencyProperty.Register("ValueTextFgColor", typeof(SolidColorBrush), typeof(UCKeyValueBase<TSubClass>)
                , new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SolidColorBrush KeyTextFgColor
        {
            get => (SolidColorBrush)GetValue(KeyTextFgColorProperty);
            set => SetValue(KeyTextFgColorProperty, value);
        }

        public SolidColorBrush ValueTextFgColor
        {
            get => (SolidColorBrush)GetValue(ValueTextFgColorProperty);
            set => SetValue(ValueTextFgColorProperty, value);
        }

        /// <summary>
        /// Both background brushes default to transparent; no callback is registered, so nothing in
        /// this class reacts when they change.
        /// </summary>
        public static readonly DependencyProperty KeyTextBgColorProperty =
            DependencyProperty.Register("KeyTextBgColor", typeof(SolidColorBrush), typeof(UCKeyValueBase<TSubClass>),
                new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ValueTextBgColorProperty =
            DependencyProperty.Register("ValueTextBgColor", typeof(SolidColorBrush), typeof(UCKeyValueBase<TSubClass>),
                new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SolidColorBrush KeyTextBgColor
        {
            get => (SolidColorBrush)GetValue(KeyTextBgColorProperty);
            set => SetValue(KeyTextBgColorProperty, value);
        }

        public SolidColorBrush ValueTextBgColor
        {
            get => (SolidColorBrush)GetValue(ValueTextBgColorProperty);
            set => SetValue(ValueTextBgColorProperty, value);
        }

        /// <summary>
        /// Defaults to false; subclasses read it while configuring template parts, not through a
        /// change callback.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(
                "IsReadOnly",
                typeof(bool),
                typeof(UCKeyValueBase<TSubClass>),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// Called after KeyText changes, possibly before the template is applied, so
        /// implementations must tolerate missing template parts.
        /// </summary>
        protected abstract void KeyTextChanged(string newValue);
    }
}
