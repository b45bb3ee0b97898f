/*
 * Numeric up/down editor built on UCKeyValueNumber: a text box holding Value between Minimum and
 * Maximum, plus increase and decrease buttons whose commands step it by Increment. Typed text
 * becomes Value when the box loses focus or Enter is pressed, and the Up and Down arrow keys step
 * it like the buttons. The change callbacks on the two bounds keep Minimum from passing Maximum,
 * and they pull Value inside a bound that moves past it. Two converters supply the text box
 * padding and a hover-dependent visibility.
 */
using Aurora.View;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using static AuroraUIComponent.UserControls.KeyValueBase.UCKeyValueNumber;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCNumericUpDown.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCNumericUpDown : KeyValueBase.UCKeyValueNumber
    {
        /// <summary>
        /// Defaults to 100, with Minimum at 0. The coerce callback returns the value as given, so
        /// the bounds are kept by the change callbacks and not by coercion.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register
            (
                "Maximum",
                typeof(decimal),
                typeof(UCNumericUpDown),
                new PropertyMetadata(100M, OnMaximumChanged, CoerceMaximumCallback)
            );

        /// <summary>
        /// Pulls Minimum and Value down to a new, lower Maximum. Example: Minimum 10, Value 50,
        /// Maximum set to 5. Minimum becomes 5, and its own callback changes nothing, since 5 is
        /// neither above Maximum nor at least Value. Value 50 is then set to 5.
        /// </summary>
        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (UCNumericUpDown)d;
            var newMaximum = (decimal)e.NewValue;

            if (newMaximum < upDown.Minimum)
                upDown.Minimum = newMaximum;

            if (newMaximum <= upDown.Value)
                upDown.Value = newMaximum;
        }

        private static object CoerceMaximumCallback(DependencyObject d, object baseValue)
        {
            return (decimal)baseValue;
        }

        public decimal Maximum
        {
            get => (decimal)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register
            (
                "Minimum",
                typeof(decimal),
                typeof(UCNumericUpDown),
                new PropertyMetadata(0M, OnMinimumChanged, CoerceMinimumCallback)
            );

        /// <summary>
        /// Mirror of OnMaximumChanged: a new Minimum above Maximum raises Maximum to it, and Value
        /// is lifted to it when at or below it. For example, Minimum 20 with Value 7 sets Value to
        /// 20.
        /// </summary>
        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (UCNumericUpDown)d;
            var newMinimum = (decimal)e.NewValue;

            if (newMinimum > upDown.Maximum)
                upDown.Maximum = newMinimum;

            if (newMinimum >= upDown.Value)
                upDown.Value = newMinimum;
        }

        private static object CoerceMinimumCallback(DependencyObject d, object baseValue)
        {
            return (decimal)baseValue;
        }

        public decimal Minimum
        {
            get => (decimal)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        /// <summary>
        /// When true, releasing the left mouse button in the text box selects all of its text;
        /// false by default.
        /// </summary>
        public static readonly DependencyProperty IsAutoSelectionActiveProperty =
            DependencyProperty.Register("IsAutoSelectionActive", 
                typeof(bool), typeof(UCNumericUpDown), new PropertyMetadata(false));

        public bool IsAutoSelectionActive
        {
            get => (bool)GetValue(IsAutoSelectionActiveProperty);
            set => SetValue(IsAutoSelectionActiveProperty, value);
        }

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register
            (
                "Increment", 
                typeof(decimal), 
                typeof(UCNumericUpDown), 
                new PropertyMetadata(1M),
                IsValidIncrementReading
            );

        /// <summary>
        /// Validation callback for Increment: zero or negative values fail it, and WPF then throws
        /// ArgumentException from the setter, so the step stays positive.
        /// </summary>
        private static bool IsValidIncrementReading(object value)
        {
            return Convert.ToDecimal(value) > 0;
        }

        public decimal Increment
        {
            get => (decimal)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public ICommand CMD_UpButtonClick { get; }
        public ICommand CMD_DownButtonClick { get; }

        public UCNumericUpDown() : base()
        {
            InitializeComponent();

            // Both commands are created once here and exposed through get-only properties for
            // binding.
            CMD_UpButtonClick = new DelegateCommand(UpButtonClick);
            CMD_DownButtonClick = new DelegateCommand(DownButtonClick);
            
            // Losing focus commits the typed text to Value, so an edit is kept when the user
            // clicks elsewhere.
            TextValue.LostFocus += TextBoxOnLostFocus;
            TextValue.PreviewMouseLeftButtonUp += TextBoxOnPreviewMouseLeftButtonUp;

            // The preview handlers run before the button's command. RemoveFocus pulls focus off
            // the text box, whose LostFocus handler commits any typed text first, and the step
            // then starts from that value.
            IncreaseButton.PreviewMouseLeftButtonDown += (sender, args) => RemoveFocus();
            DecreaseButton.PreviewMouseLeftButtonDown += (sender, args) => RemoveFocus();
        }

        /// <summary>
        /// Rewrites the text in the given culture. "N" adds group separators and "F" omits them,
        /// both with the culture's default decimal digits; for example, 1234.5 under en-US gives
        /// "1,234.50" or "1234.50".
        /// </summary>
        protected override void ChangeThousandSeparator(decimal value)
        {
            if (ThousandSeparator == true)
            {
                if (TextValue.Text != null)
                    TextValue.Text = value.ToString("N", Culture);
            }
            else
            {
                if (TextValue.Text != null)
                    TextValue.Text = value.ToString("F", Culture);
            }
        }

        private void TextBoxOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsAutoSelectionActive)
                TextValue.SelectAll();
        }

        private void RemoveFocus()
        {
            //this is done to move the focus from the increase/decrease buttons to something else, so that the TextBox doesn't get selected
            Focusable = true;
            Focus();
            Focusable = false;
        }

        private void TextBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            Value = ParseString2Decimal(TextValue.Text);
        }

        /// <summary>
        /// Reads the current text rather than Value, so unsaved typing is what gets stepped. The
        /// text is clamped first, and Increment is added only while below Maximum; for example,
        /// text 150 with Maximum 100 becomes 100 and stays there.
        /// </summary>
        private void UpButtonClick(object obj)
        {
            var valueToChange = ParseString2Decimal(TextValue.Text);
            CoerceValue2Bounds(ref valueToChange);

            if (valueToChange < Maximum)
            {
                valueToChange += Increment;
            }

            Value = valueToChange;
        }

        /// <summary>
        /// Down counterpart: clamp, then subtract Increment only while above Minimum; for example,
        /// text -5 with Minimum 0 becomes 0.
        /// </summary>
        private void DownButtonClick(object obj)
        {
            var valueToChange = ParseString2Decimal(TextValue.Text);
            CoerceValue2Bounds(ref valueToChange);

            if (valueToChange > Minimum)
            {
                valueToChange -= Increment;
            }

            Value = valueToChange;
        }

        /// <summary>
        /// Clamps the value in place; the early return after the Minimum case skips the Maximum
        /// test.
        /// </summary>
        protected override void CoerceValue2Bounds(ref decimal value)
        {
            if (value < Minimum)
            {
                value = Minimum;
                return;
            }

            if (value > Maximum)
            {
                value = Maximum;
            }
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the typed text, just as losing focus does.
            if (e.Key == Key.Enter)
            {
                Value = ParseString2Decimal(TextValue.Text);
            }
        }

        /// <summary>
        /// The arrow keys step through the same methods as the buttons. The event is not marked
        /// handled, so the text box still processes the key.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    UpButtonClick(null);
                    break;
                case Key.Down:
                    DownButtonClick(null);
                    break;
            }
        }

        /// <summary>
        /// An empty key collapses the label column to zero width, so the text box takes the full
        /// row; a key given again brings the column back to its Auto width.
        /// </summary>
        protected override void KeyTextChanged(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                GridParent.ColumnDefinitions[0].Width = new GridLength(0);
            }
            else
            {
                GridParent.ColumnDefinitions[0].Width = GridLength.Auto;
            }
        }
    }

    internal class PaddingConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Padding for the text box from a string: null or empty gives the shared default padding,
        /// and any other text gives a fixed 2, 0, 15, 0 thickness. Casting value to string throws
        /// for a non-string source.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (String.IsNullOrEmpty((string)value))
            {
                return UCCommonDef.UCKeyValueCommon.DEFAULT_TEXTBOX_PADDING;
            }

            return new Thickness(2, 0, 15, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back returns the converter parameter, not a value derived from the
            // thickness.
            return parameter;
        }
    }

    internal class MouseVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Expects two booleans, a hover state first and a show flag second. The element is visible
        /// only when the show flag is true and the hover state is false, so it hides while hovered.
        /// The casts throw if either value is missing or not a bool.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isHorverd = (bool)values[0];
            bool isShow = (bool)values[1];
            if (isShow == false)
            {
                return Visibility.Collapsed;
            }
            if (isHorverd)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; writing back through this converter throws.
            throw new System.NotImplementedException();
        }
    }
}
