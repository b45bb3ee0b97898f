/*
 * Collects straight line segments, each stored as start and end coordinates with an optional
 * brush, so they can be moved and measured as one group. LinePattern.Shift moves both endpoints of
 * every Line by the same offset, which keeps lengths and directions the same. GetMinMax puts both
 * endpoints of every segment into the box, so the direction of a segment does not matter. An empty
 * list gives the base result: false with all bounds zero.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace AuroraUIComponent.UserControls
{
    public class LinePattern : IPattern
    {
        private ObservableCollection<Line> _Entities = new ObservableCollection<Line>();
        public ObservableCollection<Line> Entities
        {
            get { return _Entities; }
            set { SetProperty(ref _Entities, value); }
        }
        public LinePattern()
        {
            Entities = new ObservableCollection<Line>();
        }
        public void Clear() { Entities.Clear(); }
        public override void Shift(double x, double y)
        {
            foreach (Line pattern in Entities) pattern.Shift(x, y);
        }

        public override bool GetMinMax(out double minX, out double maxX, out double minY, out double maxY)
        {
            if (Entities.Count == 0)
                return base.GetMinMax(out minX, out maxX, out minY, out maxY);
            // Seeding from the first start point and then testing starts and ends separately
            // handles segments drawn either way: (5,0)-(1,0) yields X 1..5.
            minX = maxX =Entities[0].START_X;
            minY = maxY = Entities[0].START_Y;
            foreach (Line line in Entities)
            {
                if (minX > line.START_X) minX = line.START_X;
                if (minY > line.START_Y) minY = line.START_Y;
                if (maxX < line.START_X) maxX = line.START_X;
                if (maxY < line.START_Y) maxY = line.START_Y;
                if (minX > line.END_X) minX = line.END_X;
                if (minY > line.END_Y) minY = line.END_Y;
                if (maxX < line.END_X) maxX = line.END_X;
                if (maxY < line.END_Y) maxY = line.END_Y;
            }
            return true;
        }


        public class Line : Aurora.View.NotifyPropertyChangedBase
        {
            private double _START_X = 0;
            private double _START_Y = 0;
            private double _END_X = 0;
            private double _END_Y = 0;


            public Brush CustomBrush = null;


            public double START_X { get { return _START_X; } set { SetProperty(ref _START_X, value); } }
            public double START_Y { get { return _START_Y; } set { SetProperty(ref _START_Y, value); } }
            public double END_X { get { return _END_X; } set { SetProperty(ref _END_X, value); } }
            public double END_Y { get { return _END_Y; } set { SetProperty(ref _END_Y, value); } }
            /// <summary>
            /// The brush text goes through ColorConverter, which throws on an unrecognised colour;
            /// null keeps CustomBrush null.
            /// </summary>
            public Line(double x1, double y1, double x2, double y2, string brush = null)
            {
                START_X = x1;
                START_Y = y1;
                END_X = x2;
                END_Y = y2;
                if (brush != null)
                {
                    CustomBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
                }
            }
            /// <summary>
            /// Gives a zero-length segment at the origin with no brush.
            /// </summary>
            public Line() : this(0, 0, 0, 0) { }

 
            /// <summary>
            /// A null source is ignored. The brush reference is shared, not cloned, so both lines
            /// then use the same Brush object.
            /// </summary>
            public void Copy(Line copyPattern)
            {
                if (copyPattern == null) return;
                START_X = copyPattern.START_X;
                START_Y = copyPattern.START_Y;
                END_X = copyPattern.END_X;
                END_Y = copyPattern.END_Y;

                CustomBrush = copyPattern.CustomBrush;
            }

            /// <summary>
            /// Both endpoints move together, so the length and direction of the segment stay the
            /// same.
            /// </summary>
            public void Shift(double x, double y)
            {
                START_X += x;
                START_Y += y;
                END_X += x;
                END_Y += y;
            }

        }
 


    }
}
