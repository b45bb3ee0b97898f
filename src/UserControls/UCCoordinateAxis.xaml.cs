/*
 * Hosts an axis grid and two text labels on a canvas and exposes dependency properties for two
 * label texts, an angle, a flip flag, a degree visibility flag and two color strings. The control
 * makes itself its own DataContext, and StrColorConverter turns color strings into brushes. Only
 * IsFlip has a change callback. That callback and the constructor both call UpdateFlip, which
 * mirrors the axis grid vertically and moves both labels on the canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    public partial class UCCoordinateAxis : UserControl
    {
        #region DependencyProperties

        /// <summary>
        /// X軸のラベル
        /// </summary>
        public string Label1
        {
            get { return (string)GetValue(Label1Property); }
            set { SetValue(Label1Property, value); }
        }
        /// <summary>
        /// Two-way by default, so a binding without a Mode writes edits back to its source; the
        /// properties below follow the same pattern.
        /// </summary>
        public static readonly DependencyProperty Label1Property =
                DependencyProperty.Register(
                    nameof(Label1),
                    typeof(string),
                    typeof(UCCoordinateAxis),
                    new FrameworkPropertyMetadata("X", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Y軸のラベル
        /// </summary>
        public string Label2
        {
            get { return (string)GetValue(Label2Property); }
            set { SetValue(Label2Property, value); }
        }
        public static readonly DependencyProperty Label2Property =
                DependencyProperty.Register(
                    nameof(Label2),
                    typeof(string),
                    typeof(UCCoordinateAxis),
                    new FrameworkPropertyMetadata("Y", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 度
        /// </summary>
        public double Degree
        {
            get { return (double)GetValue(DegreeProperty); }
            set { SetValue(DegreeProperty, value); }
        }
        public static readonly DependencyProperty DegreeProperty =
                DependencyProperty.Register(
                    nameof(Degree),
                    typeof(double),
                    typeof(UCCoordinateAxis),
                    new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// Y軸反転
        /// </summary>
        public bool IsFlip
        {
            get { return (bool)GetValue(IsFlipProperty); }
            set { SetValue(IsFlipProperty, value); }
        }
        /// <summary>
        /// The lambda casts the sender and calls OnFlipChanged, so each IsFlip change re-runs
        /// UpdateFlip.
        /// </summary>
        public static readonly DependencyProperty IsFlipProperty =
                DependencyProperty.Register(
                    nameof(IsFlip),
                    typeof(bool),
                    typeof(UCCoordinateAxis),
                    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback((d, e) => (d as UCCoordinateAxis).OnFlipChanged(e))));
        private void OnFlipChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateFlip();
        }


        private const double TextMarginAxis1NoFlip = 20;
        private const double TextMarginAxis1Flip = 10;
        private const double TextMarginAxis2NoFlip = 3;
        private const double TextMarginAxis2Flip = 15;
        /// <summary>
        /// Called only from the constructor and on IsFlip changes, not on resize, so the height
        /// read here is the one at that moment.
        /// </summary>
        private void UpdateFlip()
        {
            double h = gridAxis.ActualHeight;
            // Before the first layout pass ActualHeight is 0; 40 stands in so the constructor call
            // still places the labels at both ends.
            if (h == 0)
            {
                h = 40;
            }

            if (IsFlip)
            {
                // The -1 Y scale mirrors the grid about its render origin, and setting Top to h
                // shifts it back into the band. With h = 40, tbLabel1 goes to 10 and tbLabel2 to
                // 40 - 15 = 25.
                gridAxis.RenderTransform = new ScaleTransform(1, -1);

                Canvas.SetTop(this.gridAxis, h);
                Canvas.SetTop(this.tbLabel1, TextMarginAxis1Flip);
                Canvas.SetTop(this.tbLabel2, h - TextMarginAxis2Flip);
            }
            else
            {
                // With h = 40, tbLabel1 goes to 40 - 20 = 20 and tbLabel2 to 3, so the two labels
                // trade ends compared with the flipped case.
                gridAxis.RenderTransform = new ScaleTransform(1, 1);

                Canvas.SetTop(this.gridAxis, 0);
                Canvas.SetTop(this.tbLabel1, h - TextMarginAxis1NoFlip);
                Canvas.SetTop(this.tbLabel2, TextMarginAxis2NoFlip);
            }
        }


        /// <summary>
        /// 度を表示
        /// </summary>
        public bool ShowDegree
        {
            get { return (bool)GetValue(ShowDegreeProperty); }
            set { SetValue(ShowDegreeProperty, value); }
        }
        public static readonly DependencyProperty ShowDegreeProperty =
                DependencyProperty.Register(
                    nameof(ShowDegree),
                    typeof(bool),
                    typeof(UCCoordinateAxis),
                    new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 軸1の色
        /// </summary>
        public string Axis1Color
        {
            get { return (string)GetValue(Axis1ColorProperty); }
            set { SetValue(Axis1ColorProperty, value); }
        }
        public static readonly DependencyProperty Axis1ColorProperty =
                DependencyProperty.Register(
                    nameof(Axis1Color),
                    typeof(string),
                    typeof(UCCoordinateAxis),
                    new FrameworkPropertyMetadata("#e6ddd6", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 軸2の色
        /// </summary>
        public string Axis2Color
        {
            get { return (string)GetValue(Axis2ColorProperty); }
            set { SetValue(Axis2ColorProperty, value); }
        }
        public static readonly DependencyProperty Axis2ColorProperty =
                DependencyProperty.Register(
                    nameof(Axis2Color),
                    typeof(string),
                    typeof(UCCoordinateAxis),
                    new FrameworkPropertyMetadata("#e6ddd6", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        public UCCoordinateAxis()
        {
            InitializeComponent();
            // The control becomes its own binding source; bindings written on this control's
            // attributes in a parent view then also resolve against it unless they name another
            // source.
            this.DataContext = this;
            // The IsFlip callback fires only on a change, so this call lays out the default
            // unflipped state.
            UpdateFlip();
        }
    }

    #region Convert

    public class StrColorConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Fallback color; it is parsed outside the try, so an unparseable value here throws from
        /// Convert.
        /// </summary>
        public string DefaultrColor { get; set; } = "#e6ddd6";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Null and non-string values skip the parse and take the fallback; a string that
                // ColorConverter rejects throws, is swallowed, and also ends at the fallback.
                if (value is string WebColor)
                {
                    return new SolidColorBrush((Color)ColorConverter.ConvertFromString(WebColor));
                }
            }
            catch(Exception) { 
                // Ignore
            }

            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultrColor));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
      
    }
#endregion
}
