/*
 * Abstract base for numeric key/value controls that hold a decimal Value and keep it within limits
 * through coercion. Each set of Value passes through CoerceValueCallback. That callback applies
 * derived bounds, truncates surplus fraction digits to DecimalPlaces, and calls the derived
 * ChangeThousandSeparator hook. Changing DecimalPlaces or ThousandSeparator re-runs that coercion
 * through InvalidateProperty. ShowNumberKeypad opens a WinCalculator beside a text box and writes
 * the confirmed result back into Value.
 */
using System;
using System.Linq;
using AuroraUIComponent.UserControls.Dialog;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace AuroraUIComponent.UserControls.KeyValueBase
{
    public abstract class UCKeyValueNumber : UCKeyValueBase
    {
        /// <summary>
        /// Defaults to zero and binds two-way. Every value, including one coming from a binding,
        /// goes through CoerceValueCallback.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(decimal), typeof(UCKeyValueNumber), new FrameworkPropertyMetadata(decimal.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, coerceValueCallback: CoerceValueCallback));

        /// <summary>
        /// Coerced into 0..28; 28 is the largest scale a decimal can hold.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register(nameof(DecimalPlaces), typeof(int), typeof(UCKeyValueNumber), new PropertyMetadata(0, OnDecimalPlacesChanged, CoerceDecimalPlacesCallback));

        /// <summary>
        /// The callback only invalidates Value, so the derived hook sees the separator change
        /// during re-coercion.
        /// </summary>
        public static readonly DependencyProperty ThousandSeparatorProperty = DependencyProperty.Register(nameof(ThousandSeparator), typeof(bool), typeof(UCKeyValueNumber), new PropertyMetadata(false, OnIsThousandSeperatorVisibleChanged));

        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register(nameof(Unit), typeof(string), typeof(UCKeyValueNumber), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ShowKeypadProperty = DependencyProperty.Register(nameof(ShowKeypad), typeof(bool), typeof(UCKeyValueNumber), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// A per-instance clone of the current culture. Changing its NumberDecimalDigits does not
        /// affect other controls or the thread culture.
        /// </summary>
        protected readonly CultureInfo Culture;

        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Truncates rather than rounds. With DecimalPlaces 2, 1.2345 gives the string "1.2345"
        /// with 4 places, cut length 6 - (4 - 2) = 4, so the result is 1.23; -1.239 becomes -1.23.
        /// </summary>
        protected static object CoerceValueCallback(DependencyObject d, object baseValue)
        {
            UCKeyValueNumber owner = (UCKeyValueNumber)d;
            decimal value = (decimal)baseValue;

            owner.CoerceValue2Bounds(ref value);

            // decimal.ToString keeps the scale, so 1.500m counts 3 places and becomes 1.50 when
            // DecimalPlaces is 2.
            string valueString = value.ToString(owner.Culture);
            int decimalPlaces = owner.GetDecimalPlacesCount(valueString);

            if (decimalPlaces > owner.DecimalPlaces)
            {
                value = owner.TruncateValue(valueString, decimalPlaces);
            }

            // The hook runs inside coercion with the final value, before the property system
            // stores it.
            owner.ChangeThousandSeparator(value);

            return value;
        }

        private static object CoerceDecimalPlacesCallback(DependencyObject d, object baseValue)
        {
            int decimalPlaces = (int)baseValue;

            if (decimalPlaces < 0)
            {
                decimalPlaces = 0;
            }
            else if (decimalPlaces > 28)
            {
                decimalPlaces = 28;
            }

            return decimalPlaces;
        }

        public int DecimalPlaces
        {
            get => (int)GetValue(DecimalPlacesProperty);
            set => SetValue(DecimalPlacesProperty, value);
        }

        /// <summary>
        /// Lowering places from 3 to 1 re-coerces 1.234 to 1.2. Raising them afterwards does not
        /// restore the dropped digits.
        /// </summary>
        private static void OnDecimalPlacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (UCKeyValueNumber)d;
            int decimalPlaces = (int)e.NewValue;

            owner.Culture.NumberFormat.NumberDecimalDigits = decimalPlaces;

            owner.InvalidateProperty(ValueProperty);
        }

        public bool ThousandSeparator
        {
            get => (bool)GetValue(ThousandSeparatorProperty);
            set => SetValue(ThousandSeparatorProperty, value);
        }

        private static void OnIsThousandSeperatorVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (UCKeyValueNumber)d;

            owner.InvalidateProperty(ValueProperty);
        }

        public string Unit
        {
            get => GetValue(UnitProperty) as string;
            set => SetValue(UnitProperty, value);
        }

        public bool ShowKeypad
        {
            get => (bool)GetValue(ShowKeypadProperty);
            set => SetValue(ShowKeypadProperty, value);
        }

        public UCKeyValueNumber()
        {
            // DecimalPlaces still holds its default 0 here, because object initialisers and
            // bindings run after the constructor.
            Culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            Culture.NumberFormat.NumberDecimalDigits = DecimalPlaces;
        }

        /// <summary>
        /// Counts the characters after the first decimal separator: "12" gives 0 and "3.140" gives
        /// 3.
        /// </summary>
        public int GetDecimalPlacesCount(string valueString) => valueString.SkipWhile(c => c.ToString(Culture) != Culture.NumberFormat.NumberDecimalSeparator).Skip(1).Count();

        private decimal TruncateValue(string valueString, int decimalPlaces)
        {
            // Drops exactly the surplus digits from the end of the string, then parses the rest
            // with the same Culture.
            int cutLength = valueString.Length - (decimalPlaces - DecimalPlaces);
            return decimal.Parse(valueString.Substring(0, cutLength), Culture);
        }


        protected void ShowNumberKeypad(TextBox text)
        {
            WinCalculator wn;

            // Set in the initialiser after WinCalculator's constructor has built its controls,
            // which the DecimalPlaces and IsAllowMinus setters need. Value is passed as
            // current-culture text.
            wn = new WinCalculator
            {
                DecimalPlaces = DecimalPlaces,
                IsAllowMinus = true,
                Unit = Unit,
                Value = Value.ToString(),
                Owner = Window.GetWindow(this),
                ResultCallback = KBDWindowResult
            };
            // Placement needs the owner window and the text box, and it runs before Show. Show is
            // modeless, so the result arrives later through KBDWindowResult.
            wn.SetWindowControl(Window.GetWindow(this), text);
            wn.Show();
        }

        private void KBDWindowResult(string strValue)
        {
            // Parses with the current culture; the assignment goes through coercion, so the result
            // is bounded and truncated to DecimalPlaces.
            Value = Convert.ToDecimal(strValue);
        }

        protected abstract void ChangeThousandSeparator(decimal value);

        /// <summary>
        /// Does nothing by default; subclasses clamp value in place.
        /// </summary>
        protected virtual void CoerceValue2Bounds(ref decimal value)
        {
        }

        protected decimal ParseString2Decimal(string source)
        {
            decimal res;
            // A failed parse leaves res at zero, so unparsable text yields 0. This overload uses
            // the current culture, not Culture.
            decimal.TryParse(source, out res);
            return res;
        }
    }
}
