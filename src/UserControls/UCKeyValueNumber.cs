/*
 * Adds a decimal Value with precision handling to the key/value base. Every assignment of Value
 * goes through the coerce callback into CoerceValueAndUpdate, which cuts surplus fraction digits
 * and hands the result to the abstract ChangeThousandSeparator so the subclass can redraw its
 * text. Changing DecimalPlaces or ThousandSeparator invalidates Value, which runs that coercion
 * again. A per-instance clone of the current culture carries the digit count used for formatting
 * and truncation.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;


namespace AuroraUIComponent.UserControls
{
    public abstract class UCKeyValueNumber<TSubClass> : UCKeyValueBase<TSubClass>
    {
        /// <summary>
        /// Cloned in the constructor because CurrentCulture is read-only; its NumberDecimalDigits
        /// follows DecimalPlaces.
        /// </summary>
        protected readonly CultureInfo Culture;

        #region Dependency Properties

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal), typeof(UCKeyValueNumber<TSubClass>),
                new FrameworkPropertyMetadata(decimal.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, CoerceValueCallback));

        private static object CoerceValueCallback(DependencyObject d, object baseValue)
        {
            var control = (UCKeyValueNumber<TSubClass>)d;
            var newValue = (decimal)baseValue;
            return control.CoerceValueAndUpdate(newValue);
        }

        /// <summary>
        /// Example with a "." separator and DecimalPlaces 1: 12.345 formats as "12.345", has 3
        /// fraction digits and is cut to 12.3; digits are dropped, not rounded. OnApplyTemplate
        /// also calls this and ignores the return value, using it only to refresh the text.
        /// </summary>
        protected decimal CoerceValueAndUpdate(decimal value)
        {
            CoerceValue2Bounds(ref value);
            var valueString = value.ToString(Culture);
            var decimalPlacesCount = GetDecimalPlacesCount(valueString);

            if (decimalPlacesCount > DecimalPlaces)
            {
                value = TruncateValue(valueString, decimalPlacesCount);
            }

            ChangeThousandSeparator(value);
            return value;
        }

        protected abstract void ChangeThousandSeparator(decimal value);

        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register(nameof(DecimalPlaces), typeof(int), typeof(UCKeyValueNumber<TSubClass>),
                new PropertyMetadata(0, OnDecimalPlacesChanged, CoerceDecimalPlacesCallback));

        /// <summary>
        /// Clamps to 0..28, the largest scale a decimal can hold.
        /// </summary>
        private static object CoerceDecimalPlacesCallback(DependencyObject d, object baseValue)
        {
            int newValue = (int)baseValue;
            if (newValue < 0)
            {
                newValue = 0;
            }
            else if (newValue > 28)
            {
                newValue = 28;
            }

            return newValue;
        }

        public int DecimalPlaces
        {
            get => (int) GetValue(DecimalPlacesProperty);
            set => SetValue(DecimalPlacesProperty, value);
        }

        private static void OnDecimalPlacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // force value coercion for the new decimal places value
            var control = (UCKeyValueNumber<TSubClass>) d;
            var newValue = (int) e.NewValue;
            // Neither the "N" nor the "F" format gives an explicit precision, so this digit count
            // decides what they print; invalidating Value then runs coercion again so truncation
            // and text follow the new count.
            control.Culture.NumberFormat.NumberDecimalDigits = newValue;
            control.InvalidateProperty(ValueProperty);
        }

        public static readonly DependencyProperty ThousandSeparatorProperty =
            DependencyProperty.Register(nameof(ThousandSeparator), typeof(bool), typeof(UCKeyValueNumber<TSubClass>),
                new PropertyMetadata(false, OnIsThousandSeperatorVisibleChanged));

        public bool ThousandSeparator
        {
            get => (bool)GetValue(ThousandSeparatorProperty);
            set => SetValue(ThousandSeparatorProperty, value);
        }

        private static void OnIsThousandSeperatorVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (UCKeyValueNumber<TSubClass>)d;
            // Invalidating Value runs coercion again, which rewrites the text with or without
            // group separators.
            control.InvalidateProperty(ValueProperty);
        }

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register(
                "Unit",
                typeof(string),
                typeof(UCKeyValueNumber<TSubClass>),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public String Unit
        {
            get => (String)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        public static readonly DependencyProperty ShowKeypadProperty =
            DependencyProperty.Register(
                "ShowKeypad",
                typeof(bool),
                typeof(UCKeyValueNumber<TSubClass>),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool ShowKeypad
        {
            get => (bool)GetValue(ShowKeypadProperty);
            set => SetValue(ShowKeypadProperty, value);
        }

        #endregion

        public UCKeyValueNumber()
        {
            Culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            // The constructor runs before any DecimalPlaces set in XAML, so this starts from the
            // default 0; OnDecimalPlacesChanged updates it afterwards.
            Culture.NumberFormat.NumberDecimalDigits = DecimalPlaces;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // when templates change force a value change callback, for example will initialize the text box control
            CoerceValueAndUpdate(Value);
        }

        /// <summary>
        /// Counts the characters after the first decimal separator: "12.345" gives 3, and a string
        /// with no separator gives 0.
        /// </summary>
        public int GetDecimalPlacesCount(String valueString)
        {
            return valueString.SkipWhile(c => c.ToString(Culture) != Culture.NumberFormat.NumberDecimalSeparator)
                .Skip(1).Count();
        }

        /// <summary>
        /// Drops the surplus digits from the end of the string: for "12.345" with 3 digits and
        /// DecimalPlaces 1, endIndex is 6 - 2 = 4, giving "12.3".
        /// </summary>
        private decimal TruncateValue(String valueString, int decimalPlaces)
        {
            var endIndex = valueString.Length - (decimalPlaces - DecimalPlaces);
            return decimal.Parse(valueString.Substring(0, endIndex), Culture);
        }

        private void KBDWindowResult(string strValue)
        {
            Value = Convert.ToDecimal(strValue);
        }

        private void CoerceValue2Bounds(ref decimal value)
        {
        }

        /// <summary>
        /// Parses with the thread's current culture, not the Culture field; text that fails to
        /// parse yields 0.
        /// </summary>
        protected decimal ParseString2Decimal(String source)
        {
            decimal retValue = 0;
            decimal.TryParse(source, out retValue);
            return retValue;
        }
    }
}
