/*
 * Validates and expands integer selection text such as "1~3,7": comma-separated single values or
 * inclusive ranges joined by a tilde, with no spaces or signs. Validate accepts empty input and
 * rejects the first value or range end that falls outside MinValue and MaxValue. Parse returns the
 * selected values instead and quietly drops those that are out of bounds.
 */
using Aurora.Api.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace AuroraUIComponent.Util
{
    public class IntRangeParsingValidationRule : ValidationRule
    {
        public int MinValue { get; set; } = int.MinValue;
        public int MaxValue { get; set; } = int.MaxValue;
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Null or blank input counts as valid, so an empty field is accepted.
            if (value == null || string.IsNullOrWhiteSpace(value.ToString())) return ValidationResult.ValidResult;
            string strVal = value.ToString();
            // Digits only, so "-1" or "1, 2" fails here with Not Supported Format.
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
                        // Each range end is checked on its own, so a reversed range such as "9~3"
                        // passes if both ends lie in bounds. An end too long for int gives
                        // Incompleted.
                        if (!int.TryParse(data[0], out int x)) return new ValidationResult(false, "Incompleted");
                        if (!int.TryParse(data[1], out int y)) return new ValidationResult(false, "Incompleted");
                        if (MinValue > x || MaxValue < x)
                            return new ValidationResult(false, $"Over Range (Valid : {MinValue} ~ {MaxValue})");
                        if (MinValue > y || MaxValue < y)
                            return new ValidationResult(false, $"Over Range (Valid : {MinValue} ~ {MaxValue})");
                    }
                    else
                    {
                        // Digits that passed the pattern fail to parse only by exceeding int,
                        // hence this message.
                        if (!int.TryParse(slice, out int x)) return new ValidationResult(false, "Over Integer Range");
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
        /// Returns null when the text does not match the pattern, including an empty string.
        /// Otherwise it returns a sorted list without duplicates, dropping out-of-bounds values and
        /// any slice too long for int. With bounds 1 and 5, "7,2~4,3" gives [2, 3, 4].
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
                                    // Walks from the smaller end to the larger, so "5~3" yields 3,
                                    // 4 and 5. The long counter keeps the loop from wrapping when
                                    // the upper end is int.MaxValue.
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
    }
}
