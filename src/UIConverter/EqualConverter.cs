/*
 * Compares a bound value with a reference value and returns TrueValue on a match, FalseValue
 * otherwise, with CompareValueType choosing how both sides are coerced before the comparison. The
 * single-value Convert takes its reference from the CompareValue property. The multi-value Convert
 * takes it from values[1], compares it with values[0] and leaves the property untouched. Neither
 * direction converts back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class EqualConverter : IValueConverter, IMultiValueConverter
    {
        public object TrueValue { get; set; } = true;
        public object FalseValue { get; set; } = false;
        public object CompareValue { get; set; }
        public enum ConverterType
        {
            OBJECT,
            STRING,
            INT,
            DOUBLE, 
            FLOAT,
        };
        /// <summary>
        /// OBJECT compares with Equals and so needs matching runtime types. STRING compares
        /// ToString results. INT, DOUBLE and FLOAT run both sides through System.Convert first.
        /// </summary>
        public ConverterType CompareValueType { get; set; } = ConverterType.OBJECT;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no reference value the result is a plain bool, value == null, rather than
            // TrueValue or FalseValue.
            if (CompareValue == null)
            {
                return value == null;
            }

            switch(CompareValueType)
            {
                case ConverterType.OBJECT:
                    // Equals on boxed values is type-sensitive: a CompareValue of string "1"
                    // against an int 1 is unequal and yields FalseValue.
                    if (!CompareValue.Equals(value))
                    { 
                        return FalseValue; 
                    }
                    break;
                case ConverterType.STRING:
                    // A null value gives Equals(null), which is false, so it yields FalseValue.
                    if (!CompareValue.ToString().Equals(value?.ToString()))
                    {
                        return FalseValue;
                    }
                    break;
                case ConverterType.INT:
                    // System.Convert.ToInt32 turns null into 0 and rounds fractions to even. So
                    // with CompareValue 0 a null value matches, and 2.5 becomes 2 and matches a
                    // CompareValue of 2. A string that cannot be parsed throws.
                    if (!System.Convert.ToInt32(CompareValue).Equals(System.Convert.ToInt32(value)))
                    {
                        return FalseValue;
                    }
                    break;
                case ConverterType.DOUBLE:
                    if (!System.Convert.ToDouble(CompareValue).Equals(System.Convert.ToDouble(value)))
                    {
                        return FalseValue;
                    }
                    break;
                case ConverterType.FLOAT:
                    if (!System.Convert.ToSingle(CompareValue).Equals(System.Convert.ToSingle(value)))
                    {
                        return FalseValue;
                    }
                    break;
                // Reached only for a CompareValueType outside the five named members, and then
                // compares as OBJECT does.
                default:
                    if (!CompareValue.Equals(value))
                    {
                        return FalseValue;
                    }
                    break;
            }
            return TrueValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values throws rather than returning FalseValue.
            if (values == null || values.Length < 2)
            {
                throw new NotImplementedException();
            }
            // Unlike the single-value path, a null on either side is never a match, even when both
            // are null.
            if (values[0] == null || values[1] == null)
            {
                return FalseValue;
            }
            // A local, so the CompareValue property a single-value Convert reads stays as set.
            object compareValue = values[1];
            switch (CompareValueType)
            {
                case ConverterType.OBJECT:
                    if (!compareValue.Equals(values[0]))
                    {
                        return FalseValue;
                    }
                    break;
                case ConverterType.STRING:
                    if (!compareValue.ToString().Equals(values[0].ToString()))
                    {
                        return FalseValue;
                    }
                    break;
                case ConverterType.INT:
                    if (!System.Convert.ToInt32(compareValue).Equals(System.Convert.ToInt32(values[0])))
                    {
                        return FalseValue;
                    }
                    break;
                case ConverterType.DOUBLE:
                    if (!System.Convert.ToDouble(compareValue).Equals(System.Convert.ToDouble(values[0])))
                    {
                        return FalseValue;
                    }
                    break;
                case ConverterType.FLOAT:
                    if (!System.Convert.ToSingle(compareValue).Equals(System.Convert.ToSingle(values[0])))
                    {
                        return FalseValue;
                    }
                    break;
                default:
                    if (!compareValue.Equals(values[0]))
                    {
                        return FalseValue;
                    }
                    break;
            }
            return TrueValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
