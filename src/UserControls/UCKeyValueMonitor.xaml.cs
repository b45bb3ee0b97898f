/*
 * Shows a single numeric key/value inside a rounded, padded panel, adding CornorRadius,
 * ControlBackground and ControlPadding to the inherited number behaviour. Text typed into
 * TextValue is parsed into Value when the box loses focus. ChangeThousandSeparator writes a value
 * back as text, with or without group separators. KeyTextChanged collapses or restores the caption
 * area of GridParent depending on whether a key is given.
 */
using AuroraUIComponent.UserControls.KeyValueBase;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCKeyValueMonitor.xaml 的交互逻辑
    /// </summary>
    public partial class UCKeyValueMonitor : UCKeyValueNumber
    {
        /// <summary>
        /// This uses plain PropertyMetadata, so the default radius of 6 does not bind two-way by
        /// default.
        /// </summary>
        public static readonly DependencyProperty CornorRadiusProperty =
            DependencyProperty.Register(nameof(CornorRadius), typeof(CornerRadius), typeof(UCKeyValueMonitor),
                                              new PropertyMetadata(new CornerRadius(6))
                                             );

        public CornerRadius CornorRadius
        {
            get => (CornerRadius)GetValue(CornorRadiusProperty);
            set => SetValue(CornorRadiusProperty, value);
        }

        /// <summary>
        /// The default brush is read from the application resources when this type is first
        /// initialised, so Application.Current must exist by then. That one default instance is
        /// shared by every monitor that has no value of its own.
        /// </summary>
        public static readonly DependencyProperty ControlBackgroundProperty =
            DependencyProperty.Register(nameof(ControlBackground), typeof(SolidColorBrush), typeof(UCKeyValueMonitor),
                                              new FrameworkPropertyMetadata((SolidColorBrush)Application.Current.Resources["MahApps.Brushes.BackgroundSelected"],
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SolidColorBrush ControlBackground
        {
            get => (SolidColorBrush)GetValue(ControlBackgroundProperty);
            set => SetValue(ControlBackgroundProperty, value);
        }
        /// <summary>
        /// The default padding is 20 on the left and right and 0 on the top and bottom.
        /// </summary>
        public static readonly DependencyProperty ControlPaddingProperty =
            DependencyProperty.Register(nameof(ControlPadding), typeof(Thickness), typeof(UCKeyValueMonitor),
                                              new PropertyMetadata(new Thickness(20, 0, 20, 0))
                                              );

        public Thickness ControlPadding
        {
            get => (Thickness)this.GetValue(ControlPaddingProperty);
            set => SetValue(ControlPaddingProperty, value);
        }
        public UCKeyValueMonitor()
        {
            this.InitializeComponent();
            // Hooked after InitializeComponent, which is when the TextValue field has been
            // assigned.
            this.TextValue.LostFocus += this.TextBoxOnLostFocus;
        }

        private void TextBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            // Value changes only on focus loss, so while the user is still typing Value holds the
            // previous number.
            this.Value = this.ParseString2Decimal(this.TextValue.Text);
        }

        protected override void ChangeThousandSeparator(decimal value)
        {
            // Formats with this.Culture: "N" inserts group separators and "F" does not, each using
            // the culture's default number of decimals. A null Text is left untouched.
            if (ThousandSeparator)
            {
                if (this.TextValue.Text != null)
                {
                    this.TextValue.Text = value.ToString("N", this.Culture);
                }
            }
            else if (this.TextValue.Text != null)
            {
                this.TextValue.Text = value.ToString("F", this.Culture);
            }
        }

        /// <summary>
        /// An empty or null key shrinks the first column and row to zero so the value takes the
        /// whole grid, and a key given again brings them back to Auto. Either step is skipped if
        /// the grid has no such column or row.
        /// </summary>
        protected override void KeyTextChanged(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                if (this.GridParent.ColumnDefinitions.Count>0)
                {
                    this.GridParent.ColumnDefinitions[0].Width = new GridLength(0);
                }
                if (this.GridParent.RowDefinitions.Count>0)
                {
                    this.GridParent.RowDefinitions[0].Height = new GridLength(0);
                }
            }
            else
            {
                if (this.GridParent.ColumnDefinitions.Count>0)
                {
                    this.GridParent.ColumnDefinitions[0].Width = GridLength.Auto;
                }
                if (this.GridParent.RowDefinitions.Count>0)
                {
                    this.GridParent.RowDefinitions[0].Height = GridLength.Auto;
                }
            }
        }
    }
}
