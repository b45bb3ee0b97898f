/*
 * Tests whether a value lies between a low and a high bound and returns TrueValue or FalseValue.
 * Both public Convert methods end in the private Convert. The single-value one uses the bound
 * properties as set. The multi-value one first writes values[1] and values[2] into CompareValueLow
 * and CompareValueHigh, so those bounds stay on the instance for later single-value calls.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class InRangeConverter : IValueConverter, IMultiValueConverter
    {
        public enum ConverterType
        {
            INT,
            DOUBLE,
            FLOAT,
        };

        public object TrueValue { get; set; } = true;
        public object FalseValue { get; set; } = false;
        /// <summary>
        /// A null bound leaves that side open, and IncludeLowEq and IncludeHighEq choose &lt;= or
        /// &lt; at each end.
        /// </summary>
        public object CompareValueLow { get; set; }
        public object CompareValueHigh { get; set; }
        public bool IncludeLowEq { get; set; } = true;
        public bool IncludeHighEq { get; set; } = true;
        public ConverterType CompareValueType { get; set; } = ConverterType.DOUBLE;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value);
        }

        private object Convert(object value)
        {
            // At least one bound is required; with both null the call throws.
            if (CompareValueLow == null && CompareValueHigh == null)
            {
                throw new NotImplementedException();
            }

            bool inRange = true;
            switch (CompareValueType)
            {
                case ConverterType.INT:
                    // The || short-circuit skips conversion of a null bound, and & joins the two
                    // ends. Example with low 0, high 10, IncludeHighEq false: value 10 fails 10 >
                    // 10 and gives FalseValue, while value 0 passes 0 <= 0. A null value converts
                    // to 0.
                    inRange = (CompareValueLow == null || (IncludeLowEq ? (System.Convert.ToInt32(CompareValueLow) <= System.Convert.ToInt32(value)) : (System.Convert.ToInt32(CompareValueLow) < System.Convert.ToInt32(value)))) &
                        (CompareValueHigh == null || (IncludeHighEq ? (System.Convert.ToInt32(CompareValueHigh) >= System.Convert.ToInt32(value)) : (System.Convert.ToInt32(CompareValueHigh) > System.Convert.ToInt32(value))));
                    break;
                case ConverterType.DOUBLE:
                    inRange = (CompareValueLow == null || (IncludeLowEq ? (System.Convert.ToDouble(CompareValueLow) <= System.Convert.ToDouble(value)) : (System.Convert.ToDouble(CompareValueLow) < System.Convert.ToDouble(value)))) &
                        (CompareValueHigh == null || (IncludeHighEq ? (System.Convert.ToDouble(CompareValueHigh) >= System.Convert.ToDouble(value)) : (System.Convert.ToDouble(CompareValueHigh) > System.Convert.ToDouble(value))));
                    break;
                case ConverterType.FLOAT:
                    inRange = (CompareValueLow == null || (IncludeLowEq ? (System.Convert.ToSingle(CompareValueLow) <= System.Convert.ToSingle(value)) : (System.Convert.ToSingle(CompareValueLow) < System.Convert.ToSingle(value)))) &
                        (CompareValueHigh == null || (IncludeHighEq ? (System.Convert.ToSingle(CompareValueHigh) >= System.Convert.ToSingle(value)) : (System.Convert.ToSingle(CompareValueHigh) > System.Convert.ToSingle(value))));
                    break;
                // Reached only for a CompareValueType outside INT, DOUBLE and FLOAT.
                default:
                    throw new NotImplementedException();
            }
            if (!inRange)
            { 
                return FalseValue;
            }
            return TrueValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects value, low bound and high bound in that order; fewer than three throws.
            if (values == null || values.Length < 3)
            {
                throw new NotImplementedException();
            }

            // If both values[1] and values[2] are null, the private Convert throws.
            CompareValueLow = values[1];
            CompareValueHigh = values[2];
            return Convert(values[0]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
