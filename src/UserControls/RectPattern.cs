/*
 * Holds labelled rectangles given by two corner points, with separate outline and fill brushes,
 * and moves or measures them as one set. RectPattern passes Shift on to each Rect and builds one
 * bounding box from both corners of every rectangle. When the list is empty it returns the base
 * result: false with all bounds zero. Each Rect also holds a System.Windows.Rect shape, an
 * IsMovable flag and X/Y offsets, which are stored separately from the corner coordinates.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace AuroraUIComponent.UserControls
{
    public class RectPattern : IPattern
    {
        private ObservableCollection<Rect> _Entities = new ObservableCollection<Rect>();
        public ObservableCollection<Rect> Entities
        {
            get { return _Entities; }
            set { SetProperty(ref _Entities, value); }
        }
        public RectPattern()
        {
            Entities = new ObservableCollection<Rect>();
        }
        public void Clear() { Entities.Clear(); }
        public override void Shift(double x, double y)
        {
            foreach (Rect rect in Entities) rect.Shift(x, y);
        }

        public override bool GetMinMax(out double minX, out double maxX, out double minY, out double maxY)
        {
            if (Entities.Count == 0)
                return base.GetMinMax(out minX, out maxX, out minY, out maxY);
            // Both corners are tested, so the box is correct whichever of START and END holds the
            // smaller coordinate.
            minX = maxX = Entities[0].START_X;
            minY = maxY = Entities[0].START_Y;
            foreach (Rect rect in Entities)
            {
                if (minX > rect.START_X) minX = rect.START_X;
                if (minY > rect.START_Y) minY = rect.START_Y;
                if (maxX < rect.START_X) maxX = rect.START_X;
                if (maxY < rect.START_Y) maxY = rect.START_Y;
                if (minX > rect.END_X) minX = rect.END_X;
                if (minY > rect.END_Y) minY = rect.END_Y;
                if (maxX < rect.END_X) maxX = rect.END_X;
                if (maxY < rect.END_Y) maxY = rect.END_Y;
            }
            return true;
        }


        public class Rect : Aurora.View.NotifyPropertyChangedBase
        {
            private double _START_X = 0;
            private double _START_Y = 0;
            private double _END_X = 0;
            private double _END_Y = 0;
            private string _Label;

            public Brush LineBrush = null;
            public Brush FillBrush = null;

            private bool _IsMovable = false;

            public double START_X { get { return _START_X; } set { SetProperty(ref _START_X, value); } }
            public double START_Y { get { return _START_Y; } set { SetProperty(ref _START_Y, value); } }
            public double END_X { get { return _END_X; } set { SetProperty(ref _END_X, value); } }
            public double END_Y { get { return _END_Y; } set { SetProperty(ref _END_Y, value); } }
            public string Label { get { return _Label; } set { SetProperty(ref _Label, value); } }

            public bool IsMovable
            {
                get { return _IsMovable; }
                set { SetProperty(ref _IsMovable, value); }
            }

            /// <summary>
            /// This is set and read only through SetRectShape and GetRectShape. Shift and Copy do
            /// not touch it, so it does not follow the corner coordinates.
            /// </summary>
            public System.Windows.Rect _Rect;
            public void SetRectShape(System.Windows.Rect rect)
            {
                _Rect = rect;
            }
            public System.Windows.Rect GetRectShape()
            {
                return _Rect;
            }

            private double _OffsetX;
            private double _OffsetY;

            public double OffsetX { get { return _OffsetX; } set { SetProperty(ref _OffsetX, value); } }
            public double OffsetY { get { return _OffsetY; } set { SetProperty(ref _OffsetY, value); } }

            /// <summary>
            /// Each non-null brush string is parsed by ColorConverter, which throws on text it
            /// cannot read; a null label is stored unchanged.
            /// </summary>
            public Rect(double x1, double y1, double x2, double y2, string lineBrush = null, string fillBrush = null, string label = null)
            {
                START_X = x1;
                START_Y = y1;
                END_X = x2;
                END_Y = y2;
                if (lineBrush != null)
                {
                    LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(lineBrush));
                }
                if (fillBrush != null)
                {
                    FillBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(fillBrush));
                }
                Label = label;
            }
            public Rect() : this(0, 0, 0, 0) { }


            /// <summary>
            /// Copies the corners, both brush references and the label. IsMovable, OffsetX, OffsetY
            /// and the stored shape keep their current values.
            /// </summary>
            public void Copy(Rect copyPattern)
            {
                if (copyPattern == null) return;
                START_X = copyPattern.START_X;
                START_Y = copyPattern.START_Y;
                END_X = copyPattern.END_X;
                END_Y = copyPattern.END_Y;

                LineBrush = copyPattern.LineBrush;
                FillBrush = copyPattern.FillBrush;

                Label = copyPattern.Label;
            }

            public void Shift(double x, double y)
            {
                START_X += x;
                START_Y += y;
                END_X += x;
                END_Y += y;
            }

            /// <summary>
            /// Width and height are the absolute differences between the corners, but the range is
            /// measured upward from START. START (10,10) with END (30,20) covers X 10..30 and Y
            /// 10..20, so (25,15) is inside, and points on the edges count as inside.
            /// </summary>
            public bool Contains(Point point)
            {
                double dx = Math.Abs(_START_X - _END_X);
                double dy = Math.Abs(_START_Y - _END_Y);
                return point.X >= START_X && point.X - dx <= START_X && point.Y >= START_Y && point.Y - dy <= START_Y;
            }
        }



    }
}
