/*
 * Holds a bindable list of cross markers, each defined by a centre and half-lengths along X and Y,
 * and moves or measures them as one group. CrossPattern passes Shift on to every Cross and merges
 * the extent of each cross into one bounding box in GetMinMax. An empty list falls back to the
 * base result, which is false with all bounds zero. Each Cross stores its numeric fields through
 * SetProperty, while its brush is a plain field built once from a colour string.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace AuroraUIComponent.UserControls
{
    public class CrossPattern : IPattern
    {
        private ObservableCollection<Cross> _Entities = new ObservableCollection<Cross>();
        public ObservableCollection<Cross> Entities
        {
            get { return _Entities; }
            set { SetProperty(ref _Entities, value); }
        }
        public CrossPattern()
        {
            Entities = new ObservableCollection<Cross>();
        }
        public void Clear() { Entities.Clear(); }
        public override void Shift(double x, double y)
        {
            foreach (Cross cross in Entities) cross.Shift(x, y);
        }

        public override bool GetMinMax(out double minX, out double maxX, out double minY, out double maxY)
        {
            if (Entities.Count == 0)
                return base.GetMinMax(out minX, out maxX, out minY, out maxY);
            // Seeding from the first cross rather than from zero keeps the bounds correct when
            // every cross lies away from the origin; the loop then revisits that first item
            // without effect.
            minX = Entities[0].GetMinX();
            maxX = Entities[0].GetMaxX();
            minY = Entities[0].GetMinY();
            maxY = Entities[0].GetMaxY();
            foreach (Cross cross in Entities)
            {
                if (minX > cross.GetMinX()) minX = cross.GetMinX();
                if (minY > cross.GetMinY()) minY = cross.GetMinY();
                if (maxX < cross.GetMaxX()) maxX = cross.GetMaxX();
                if (maxY < cross.GetMaxY()) maxY = cross.GetMaxY();
            }
            return true;
        }


        public class Cross : Aurora.View.NotifyPropertyChangedBase
        {
            private double _CENTER_X = 0;
            private double _CENTER_Y = 0;
            private double _LENGTH_X = 0;
            private double _LENGTH_Y = 0;
            private double _DASH = 0;

 
            public Brush CustomBrush = null;

            public double CENTER_X { get { return _CENTER_X; } set { SetProperty(ref _CENTER_X, value); } }
            public double CENTER_Y { get { return _CENTER_Y; } set { SetProperty(ref _CENTER_Y, value); } }
            public double LENGTH_X { get { return _LENGTH_X; } set { SetProperty(ref _LENGTH_X, value); } }
            public double LENGTH_Y { get { return _LENGTH_Y; } set { SetProperty(ref _LENGTH_Y, value); } }
            public double DASH { get { return _DASH; } set { SetProperty(ref _DASH, value); } }
            /// <summary>
            /// lengthX and lengthY are half-lengths, so the arms reach that far on both sides of
            /// the centre. A non-null brush string is parsed by ColorConverter, which throws on an
            /// unrecognised colour; null leaves CustomBrush null.
            /// </summary>
            public Cross(double centerX, double centerY, double lengthX = 10, double lengthY = 10, double dash=-1, string brush = null)
            {
                CENTER_X = centerX;
                CENTER_Y = centerY;
                LENGTH_X = lengthX;
                LENGTH_Y = lengthY;
                DASH = dash;
                if (brush != null)
                {
                    CustomBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
                }
            }
            /// <summary>
            /// The main constructor defaults to arms of 10, but this form gives zero-length arms;
            /// DASH gets -1 from the default argument.
            /// </summary>
            public Cross() : this(0, 0, 0, 0) { }
            /// <summary>
            /// Math.Abs makes a negative length span the same range as a positive one: centre 5
            /// with LENGTH_X of -10 or 10 gives X from -5 to 15.
            /// </summary>
            public double GetMinX() { return CENTER_X - Math.Abs(LENGTH_X); }
            public double GetMaxX() { return CENTER_X + Math.Abs(LENGTH_X); }
            public double GetMinY() { return CENTER_Y - Math.Abs(LENGTH_Y); }
            public double GetMaxY() { return CENTER_Y + Math.Abs(LENGTH_Y); }

            /// <summary>
            /// A null source is ignored. The brush reference is shared with the source, not cloned.
            /// </summary>
            public void Copy(Cross copyPattern)
            {
                if (copyPattern == null) return;
                CENTER_X = copyPattern.CENTER_X;
                CENTER_Y = copyPattern.CENTER_Y;
                LENGTH_X = copyPattern.LENGTH_X;
                LENGTH_Y = copyPattern.LENGTH_Y;
                DASH = copyPattern.DASH;
                CustomBrush = copyPattern.CustomBrush;
            }

            /// <summary>
            /// Only the centre moves; the lengths and DASH keep their values.
            /// </summary>
            public void Shift(double x, double y)
            {
                CENTER_X += x;
                CENTER_Y += y;
            }

        }
    }
}
