/*
 * Implements a numeric entry field with a key label, a value text box, an optional unit and a
 * range tooltip. Minimum and Maximum keep each other and Value consistent. Their coerce callbacks
 * set flags that record an explicit bound, and those flags decide the range text. Editing ends
 * either when the text box loses focus or through a calculator dialog opened by clicking the value
 * area. Both paths parse, clamp to the bounds and assign Value, whose base-class coercion rewrites
 * the displayed text.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AuroraUIComponent.UserControls.Dialog;

namespace AuroraUIComponent.UserControls
{
    public class UCNumericTextBox : UCKeyValueNumber<UCNumericTextBox>
    {
        /// <summary>
        /// Replaces the shared default text box padding whenever a unit is set.
        /// </summary>
        private static readonly Thickness UnitPadding = new Thickness(2, 0, 15, 0);

        /// <summary>
        /// Built by UpdateTooltipRange; it stays null until a bound is set and the template has
        /// been configured, and it is passed to the calculator as its range text.
        /// </summary>
        private string _rangeStr;
        private bool _setMinimum;
        private bool _setMaximum;
        private Grid _gridParent;
        private TextBlock _textKey;
        private TextBox _textValue;
        private Button _buttonMouse;
        private ToolTip _tooltipRange;
        private Border _borderKey;
        private TextBlock _textUnit;
        private Border _valueBorder;

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(decimal), typeof(UCNumericTextBox),
            new PropertyMetadata(decimal.MaxValue, OnMaximumChanged, CoerceMaximumCallback));

        public decimal Maximum
        {
            get => (decimal)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>
        /// Keeps Minimum &lt;= Maximum and Value &lt;= Maximum. Example: with Minimum 10 and Value
        /// 15, setting Maximum to 5 first lowers Minimum to 5, whose own callback leaves Value
        /// alone because 5 &lt; 15. It then lowers Value to 5.
        /// </summary>
        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (UCNumericTextBox)d;
            var newMaximum = (decimal)e.NewValue;

            if (newMaximum < control.Minimum)
            {
                control.Minimum = newMaximum;
            }

            if (newMaximum <= control.Value)
            {
                control.Value = newMaximum;
            }
        }

        /// <summary>
        /// Coercion runs when Maximum is set, not for the untouched default, so the flag records an
        /// explicit bound; the value itself passes through unchanged.
        /// </summary>
        private static object CoerceMaximumCallback(DependencyObject d, object baseValue)
        {
            var control = (UCNumericTextBox)d;
            var newMaximum = (decimal)baseValue;
            control.SetMaximum = true;

            return newMaximum;
        }

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(decimal), typeof(UCNumericTextBox),
            new PropertyMetadata(decimal.MinValue, OnMinimumChanged, CoerceMinimumCallback));

        public decimal Minimum
        {
            get => (decimal)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        /// <summary>
        /// Mirrors OnMaximumChanged: it raises Maximum if that is below the new minimum, then
        /// raises Value to the new minimum when Value is at or below it.
        /// </summary>
        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (UCNumericTextBox)d;
            var newMinimum = (decimal)e.NewValue;

            if (newMinimum > control.Maximum)
            {
                control.Maximum = newMinimum;
            }

            if (newMinimum >= control.Value)
            {
                control.Value = newMinimum;
            }
        }

        private static object CoerceMinimumCallback(DependencyObject d, object baseValue)
        {
            var control = (UCNumericTextBox)d;
            var newMinimum = (decimal)baseValue;
            control.SetMinimum = true;

            return newMinimum;
        }

        public bool SetMinimum
        {
            get => _setMinimum;
            set => _setMinimum = value;
        }

        public bool SetMaximum
        {
            get => _setMaximum;
            set => _setMaximum = value;
        }

        /// <summary>
        /// Example: only Maximum 100 set gives "Max: 100", and bounds 0 and 100 give "Min: 0, Max:
        /// 100"; numbers are appended using the current culture.
        /// </summary>
        private void UpdateTooltipRange()
        {
            if (SetMinimum || SetMaximum)
            {
                StringBuilder sb = new StringBuilder();

                if (SetMinimum)
                {
                    sb.Append("Min: ").Append(Minimum);
                }

                if (SetMinimum && SetMaximum)
                {
                    sb.Append(", ");
                }

                if (SetMaximum)
                {
                    sb.Append("Max: ").Append(Maximum);
                }

                _rangeStr = sb.ToString();
            }
        }

        public UCNumericTextBox()
        {
            Loaded += OnControlLoaded;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateLayout();
        }

        protected void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            UpdateLayout();
        }

        /// <summary>
        /// The base OnApplyTemplate calls this before InitializeControls; any part missing from the
        /// template leaves its field null.
        /// </summary>
        protected override void InitializeControlReferences()
        {
            _gridParent = GetChild<Grid>("GridParent");
            _textKey = GetChild<TextBlock>("TextKey");
            _textValue = GetChild<TextBox>("TextValue");
            _buttonMouse = GetChild<Button>("ButtonMouse");
            _tooltipRange = GetChild<ToolTip>("TooltipRange");
            _borderKey = GetChild<Border>("BorderKey");
            _textUnit = GetChild<TextBlock>("TextUnit");
            _valueBorder = GetChild<Border>("ValueBorder");
        }

        protected override void InitializeControls()
        {
            ShowKeypad = false;

            //focus lost event
            _textValue.LostFocus += TextBoxOnLostFocus;

            // visibility
            _textValue.IsReadOnly = IsReadOnly;
            // These values are read once here; later changes to IsReadOnly, ValueTextSize or Unit
            // are not pushed to the text box by this class.
            _textValue.FontSize = ValueTextSize;
            _textValue.Padding = string.IsNullOrEmpty(Unit) ? UCCommonDef.UCKeyValueCommon.DEFAULT_TEXTBOX_PADDING : UnitPadding;

            if (string.IsNullOrEmpty(KeyText))
            {
                // With no key text, the key width becomes zero and its border is hidden, so the
                // value fills the control.
                KeyTextWidth = "0px";
                _borderKey.Visibility = Visibility.Collapsed;
            }

            // show button
            if (ShowKeypad && !IsReadOnly)
            {
                _buttonMouse.Visibility = Visibility.Visible;
                _buttonMouse.Click += Button_Click;
                _buttonMouse.Content = (System.Windows.Controls.Image)FindResource("Electronics_MouseDrawingImage");
            }
            else
            {
                _buttonMouse.Visibility = Visibility.Collapsed;
            }

            //Unit
            if (String.IsNullOrEmpty(Unit))
            {
                _textUnit.Visibility = Visibility.Collapsed;
            }

            _valueBorder.PreviewMouseLeftButtonDown += Text_PreviewMouseLeftButtonDown;

            if (SetMinimum || SetMaximum)
            {
                // The range text is built only here, so it reflects the bounds as they stood when
                // the template was applied.
                UpdateTooltipRange();

                //Tooltip range
                _tooltipRange.Visibility = Visibility.Visible;
                _tooltipRange.Content = _rangeStr;
            }
        }

        /// <summary>
        /// The text may contain group separators from the "N" format; the current-culture parse
        /// accepts them, and text that fails to parse becomes 0 before clamping.
        /// </summary>
        private void TextBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            var value = ParseString2Decimal(_textValue.Text);
            CoerceValue2Bounds(ref value);
            Value = value;
        }

        /// <summary>
        /// Both formats take their digit count from Culture; "N" adds group separators, e.g. 1234.5
        /// with 2 places gives "1,234.50" in an English culture against "1234.50" for "F". The null
        /// checks cover coercion that runs before the template is applied.
        /// </summary>
        protected override void ChangeThousandSeparator(decimal value)
        {
            if (ThousandSeparator)
            {
                if (_textValue != null)
                {
                    _textValue.Text = value.ToString("N", Culture);
                }
            }
            else
            {
                if (_textValue != null)
                {
                    _textValue.Text = value.ToString("F", Culture);
                }
            }
        }

        protected override void KeyTextChanged(string newValue)
        {
            // Gives the key column a star share of space once non-empty key text arrives; it does
            // nothing before the template is applied or when the text is cleared.
            if (!String.IsNullOrEmpty(newValue) && _gridParent != null)
            {
                _gridParent.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            }
        }

        protected override void KeyTextFGColorChanged(System.Windows.Media.Brush brush)
        {
            if (_textKey != null)
            {
                _textKey.Foreground = brush;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ShowWinCalculator(_textValue);
        }

        private void Text_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadOnly)
            {
                return;
            }

            // Marking the tunnelling event handled keeps the press from reaching the inner text
            // box as a normal click; read-only controls return first and keep normal handling.
            e.Handled = true;
            ShowWinCalculator(_textValue);
        }

        protected void ShowWinCalculator(TextBox text)
        {
            var parent = Window.GetWindow(this);

            // Value goes in the current culture, whose decimal separator the dialog types and
            // parses.
            var winCalculator = new WinCalculator
            {
                Foreground = System.Windows.Media.Brushes.White,
                DecimalPlaces = DecimalPlaces,
                IsAllowMinus = true,
                Unit = Unit,
                Value = Value.ToString(),
                Owner = parent,
                ResultCallback = CalcWindowResult,
                TextRange = this._rangeStr
            };

            // ShowDialog blocks until the dialog closes; the result comes back through
            // CalcWindowResult.
            winCalculator.SetWindowControl(parent, text);
            winCalculator.ShowDialog();
        }

        /// <summary>
        /// Takes the same parse, clamp and assign path as focus loss: text that fails to parse
        /// becomes 0, and the result is then clamped into [Minimum, Maximum].
        /// </summary>
        private void CalcWindowResult(string strValue)
        {
            decimal retValue = ParseString2Decimal(strValue);
            CoerceValue2Bounds(ref retValue);
            Value = retValue;
        }

        /// <summary>
        /// Example: with Minimum 0 and Maximum 100, -5 becomes 0 and 250 becomes 100; values inside
        /// the range are unchanged.
        /// </summary>
        private void CoerceValue2Bounds(ref decimal value)
        {
            if (value < Minimum)
            {
                value = Minimum;
            }
            else if (value > Maximum)
            {
                value = Maximum;
            }
        }
    }
}
