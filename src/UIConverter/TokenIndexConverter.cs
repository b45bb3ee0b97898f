/*
 * Fills numbered placeholders "{0}", "{1}" and so on in a bound string with the
 * ConverterParameter. ConvertBack turns those parameter texts back into placeholders.
 */
using System;
using System.Windows.Data;

namespace AuroraUIComponent.UIConverter
{
    public class TokenIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                string v_String = value as string;

                if (parameter is string[])
                {
                    string[] par = (string[])parameter;
                    // Replacements run in index order, so "{0} of {1}" with {"3","5"} gives "3 of
                    // 5". A "{1}" inside par[0] is itself replaced by par[1] afterwards.
                    for (int i = 0; i < par.Length; i++)
                    {
                        string token = "{" + i.ToString() + "}";
                        v_String = v_String.Replace(token, par[i]);
                    }
                }
                else
                {
                    string par = parameter as string;
                    if (par != null)
                    {
                        // A single string parameter is element 0: it fills {0} only.
                        v_String = v_String.Replace("{0}", par);
                    }
                }

                return v_String;
            }
            // Non-string values, null included, pass through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                string v_String = value as string;

                string[] par = parameter as string[];
                if (par != null)
                {
                    for (int i = 0; i < par.Length; i++)
                    {
                        string token = "{" + i.ToString() + "}";
                        // Every occurrence of a parameter text becomes its token, so with
                        // {"3","5"} the text "3 of 35" turns back into "{0} of {0}{1}".
                        v_String = v_String.Replace(par[i], token);
                    }

                    return v_String;
                }
            }
            // A single string parameter is not handled here, so the value comes back unchanged.
            return value;
        }
    }
}
