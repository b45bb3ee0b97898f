/*
 * Builds a key/content row whose right side hosts any object through ContentView, and adds an
 * optional fold state driven by MainToggleButton. Almost every member is a dependency property
 * whose CLR wrapper only calls GetValue and SetValue, so layout and colours take effect through
 * bindings in the markup, not through code here. Folding is controlled in two places. The toggle's
 * Checked event is undone while UseFolding is false, and IsFolding assigned from code raises a
 * private event. Handlers for that event, and for the toggle's Click, are supplied together
 * through SetFoldingChangedEventHandler.
 */
using AuroraUIComponent.UserControls.KeyValueBase;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// 右侧为内容控件UC
    /// </summary>
    public partial class UCKeyContentView : UCKeyValueBase
    {
        #region DependencyProperty

        /// <summary>
        /// Typed as object with a null default, so the right side stays empty until something is
        /// assigned. Like every property here except FoldingBtnStyle and ValueVerticalAlignment, it
        /// binds two-way by default, so a plain binding writes changes back to its source.
        /// </summary>
        public static readonly DependencyProperty ContentViewProperty =
            DependencyProperty.Register(nameof(ContentView), typeof(Object), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(null,
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 是否显示Help选项
        /// </summary>
        public static readonly DependencyProperty IsShowHelperProperty =
            DependencyProperty.Register(nameof(IsShowHelper), typeof(bool), typeof(UCKeyContentView),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 是否支持折叠
        /// </summary>
        public static readonly DependencyProperty UseFoldingProperty =
            DependencyProperty.Register(nameof(UseFolding), typeof(bool), typeof(UCKeyContentView),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 是否折叠
        /// </summary>
        public static readonly DependencyProperty IsFoldingProperty =
            DependencyProperty.Register(nameof(IsFolding), typeof(bool), typeof(UCKeyContentView),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 展示折叠按钮
        /// </summary>
        public static readonly DependencyProperty UseFoldingButtonProperty =
            DependencyProperty.Register(nameof(UseFoldingButton), typeof(bool), typeof(UCKeyContentView),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 折叠按钮样式
        /// </summary>
        public static readonly DependencyProperty FoldingBtnStyleProperty =
            DependencyProperty.Register(nameof(FoldingBtnStyle), typeof(Style), typeof(UCKeyContentView),
                                              new PropertyMetadata(null));

        public static readonly DependencyProperty FoldingBtnMarginProperty =
            DependencyProperty.Register(nameof(FoldingBtnMargin), typeof(Thickness), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(new Thickness(0),
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The default must be the double literal 10.0. An int default such as 10 would not match
        /// the registered double type, and registration would throw when the class is first used.
        /// </summary>
        public static readonly DependencyProperty FoldingBtnWidthProperty =
            DependencyProperty.Register(nameof(FoldingBtnWidth), typeof(double), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(10.0,
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty FoldingBtnHeightProperty =
            DependencyProperty.Register(nameof(FoldingBtnHeight), typeof(double), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(10.0,
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty KeyTextMarginProperty =
            DependencyProperty.Register(nameof(KeyTextMargin), typeof(Thickness), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(new Thickness(5, 2, 5, 2),
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ValueMarginProperty =
            DependencyProperty.Register(nameof(ValueMargin), typeof(Thickness), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(new Thickness(0),
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// A brush given as a metadata default is one instance shared by every control of this type
        /// that has no value of its own. Code should assign a new brush rather than change the
        /// Color of the default one.
        /// </summary>
        public static readonly DependencyProperty KeyBorderBrushColorProperty =
            DependencyProperty.Register(nameof(KeyBorderBrushColor), typeof(SolidColorBrush), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(
                                                  new SolidColorBrush(System.Windows.Media.Colors.Transparent),
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// This uses plain PropertyMetadata, so unlike most of its neighbours it does not bind
        /// two-way by default.
        /// </summary>
        public static readonly DependencyProperty ValueVerticalAlignmentProperty =
            DependencyProperty.Register(nameof(ValueVerticalAlignment), typeof(VerticalAlignment), typeof(UCKeyContentView),
                                              new PropertyMetadata(VerticalAlignment.Center));


        /// <summary>
        /// The default is read from the application resources when this type's static fields are
        /// first initialised, so Application.Current must already exist then. A resource of another
        /// type makes the cast throw, and later changes to that resource do not reach this default.
        /// </summary>
        public static readonly DependencyProperty ValueBorderBrushColorProperty =
            DependencyProperty.Register(nameof(ValueBorderBrushColor), typeof(SolidColorBrush), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata((SolidColorBrush)Application.Current.Resources["MahApps.Brushes.Aurora.Datagrid.Border"],
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// The value area's border defaults to 2 units on every side.
        /// </summary>
        public static readonly DependencyProperty ValueBorderThicknessProperty =
            DependencyProperty.Register(nameof(ValueBorderThickness), typeof(Thickness), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(new Thickness(2),
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public static readonly DependencyProperty KeyBorderCornerRadiusProperty =
            DependencyProperty.Register(nameof(KeyBorderCornerRadius), typeof(CornerRadius), typeof(UCKeyContentView),
                                              new FrameworkPropertyMetadata(new CornerRadius(0),
                                                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty KeyTextIsMouseOverBgColorProperty =
            DependencyProperty.Register(nameof(KeyTextIsMouseOverBgColor), typeof(SolidColorBrush),
                typeof(UCKeyContentView),
                new FrameworkPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Gray),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public static readonly DependencyProperty KeyTextCheckedBgColorProperty =
            DependencyProperty.Register(nameof(KeyTextCheckedBgColor), typeof(SolidColorBrush),
                typeof(UCKeyContentView),
                new FrameworkPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.DarkRed),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        #endregion

        //右侧的内容(UC)
        public object ContentView
        {
            get => GetValue(ContentViewProperty);
            set => SetValue(ContentViewProperty, value);
        }


        //是否显示Helper说明
        public bool IsShowHelper
        {
            get => (bool)GetValue(IsShowHelperProperty);
            set => SetValue(IsShowHelperProperty, value);
        }

        //是否允许折叠
        public bool UseFolding
        {
            // UseFolding only decides whether the toggle may stay checked; see the Checked
            // handler. IsFolding never consults it and is gated by UseFoldingButton instead.
            get => (bool)GetValue(UseFoldingProperty);
            set => SetValue(UseFoldingProperty, value);
        }

        //是否折叠
        public bool IsFolding
        {
            get => (bool)GetValue(IsFoldingProperty);
            set
            {
                // The guard and the event below run only when code calls this CLR setter, for
                // example through ChangeFold. Bindings, styles and direct SetValue calls write
                // IsFoldingProperty directly and skip both. While UseFoldingButton is false, any
                // assignment through this setter is ignored.
                if (!UseFoldingButton)
                {
                    return;
                }
                // Comparing with the stored value makes a repeated assignment a no-op. For
                // example, setting true while the property is already true neither writes nor
                // raises FoldingChangedEvent.
                if ((bool)GetValue(IsFoldingProperty) != value)
                {
                    SetValue(IsFoldingProperty, value);
                    // The event is invoked directly on the private delegate, not routed through
                    // the element tree. Its RoutedEventArgs carry no RoutedEvent.
                    FoldingChangedEvent?.Invoke(this, new RoutedEventArgs());
                }
            }
        }

        //是否展示折叠按钮
        public bool UseFoldingButton
        {
            get => (bool)GetValue(UseFoldingButtonProperty);
            set => SetValue(UseFoldingButtonProperty, value);
        } 

        public Style FoldingBtnStyle
        {
            get => (Style)GetValue(FoldingBtnStyleProperty);
            set => SetValue(FoldingBtnStyleProperty, value);
        }
        public Thickness FoldingBtnMargin
        {
            get => (Thickness)GetValue(FoldingBtnMarginProperty);
            set => SetValue(FoldingBtnMarginProperty, value);
        }
        public double FoldingBtnWidth
        {
            get => (double)GetValue(FoldingBtnWidthProperty);
            set => SetValue(FoldingBtnWidthProperty, value);
        }
        public double FoldingBtnHeight
        {
            get => (double)GetValue(FoldingBtnHeightProperty);
            set => SetValue(FoldingBtnHeightProperty, value);
        }

        public Thickness KeyTextMargin
        {
            get => (Thickness)GetValue(KeyTextMarginProperty);
            set => SetValue(KeyTextMarginProperty, value);
        }

        public SolidColorBrush KeyBorderBrushColor
        {
            get => (SolidColorBrush)GetValue(KeyBorderBrushColorProperty);
            set => SetValue(KeyBorderBrushColorProperty, value);
        }

        public Thickness ValueMargin
        {
            get => (Thickness)GetValue(ValueMarginProperty);
            set => SetValue(ValueMarginProperty, value);
        }

        public VerticalAlignment ValueVerticalAlignment
        {
            get => (VerticalAlignment)GetValue(ValueVerticalAlignmentProperty);
            set => SetValue(ValueVerticalAlignmentProperty, value);
        }

        public SolidColorBrush ValueBorderBrushColor
        {
            get => (SolidColorBrush)GetValue(ValueBorderBrushColorProperty);
            set => SetValue(ValueBorderBrushColorProperty, value);
        }

        public Thickness ValueBorderThickness
        {
            get => (Thickness)GetValue(ValueBorderThicknessProperty);
            set => SetValue(ValueBorderThicknessProperty, value);
        }


        public CornerRadius KeyBorderCornerRadius
        {
            get => (CornerRadius)GetValue(KeyBorderCornerRadiusProperty);
            set => SetValue(KeyBorderCornerRadiusProperty, value);
        }

        public SolidColorBrush KeyTextIsMouseOverBgColor
        {
            get => (SolidColorBrush)GetValue(KeyTextIsMouseOverBgColorProperty);
            set => SetValue(KeyTextIsMouseOverBgColorProperty, value);
        }

        public SolidColorBrush KeyTextCheckedBgColor
        {
            get => (SolidColorBrush)GetValue(KeyTextCheckedBgColorProperty);
            set => SetValue(KeyTextCheckedBgColorProperty, value);
        }

        public UCKeyContentView()
        {
            InitializeComponent();
            // This runs after InitializeComponent, which is when the MainToggleButton field is
            // assigned. Only Checked is observed, so unchecking is never undone.
            MainToggleButton.Checked += this.EvtHandlerMainToggleButtonChecked;
        }

        /// <summary>
        /// 当Key 值发生变化时
        /// </summary>
        protected override void KeyTextChanged(string newValue)
        {
        }

        /// <summary>
        /// Goes through the IsFolding setter, so it inherits both the UseFoldingButton guard and
        /// the change event.
        /// </summary>
        public void ChangeFold(bool fold)
        {
            IsFolding = fold;
        }

        /// <summary>
        /// One handler is attached to the toggle's Click and to the fold event, so it runs both for
        /// user clicks and for IsFolding changes made from code. Calling this twice with the same
        /// handler subscribes it twice, and nothing here ever removes it.
        /// </summary>
        public void SetFoldingChangedEventHandler(RoutedEventHandler eventHandler)
        {
            MainToggleButton.Click += eventHandler;
            FoldingChangedEvent += eventHandler;
        }

        /// <summary>
        /// The event is private, so outside code can subscribe only through
        /// SetFoldingChangedEventHandler.
        /// </summary>
        private event RoutedEventHandler FoldingChangedEvent;


        /// <summary>
        /// While UseFolding is false, this undoes a check by setting the button straight back to
        /// unchecked. That raises Unchecked, not Checked, so this handler is not re-entered.
        /// </summary>
        private void EvtHandlerMainToggleButtonChecked(object sender, RoutedEventArgs e)
        {
            if (!this.UseFolding)
            {
                if (sender is ToggleButton tb)
                {
                    tb.IsChecked = false;
                }
            }
        }
    }
}
