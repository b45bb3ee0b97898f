/*
 * Checks and expands integer selection text made of comma-separated values or tilde-joined
 * inclusive ranges, like "2~5,9", against MinValue and MaxValue bounds that default to the full
 * int range. Validate reports the first failing slice and treats empty input as valid. Parse turns
 * matching text into sorted distinct values within bounds. SetRange copies the bounds from a
 * Range<int>.
 */
using Aurora.Api.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace AuroraUIComponent.Util
{
    public class IntRangeValidationRule : ValidationRule
    {
        public int MinValue { get; set; } = int.MinValue;
        public int MaxValue { get; set; } = int.MaxValue;
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Blank or null input passes without further checks.
            if (value == null || string.IsNullOrWhiteSpace(value.ToString())) return ValidationResult.ValidResult;
            string strVal = value.ToString();
            // Only digit runs, commas and tildes are admitted, with no spaces or signs; "1,,2" or
            // "3~" falls through to Not Supported Format.
            string pattern = @"^(\d+~\d+|\d+)(,(\d+~\d+|\d+))*$";
            if (Regex.IsMatch(strVal, pattern))
            {
                string[] slices = strVal.Split(',');
                foreach (string slice in slices)
                {
                    if (slice.Contains('~'))
                    {
                        string[] data = slice.Split('~');
                        if (data.Count() < 2) return new ValidationResult(false, "Incompleted");
                        // An all-digit end fails to parse only when it overflows int, which is
                        // reported as Incompleted. Each end is then bounds-checked on its own, so
                        // "8~2" is valid when both 2 and 8 are.
                        if (!int.TryParse(data[0], out int x)) return new ValidationResult(false, "Incompleted");
                        if (!int.TryParse(data[1], out int y)) return new ValidationResult(false, "Incompleted");
                        if (MinValue > x || MaxValue < x)
                            return new ValidationResult(false, $"Over Range (Valid : {MinValue} ~ {MaxValue})");
                        if (MinValue > y || MaxValue < y)
                            return new ValidationResult(false, $"Over Range (Valid : {MinValue} ~ {MaxValue})");
                    }
                    else
                    {
                        if (!int.TryParse(slice, out int x)) return new ValidationResult(false, "Over Integer Range");
                        // With bounds 1 and 10, "1~5,12" passes the range slice and then stops
                        // here on 12 with Over Range.
                        if (MinValue > x || MaxValue < x)
                            return new ValidationResult(false, $"Over Range (Valid : {MinValue} ~ {MaxValue})");
                    }
                }
                return ValidationResult.ValidResult;
            }
            else
            {
                return new ValidationResult(false, $"Not Supported Format [{value}]");
            }
        }
        /// <summary>
        /// Gives null for text the pattern rejects. Otherwise it expands ranges in either order,
        /// skips duplicates, out-of-bounds values and slices too large for int, and sorts
        /// ascending, so "6,1~3,2" with default bounds yields [1, 2, 3, 6].
        /// </summary>
        public List<int> Parse(string value)
        {
            string pattern = @"^(\d+~\d+|\d+)(,(\d+~\d+|\d+))*$";
            if (Regex.IsMatch(value, pattern))
            {
                string[] slices = value.Split(',');
                List<int> result = new List<int>();
                foreach (string slice in slices)
                {
                    if (slice.Contains('~'))
                    {
                        string[] data = slice.Split('~');
                        if (data.Count() >= 2)
                        {
                            if (int.TryParse(data[0], out int x))
                            {
                                if (int.TryParse(data[1], out int y))
                                {
                                    // A long counter lets the loop end when the larger end equals
                                    // int.MaxValue, where an int counter would wrap around.
                                    for (long f = Math.Min(x, y); f <= Math.Max(x, y); ++f)
                                    {
                                        if (!result.Contains((int)f))
                                        {
                                            if (MinValue > f || MaxValue < f) continue;
                                            result.Add((int)f);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (int.TryParse(slice, out int x))
                        {
                            if (!result.Contains(x))
                            {
                                if (MinValue > x || MaxValue < x) continue;
                                result.Add(x);
                            }
                        }
                    }
                }
                result.Sort();
                return result;
            }
            return null;
        }
        /// <summary>
        /// A null range keeps the current bounds. Unlike the two-argument SetRange of
        /// DoubleRangeValidationRule, the bounds are taken as given without reordering.
        /// </summary>
        public void SetRange(Range<int> range)
        {
            if (range != null)
            {
                MinValue = range.Min;
                MaxValue = range.Max;
            }
        }
    }
}
