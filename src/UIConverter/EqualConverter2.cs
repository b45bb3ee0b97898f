/*
 * Reports whether the first two bound values are equal, returning a plain bool rather than
 * configurable values. Each typed block matches only when both values have the same runtime type
 * among string, double, float, int and bool. So int 1 against double 1.0, or any null, falls
 * through to false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class EqualConverter2 : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values throws rather than returning false.
            if (values == null || values.Length < 2)
            {
                throw new NotImplementedException();
            }

            // 文字列
            if (values[0] is string string1)
            {
                if (values[1] is string string2)
                {
                    if (string1 == string2)
                    {
                        return true;
                    }
                }
            }

            // 数値 double
            if (values[0] is double double1)
            {
                if (values[1] is double double2)
                {
                    // NaN never equals NaN under ==, so two NaN values give false.
                    if (double1 == double2)
                    {
                        return true;
                    }
                }
            }

            // 数値 float
            if (values[0] is float float1)
            {
                if (values[1] is float float2)
                {
                    if (float1 == float2)
                    {
                        return true;
                    }
                }
            }

            // 数値 int
            if (values[0] is int int1)
            {
                if (values[1] is int int2)
                {
                    if (int1 == int2)
                    {
                        return true;
                    }
                }
            }

            // 論理
            if (values[0] is bool bool1)
            {
                if (values[1] is bool bool2)
                {
                    if (bool1 == bool2)
                    {
                        return true;
                    }
                }
            }

            // Reached on a type mismatch, on unequal values, or on a type outside the five checked
            // ones, such as long or decimal.
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
