/*
 * Hiding CompareValue keeps the base one null, so the inherited Convert returns value == null.
 */
using System.Windows;

namespace AuroraUIComponent.UIConverter
{
    public class NullCheckConverter : EqualConverter
    {
        public new object CompareValue { get; set; }
    }
}
