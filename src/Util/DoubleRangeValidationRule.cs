/*
 * Checks that bound text parses as a number within inclusive MinValue and MaxValue bounds, which
 * default to the full double range.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Aurora.Api.Devices;

namespace AuroraUIComponent.Util
{
    public class DoubleRangeValidationRule : ValidationRule
    {
        public double MinValue { get; set; } = double.MinValue;
        public double MaxValue { get; set; } = double.MaxValue;

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string strVal = value.ToString();
            double realVal = 0.0;
            // Tries int first, then double; with bounds 0 and 10, "10.5" fails the int parse,
            // becomes 10.5 and is rejected as over range.
            if (!int.TryParse(strVal, out int iVal))
            {
                if (!double.TryParse(strVal, out double dVal)) return new ValidationResult(false, "Cannot Parse to Double");
                realVal = dVal;
            }
            else realVal = iVal;


            if (MinValue > realVal || MaxValue < realVal)
                return new ValidationResult(false, $"Over Range (Valid : {MinValue} ~ {MaxValue})");
            return ValidationResult.ValidResult;
        }
        /// <summary>
        /// A null range keeps the current bounds.
        /// </summary>
        public void SetRange(Range<double> range)
        {
            if (range != null)
            {
                MinValue = range.Min;
                MaxValue = range.Max;
            }
        }

        /// <summary>
        /// Orders the arguments, so SetRange(5, 1) sets the bounds to 1 and 5.
        /// </summary>
        public void SetRange(double min, double max)
        {
            MinValue = Math.Min(min, max);
            MaxValue = Math.Max(min, max);
        }
    }
}
