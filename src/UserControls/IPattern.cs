/*
 * Base for the pattern types, holding an IsEnabled flag and default GetMinMax and Shift members
 * that subclasses override. A GetMinMax result of false with all four bounds zero means there is
 * nothing to measure.
 */
using System.Windows;
using Point = System.Windows.Point;

namespace AuroraUIComponent.UserControls
{
    public class IPattern : Aurora.View.NotifyPropertyChangedBase
    {

        private bool _IsEnabled = true;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { SetProperty(ref _IsEnabled, value); }
        }

        public virtual bool GetMinMax(out double minX, out double maxX, out double minY, out double maxY)
        {
            minX = 0; maxX = 0; minY = 0; maxY = 0;
            return false;
        }

        public virtual void Shift(double x, double y) { }
    }
}
