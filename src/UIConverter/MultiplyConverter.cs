/*
 * Scales a numeric value by Multiply for display and divides by it on the way back, returning a
 * double for double, decimal or int input.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class MultiplyConverter : IValueConverter
    {
        /// <summary>
        /// 変数指定
        /// </summary>
        public double Multiply { get; set; } = 1.0;

        /// <summary>
        /// Any other type, such as float, long, string or null, gives a boxed int 0, not a double
        /// 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // キャスト
            if (value is double)
            {
                double doubleValue = (double)value;
                // Example: Multiply 100 turns 0.25 into 25.0, and ConvertBack turns 25 back into
                // 0.25.
                return doubleValue * Multiply;
            }
            else if (value is decimal)
            {
                decimal decimalValue = (decimal)value;
                return System.Convert.ToDouble(decimalValue) * Multiply;
            }
            else if (value is int)
            {
                int intValue = (int)value;
                return intValue * Multiply;
            }

            // 何れでもない
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ゼロで除算されるのを防ぐ
            if (Multiply == 0)
            {
                // The same boxed int 0 is returned for every input while Multiply is 0.
                return 0;
            }

            // キャスト
            if (value is double)
            {
                double doubleValue = (double)value;
                return doubleValue / Multiply;
            }
            else if (value is decimal)
            {
                decimal decimalValue = (decimal)value;
                return System.Convert.ToDouble(decimalValue) / Multiply;
            }
            else if (value is int)
            {
                int intValue = (int)value;
                // Dividing by the double Multiply keeps the fraction, so int 5 with Multiply 2
                // gives 2.5.
                return intValue / Multiply;
            }

            // 何れでもない
            return 0;
        }
    }
}
