/*
 * Code-behind for a magnification control that shows a caption, a coloured rectangle and a zoom
 * ratio chosen with preset buttons or a slider. Ratio, Caption, RectangleBrush, CenterX, CenterY
 * and CmdRatioChanged are dependency properties. When the stored value of Ratio changes,
 * CmdRatioChanged is executed with a tuple of CenterX, CenterY and the new ratio. The slider takes
 * another path: its value is tracked in SliderValue while dragging and sent through the same
 * command only on mouse release. AngleConverter negates an angle for one-way multi-bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCMagnification.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCMagnification : System.Windows.Controls.UserControl
    {

        //
        // RectangleBrush 
        //
        public System.Windows.Media.Brush RectangleBrush
        {
            get { return (Brush)GetValue(RectangleBrushProperty); }
            set { SetValue(RectangleBrushProperty, value); }
        }
        /// <summary>
        /// The default is Transparent. The callback runs only on changes, so this code never pushes
        /// the default into Rect.Fill.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RectangleBrushProperty =
            System.Windows.DependencyProperty.Register("RectangleBrush", typeof(System.Windows.Media.Brush), typeof(UCMagnification),
                                                new System.Windows.PropertyMetadata(System.Windows.Media.Brushes.Transparent, OnBrushPropertyChanged));
        static void OnBrushPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            (d as UCMagnification).Rect.Fill = (Brush)e.NewValue;
        }



        //
        // Caption 
        //
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// The default text is "DateTime". As with the brush, only later changes reach TextCaption.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CaptionProperty =
            System.Windows.DependencyProperty.Register("Caption", typeof(string), typeof(UCMagnification),
                                                new System.Windows.PropertyMetadata("DateTime", OnCaptionPropertyChanged));

        static void OnCaptionPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            (d as UCMagnification).TextCaption.Text = (string)e.NewValue;
        }

        //
        // Ratio 
        // 
        public double Ratio
        {
            get { return (double)GetValue(RatioProperty); }
            // Bindings and styles write through SetValue and skip this setter, so the text, slider
            // and SliderValue are kept in step only when Ratio is assigned in code, as the preset
            // buttons do. N3 gives three decimals, so 2 shows as x2.000.
            set
            {
                // SetValue runs first, so on a real change the command fires before the text and
                // the slider are updated.
                SetValue(RatioProperty, value);
                TextRatio.Text = "x" + value.ToString("N3");
                RatioSlider.Value = value;
                SliderValue = value;
            }
        }
        //값변화는 Focus 가 바뀔경우 처리하므로 
        //Slider는 Value만 바꾸면 값이 갱신되지 않기 떄문
        private double SliderValue = 0;


        /// <summary>
        /// The default of 5.0 matches the x5 preset.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RatioProperty =
            System.Windows.DependencyProperty.Register("Ratio", typeof(double), typeof(UCMagnification),
                                                new System.Windows.PropertyMetadata(5.0, OnRatioPropertyChanged));

        static void OnRatioPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {

            UCMagnification uc = d as UCMagnification;

            if (uc.CmdRatioChanged!=null)
            {
                // The tuple carries CenterX and CenterY as they are at this moment, with the new
                // ratio third.
                uc.CmdRatioChanged.Execute(new Tuple<double, double, double>(uc.CenterX, uc.CenterY, (double)e.NewValue));
            }

        }

        //
        // CenterX
        //
        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }

        /// <summary>
        /// CenterX and CenterY have no change callbacks; they are read only when the ratio command
        /// is built.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CenterXProperty =
            System.Windows.DependencyProperty.Register("CenterX", typeof(double), typeof(UCMagnification),
                                                new System.Windows.PropertyMetadata(0.0));


        //
        // CenterY
        //
        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty CenterYProperty =
            System.Windows.DependencyProperty.Register("CenterY", typeof(double), typeof(UCMagnification),
                                                new PropertyMetadata(0.0));

        public System.Windows.Input.ICommand CmdRatioChanged
        {
            get
            {
                if (GetValue(CmdRatioChangedProperty) != null)
                {
                    return (System.Windows.Input.ICommand)GetValue(CmdRatioChangedProperty);
                }
                return null;
            }
            set
            {
                SetValue(CmdRatioChangedProperty, value);
            }
        }

        public static readonly DependencyProperty CmdRatioChangedProperty =
            DependencyProperty.Register("CmdRatioChanged", typeof(System.Windows.Input.ICommand), typeof(UCMagnification), new PropertyMetadata(null));


        public UCMagnification()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each preset goes through the Ratio setter, so the display, slider and command stay in
        /// step. Picking the current ratio again fires no command, because the stored value does
        /// not change.
        /// </summary>
        private void Button_Click_x1(object sender, RoutedEventArgs e)
        {
            Ratio = 1;
        }
        private void Button_Click_x2(object sender, RoutedEventArgs e)
        {
            Ratio = 2;
        }
        private void Button_Click_x5(object sender, RoutedEventArgs e)
        {
            Ratio = 5;
        }
        private void Button_Click_x8(object sender, RoutedEventArgs e)
        {
            Ratio = 8;
        }
        private void Button_Click_x10(object sender, RoutedEventArgs e)
        {
            Ratio = 10;
        }
        private void Button_Click_x20(object sender, RoutedEventArgs e)
        {
            Ratio = 20;
        }

        /// <summary>
        /// Records the value without running the command, so a drag does not send one zoom request
        /// for every step.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SliderValue = e.NewValue;
        }

        /// <summary>
        /// Sends the last slider value on release. Ratio is not assigned here, so the Ratio
        /// property and TextRatio keep their previous values.
        /// </summary>
        private void RatioSlider_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (CmdRatioChanged != null)
            {
                CmdRatioChanged.Execute(new Tuple<double, double, double>(CenterX, CenterY, SliderValue));
            }
        }
    }
    /// <summary>
    /// Returns the first value negated when it is a double; anything else, including a null or
    /// empty array, gives the integer 0 rather than a double.
    /// </summary>
    internal class AngleConverter : IMultiValueConverter //x thumb deg, y bg deg
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length > 0)
            {
                object o = values[0];
                if (o is double)
                {
                    double deg = (double)o;
                    return -deg;
                }
            }
            return 0;
        }
        /// <summary>
        /// Both ConvertBack methods throw, so this converter works only in one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
