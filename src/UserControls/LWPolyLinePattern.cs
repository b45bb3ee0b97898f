/*
 * Holds a polyline as a bindable list of vertices, each with X, Y and a Bulge value, and
 * transforms it in place. Every move or scale goes through UpdateCalculatedPath, which rewrites
 * each vertex as (coordinate + offset) × ratio, raises a change for Entities and refreshes the
 * cached bounds in the private minX..maxY fields. FitToTPArea reads those cached bounds to pick a
 * uniform scale, while FitCenterToTPArea and GetMinMax work out their own bounds from the
 * vertices. Copy makes this list match another pattern's vertex count and coordinates, reusing the
 * existing vertex objects where it can.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Linq;
using Aurora.View;
using Point = System.Windows.Point;


namespace AuroraUIComponent.UserControls
{
    public class LWPolyLinePattern : IPattern
    {
        private ObservableCollection<PathElement> _ListPath;
        public ObservableCollection<PathElement> Entities
        {
            get { return _ListPath; }
            set { SetProperty(ref _ListPath, value); }
        }

        /// <summary>
        /// Cached bounds are valid only after UpdateMinMaxXY has run on a non-empty list; an empty
        /// list leaves the last values in place.
        /// </summary>
        private double minX = 0.0;
        private double maxX = 0.0;
        private double minY = 0.0;
        private double maxY = 0.0;

        /// <summary>
        /// Works in three phases: it overwrites the shared prefix element by element, appends new
        /// PathElement copies for any extra source vertices, then drops trailing vertices until the
        /// counts match. For example, copying a 2-vertex source into a 4-vertex pattern overwrites
        /// two vertices and removes the last two.
        /// </summary>
        public void Copy(LWPolyLinePattern copyPattern)
        {
            if (copyPattern == null) return;
            int i = 0;

            while (i < this.Entities.Count && i < copyPattern.Entities.Count)
            {
                this.Entities[i].X = copyPattern.Entities[i].X;
                this.Entities[i].Y = copyPattern.Entities[i].Y;
                this.Entities[i].Bulge = copyPattern.Entities[i].Bulge;
                i++;
            }
            if (this.Entities.Count < copyPattern.Entities.Count)
            {
                while (i < copyPattern.Entities.Count)
                {
                    this.Entities.Add(new PathElement(copyPattern.Entities[i]));
                    i++;
                }

            }
            if (this.Entities.Count > copyPattern.Entities.Count)
            {
                while (copyPattern.Entities.Count < this.Entities.Count)
                {
                    // Here i equals the source count, so each call removes the first surplus
                    // element, and the loop stops once the counts are equal.
                    this.Entities.RemoveAt(i);
                }
            }

            NotifyPropertyChanged("Entities");

            // With offset 0 and ratio 1 the coordinates stay the same; this call only notifies
            // again and refreshes the cached bounds.
            UpdateCalculatedPath();
        }

        public void Clear()
        {
            Entities.Clear();
        }

        public LWPolyLinePattern()
        {
            this.Entities = new ObservableCollection<PathElement>();
        }

        public void UpdateCalculatedPath()
        {
            UpdateCalculatedPath(0.0, 0.0, 1.0);
        }

        /// <summary>
        /// The offset is added before scaling, so X 10 with offsetX 5 and ratio 2 becomes 30.
        /// Entities is announced as changed because the items are edited while the collection
        /// instance stays the same.
        /// </summary>
        public void UpdateCalculatedPath(double offsetX, double offsetY, double ratio)
        {
            for (int i = 0; i < Entities.Count; i++)
            {
                Entities[i].X = (Entities[i].X + offsetX) * ratio;
                Entities[i].Y = (Entities[i].Y + offsetY) * ratio;
                Entities[i].Bulge = Entities[i].Bulge;
            }

            NotifyPropertyChanged("Entities");

            UpdateMinMaxXY();
        }
        private void UpdateMinMaxXY()
        {
            if (Entities != null && Entities.Count > 0)
            {
                minX = Entities[0].X;
                maxX = Entities[0].X;
                minY = Entities[0].Y;
                maxY = Entities[0].Y;
                foreach (LWPolyLinePattern.PathElement element in Entities)
                {
                    if (element.X < minX) minX = element.X;
                    if (element.X > maxX) maxX = element.X;
                    if (element.Y < minY) minY = element.Y;
                    if (element.Y > maxY) maxY = element.Y;
                }
            }

        }

        /// <summary>
        /// This scales uniformly by the smaller of the width and height ratios, so both axes fit,
        /// then centres the result. For example, bounds x 0..100 and y 0..50 in a 200x200 area give
        /// scale 2, offsets 0 and 25, and y becomes 50..150. If one axis has zero extent, its ratio
        /// is infinite and the other axis sets the scale; if both have, the shape is only centred.
        /// </summary>
        public void FitToTPArea(double tpWidth, double tpHeight)
        {

            if (Entities.Count > 0)
            {
                // The bounds are recomputed first, because the cached fields may be older than
                // edits made directly to the vertices.
                UpdateMinMaxXY();
                // Taking the smaller ratio makes the scaled shape fit both the width and the
                // height.
                double scale = (tpWidth / (maxX - minX)) < (tpHeight / (maxY - minY)) ? tpWidth / (maxX - minX) : tpHeight / (maxY - minY);
                if (double.IsInfinity(scale)) scale = 1.0;


                UpdateCalculatedPath((tpWidth / scale - minX - maxX) / 2.0, (tpHeight / scale - minY - maxY) / 2.0, scale);
            }


        }
        /// <summary>
        /// Centres the shape without scaling: the offset moves the midpoint of the bounding box to
        /// (tpWidth/2, tpHeight/2). For X 10..30 in width 100 the offset is 30, which gives 40..60.
        /// The bounds here are local copies, and the cached fields are refreshed afterwards by
        /// UpdateCalculatedPath.
        /// </summary>
        public void FitCenterToTPArea(double tpWidth, double tpHeight)
        {

            if (Entities.Count > 0)
            {

                double tempMinX = Entities[0].X;
                double tempMaxX = Entities[0].X;
                double tempMinY = Entities[0].Y;
                double tempMaxY = Entities[0].Y;
                foreach (LWPolyLinePattern.PathElement element in Entities)
                {
                    if (element.X < tempMinX) tempMinX = element.X;
                    if (element.X > tempMaxX) tempMaxX = element.X;
                    if (element.Y < tempMinY) tempMinY = element.Y;
                    if (element.Y > tempMaxY) tempMaxY = element.Y;
                }

                UpdateCalculatedPath((tpWidth - tempMinX - tempMaxX) / 2.0, (tpHeight - tempMinY - tempMaxY) / 2.0, 1.0);
            }

        }

        /// <summary>
        /// ShiftX, ShiftY and Shift are translations through UpdateCalculatedPath with ratio 1, so
        /// each one also refreshes the cached bounds.
        /// </summary>
        public void ShiftX(double delta)
        {
            UpdateCalculatedPath(delta, 0, 1);
        }

        public void ShiftY(double delta)
        {
            UpdateCalculatedPath(0, delta, 1);
        }
        public override void Shift(double x, double y)
        {
            UpdateCalculatedPath(x, y, 1);
        }

        /// <summary>
        /// The out parameters hide the cached fields of the same names, so this method recomputes
        /// from the vertices and leaves the cache untouched.
        /// </summary>
        public override bool GetMinMax(out double minX, out double maxX, out double minY, out double maxY)
        {
            if (Entities.Count == 0)
                return base.GetMinMax(out minX, out maxX, out minY, out maxY);
            minX = maxX = Entities[0].X;
            minY = maxY = Entities[0].Y;
            foreach (var item in Entities)
            {
                if (minX > item.X) minX = item.X;
                if (minY > item.Y) minY = item.Y;
                if (maxX < item.X) maxX = item.X;
                if (maxY < item.Y) maxY = item.Y;
            }
            return true;
        }



        public class PathElement : NotifyPropertyChangedBase
        {
            private double _X = 0;
            private double _Y = 0;
            private double _Bulge = 0;


            public Brush CustomBrush = null;


            public double X { get { return _X; } set { SetProperty(ref _X, value); } }
            public double Y { get { return _Y; } set { SetProperty(ref _Y, value); } }
            public double Bulge { get { return _Bulge; } set { SetProperty(ref _Bulge, value); } }


            public PathElement() : this(0, 0, 0) { }
            /// <summary>
            /// Copies only the position and Bulge; CustomBrush comes from the brush argument, not
            /// from org. A null org throws on the first read.
            /// </summary>
            public PathElement(PathElement org, string brush = null)
            {
                X = org.X;
                Y = org.Y;
                Bulge = org.Bulge;
                if (brush != null)
                {
                    CustomBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
                }

            }
            /// <summary>
            /// The third parameter, r, sets Bulge.
            /// </summary>
            public PathElement(double x, double y, double r = 0, string brush = null)
            {
                X = x;
                Y = y;
                Bulge = r;
                if (brush != null)
                {
                    CustomBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
                }

            }
        }
    }
}
