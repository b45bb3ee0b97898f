/*
 * Keeps a bindable list of dots, each a centre point with a radius and an optional brush, and lets
 * the whole set be moved or measured as one. DotPattern.Shift hands the same offset to every Dot.
 * GetMinMax spans only the dot centres, so the radius never widens the box. With no dots,
 * GetMinMax returns the base result: false with all bounds zero.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Ink;
using Point = System.Windows.Point;

namespace AuroraUIComponent.UserControls
{
    public class DotPattern : IPattern
    {
        private ObservableCollection<Dot> _Entities = new ObservableCollection<Dot>();
        public ObservableCollection<Dot> Entities
        {
            get { return _Entities; }
            set { SetProperty(ref _Entities, value); }
        }
        public DotPattern()
        {
            Entities = new ObservableCollection<Dot>();
        }
        public void Clear() { Entities.Clear(); }
        public override void Shift(double x, double y)
        {
            foreach (Dot dot in Entities) dot.Shift(x, y);
        }

        public override bool GetMinMax(out double minX, out double maxX, out double minY, out double maxY)
        {
            if (Entities.Count == 0)
                return base.GetMinMax(out minX, out maxX, out minY, out maxY);
            // Both ends of each range start at the first centre, so a single dot gives a zero-size
            // box at that point; for example, (3,4) yields X 3..3 and Y 4..4.
            minX = maxX = Entities[0].ORG_X;
            minY = maxY = Entities[0].ORG_Y;
            foreach (Dot dot in Entities)
            {
                if (minX > dot.ORG_X) minX = dot.ORG_X;
                if (minY > dot.ORG_Y) minY = dot.ORG_Y;
                if (maxX < dot.ORG_X) maxX = dot.ORG_X;
                if (maxY < dot.ORG_Y) maxY = dot.ORG_Y;
            }
            return true;
        }

        public class Dot : Aurora.View.NotifyPropertyChangedBase
        {
            private double _ORG_X = 0;
            private double _ORG_Y = 0;
            private double _RADIUS = 2;
           
            public Brush CustomBrush = null;

            public double ORG_X { get { return _ORG_X; } set { SetProperty(ref _ORG_X, value); } }
            public double ORG_Y { get { return _ORG_Y; } set { SetProperty(ref _ORG_Y, value); } }
            public double RADIUS { get { return _RADIUS; } set { SetProperty(ref _RADIUS, value); } }
            /// <summary>
            /// A non-null brush string is turned into a SolidColorBrush by ColorConverter, which
            /// throws on text it cannot parse.
            /// </summary>
            public Dot(double x, double y, double r = 2, string brush = null)
            {
                ORG_X = x;
                ORG_Y = y;
                RADIUS = r;
                if (brush != null)
                {
                    CustomBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
                }
            }
            /// <summary>
            /// This form passes radius 0, not the default of 2 that the other constructor uses.
            /// </summary>
            public Dot() : this(0, 0, 0) { }

            /// <summary>
            /// A null source is ignored. The brush reference is shared with the source rather than
            /// copied.
            /// </summary>
            public void Copy(Dot copyPattern)
            {
                if (copyPattern == null) return;
                ORG_X = copyPattern.ORG_X;
                ORG_Y = copyPattern.ORG_Y;
                RADIUS = copyPattern.RADIUS;
                CustomBrush = copyPattern.CustomBrush;
            }
            public void Shift(double x, double y)
            {
                ORG_X += x;
                ORG_Y += y;
            }
        }
    }
}
