/*
 * Turns a zero-based int into display text by adding Offset, padding it to IndexDigit digits and
 * wrapping it in Prefix and Postfix. ConvertBack strips those parts and subtracts Offset.
 */
using System;
using System.Globalization;
using System.Windows.Data;

// ViewModelから表示部分にわたす値がInt型のとき、オフセットや接頭辞、接尾辞を付与する
namespace AuroraUIComponent.UIConverter
{
    public class IndexConverter : IValueConverter
    {
        /// <summary>
        /// オフセット（デフォルト1）
        /// </summary>
        public int Offset { get; set; } = 1;

        /// <summary>
        /// 文字列の長さ（デフォルト-1）
        /// </summary>
        public int IndexDigit { get; set; } = -1;

        /// <summary>
        /// 接頭辞（デフォルト空文字）
        /// </summary>
        public string Prefix { get; set; } = string.Empty;

        /// <summary>
        /// 接尾辞（デフォルト空文字）
        /// </summary>
        public string Postfix { get; set; } = string.Empty;

        /// <summary>
        /// ソースからターゲット
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert
            int indexValue = -1;
            if (value is int) 
            {
                indexValue = (int)value;
            }
            else
            {
                try
                {
                    // Unboxing anything but an int, such as a long, a string or null, throws, and
                    // the value is then returned unchanged.
                    indexValue = (int)value;
                }
                catch (Exception)
                { 
                    return value;
                }
            }

            if (IndexDigit < 0)
            {
                return Prefix + (indexValue + Offset).ToString() + Postfix;
            }
            else
            {
                // Example: value 4, Offset 1, IndexDigit 3 and Prefix "No." give "No.005". An
                // IndexDigit of 0 means no padding.
                return Prefix + (indexValue + Offset).ToString(string.Format("D{0}", IndexDigit)) + Postfix;
            }
        }

        /// <summary>
        /// ターゲットからソース
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string targetString) 
            {
                if (!string.IsNullOrEmpty(Prefix) && targetString.Contains(Prefix))
                {
                    // Replace removes every occurrence, not only the leading one, so a Prefix that
                    // also appears inside the number text is stripped there too.
                    targetString = targetString.Replace(Prefix, string.Empty);
                }

                if (!string.IsNullOrEmpty(Postfix) && targetString.Contains(Postfix))
                {
                    targetString = targetString.Replace(Postfix, string.Empty);
                }

                // Continuing the example, "No.005" becomes "005", parses to 5 and returns 4. Text
                // that does not parse is returned as the original value.
                if (int.TryParse(targetString, out int result))
                {
                    return result - Offset;
                }
            }
            return value;
        }
    }
}
