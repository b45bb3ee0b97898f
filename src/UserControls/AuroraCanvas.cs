/*
 * Draws a frame rectangle and lists of dots, lines, rectangles, crosses and polyline paths on a
 * WPF canvas, with a pointer coordinate readout and a magnification window. The FrameWidth by
 * FrameHeight frame is fitted into the control with its aspect ratio kept. OnRender recomputes the
 * shared fields OriX, OriY, RatioX and RatioY on every pass, and every ToCanvas and FromCanvas
 * conversion reads them, so conversions reflect the most recent render. Property changes and
 * collection change events only call InvalidateVisual, and WPF then runs OnRender. Mouse moves
 * update the readout and LastMousePosition, left-button releases update LastSavedX and LastSavedY,
 * and the context menu uses LastMousePosition to open a window showing a live VisualBrush crop of
 * this canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// 외곽선 Frame에 도형(사각형, 라인)을 만들기 위한 모듈
    /// </summary>
    public class AuroraCanvas : Canvas
    {
        #region -- Static Members --
        /// <summary>
        /// A bulge whose magnitude is below this value is treated as zero, so the polyline segment
        /// is drawn as a straight line and the radius formula never divides by zero.
        /// </summary>
        public const double EPS7 = 0.0000001;
        /// <summary>
        /// Default font size for labels, and the row step in frame units for the polyline position
        /// listing.
        /// </summary>
        public const int FONT_HEIGHT = 10;
        #endregion

        #region -- Readonly Members --
        /// <summary>
        /// Device pixels per DIP, read once in the constructor and passed to every FormattedText so
        /// glyphs scale with the monitor DPI.
        /// </summary>
        protected readonly double PixelDip;
        #endregion

        #region -- Protected Members --
        /// <summary>
        /// Canvas point, in DIPs, where frame coordinate (0,0) lands. OnRender sets it on every
        /// pass. With IsFlipY false, OriY is the bottom edge of the fitted frame, so frame Y grows
        /// upward on screen.
        /// </summary>
        protected double OriX, OriY;
        /// <summary>
        /// Width in DIPs of the fitted frame after margins and aspect fitting.
        /// </summary>
        protected double CFrameW;
        protected double CFrameH;
        /// <summary>
        /// Percentage of the actual size used as the total margin, half on each side. Example:
        /// ActualWidth 800 gives 800 * 10 / 100 / 2 = 40 DIPs per side. It is also reused as the
        /// readout's pixel margin.
        /// </summary>
        protected const double MARGIN_RATIO = 10.0;

        /// <summary>
        /// Copies of FrameWidth and FrameHeight taken at render time, and DrawCross scales its dash
        /// pattern by them.
        /// </summary>
        protected double FrameW;
        protected double FrameH;

        /// <summary>
        /// DIPs per frame unit on each axis, set in OnRender. RatioNorm is the length of the vector
        /// (RatioX, RatioY).
        /// </summary>
        protected double RatioX, RatioY, RatioNorm;
        /// <summary>
        /// Child text block at the top-left that shows the pointer position in frame coordinates.
        /// </summary>
        protected TextBlock tbCanvasCoordPos;

        /// <summary>
        /// While either flag is true, Canvas_MouseMove returns before updating the readout or
        /// LastMousePosition.
        /// </summary>
        protected bool MoveLock = false;
        protected bool IsContextOpen = false;
        /// <summary>
        /// Frame coordinates of the last tracked pointer move, used as the center when the context
        /// menu opens the magnification window.
        /// </summary>
        protected Point LastMousePosition;

        /// <summary>
        /// One-decimal texts of LastMousePosition, as last shown in the readout.
        /// </summary>
        protected string _CanvasXText;
        protected string _CanvasYText;

        /// <summary>
        /// Raw canvas DIP position of the last tracked pointer move, before any conversion.
        /// </summary>
        protected double LastCanvasPositionX;
        protected double LastCanvasPositionY;

        /// <summary>
        /// Title given to the magnification window when it is created.
        /// </summary>
        protected const string TITLE_MAGNIFYING_VIEW = "Magnification";
        #endregion
        /// <summary>
        /// DLL 오픈 시스템 로그
        /// </summary>
        protected static Aurora.Api.Logger Log = new Aurora.Api.Logger("AuroraCanvas");
        /// <summary>
        /// 영역의 가로 길이
        /// </summary>
        public static readonly DependencyProperty FrameWidthProperty =
            DependencyProperty.Register(
                "FrameWidth", typeof(double), typeof(AuroraCanvas),
                new PropertyMetadata(100d, OnCanvasParamChanged));

        /// <summary>
        /// Width of the drawing area in frame units; a value of 0 or less makes OnRender skip all
        /// drawing.
        /// </summary>
        public double FrameWidth
        {
            get { return (double)GetValue(FrameWidthProperty); }
            set
            {
                // The equality check covers only the CLR setter. Bindings and XAML call SetValue
                // directly, and WPF itself raises no callback when the value does not change.
                if (FrameWidth != value)
                {
                    SetValue(FrameWidthProperty, value);
                }
            }
        }

        /// <summary>
        /// 영역의 세로 길이
        /// </summary>
        public static readonly DependencyProperty FrameHeightProperty =
            DependencyProperty.Register(
                "FrameHeight", typeof(double), typeof(AuroraCanvas),
                new PropertyMetadata(100d, OnCanvasParamChanged));

        /// <summary>
        /// Height of the drawing area in frame units; a value of 0 or less makes OnRender skip all
        /// drawing.
        /// </summary>
        public double FrameHeight
        {
            get { return (double)GetValue(FrameHeightProperty); }
            set
            {
                if (FrameHeight != value)
                {
                    SetValue(FrameHeightProperty, value);
                }
            }
        }

        /// <summary>
        /// 가로, 세로 중심선을 표시할지 선택
        /// </summary>
        public static readonly DependencyProperty ShowCenterLineProperty =
            DependencyProperty.Register(
                "ShowCenterLine", typeof(bool), typeof(AuroraCanvas),
                new PropertyMetadata(false, OnCanvasParamChanged));

        /// <summary>
        /// When true, DrawDummyFrame adds a dashed red cross through the frame center.
        /// </summary>
        public bool ShowCenterLine
        {
            get { return (bool)GetValue(ShowCenterLineProperty); }
            set
            {
                if (ShowCenterLine != value)
                {
                    SetValue(ShowCenterLineProperty, value);
                }
            }
        }

        /// <summary>
        /// 배경이미지
        /// </summary>
        public static readonly DependencyProperty BgImageProperty =
            DependencyProperty.Register(
                "BgImage", typeof(BitmapImage), typeof(AuroraCanvas),
                new PropertyMetadata(null, OnCanvasParamChanged));

        /// <summary>
        /// Image that fills the frame rectangle in place of the black background.
        /// </summary>
        public BitmapImage BgImage
        {
            get { return (BitmapImage)GetValue(BgImageProperty); }
            set
            {
                if (BgImage != value)
                {
                    SetValue(BgImageProperty, value);
                }
            }
        }

        /// <summary>
        /// 도월 파라미터가 바뀔시 Callback
        /// 외부의 UI 변수 변경 반영
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        protected static void OnCanvasParamChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // One callback serves the frame, image, center-line and draw-list properties, so every
            // change ends in a redraw.
            var canvas = d as AuroraCanvas;

            // A draw list, set directly or through a binding, redraws the canvas on its changes;
            // the replaced list no longer does.
            if (e.OldValue is INotifyCollectionChanged oldList)
                oldList.CollectionChanged -= canvas.Canvas_CollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newList)
                newList.CollectionChanged += canvas.Canvas_CollectionChanged;

            // A list change and a plain value change take the same redraw path.
            canvas.UpdateCanvas();
        }

        /// <summary>
        /// 도면 업데이트
        /// 외부의 UI 변수 변경 반영
        /// </summary>
        protected void UpdateCanvas()
        {
            // Schedules OnRender on the dispatcher and does not draw at once, so several changes
            // in a row give one render.
            InvalidateVisual();
        }

        /// <summary>
        /// 그려지는 도면 점들
        /// </summary>
        public static readonly DependencyProperty DrawDotListProperty =
            DependencyProperty.Register(
                "DrawDotList", typeof(IList<DotPattern.Dot>), typeof(AuroraCanvas),
                new PropertyMetadata(null, OnCanvasParamChanged));

        /// <summary>
        /// Dots drawn in DrawExtraShapes with a 2-unit size. Assigning the same list instance again
        /// raises no property callback, so the subscription is not redone.
        /// </summary>
        public IList<DotPattern.Dot> DrawDotList
        {
            get { return (IList<DotPattern.Dot>)GetValue(DrawDotListProperty); }
            set
            {
                SetValue(DrawDotListProperty, value);
            }
        }

        /// <summary>
        /// 그려지는 도면 선들
        /// </summary>
        public static readonly DependencyProperty DrawLineListProperty =
            DependencyProperty.Register(
                "DrawLineList", typeof(IList<LinePattern.Line>), typeof(AuroraCanvas),
                new PropertyMetadata(null, OnCanvasParamChanged));

        /// <summary>
        /// Lines drawn in DrawExtraShapes, each with a 1-unit dot at both ends.
        /// </summary>
        public IList<LinePattern.Line> DrawLineList
        {
            get { return (IList<LinePattern.Line>)GetValue(DrawLineListProperty); }
            set
            {
                SetValue(DrawLineListProperty, value);
            }
        }

        /// <summary>
        /// 그려지는 도면 사각형
        /// </summary>
        public static readonly DependencyProperty DrawRectListProperty =
            DependencyProperty.Register(
                "DrawRectList", typeof(IList<RectPattern.Rect>), typeof(AuroraCanvas),
                new PropertyMetadata(null, OnCanvasParamChanged));

        /// <summary>
        /// Rectangles drawn in DrawExtraShapes with optional fill and label.
        /// </summary>
        public IList<RectPattern.Rect> DrawRectList
        {
            get { return (IList<RectPattern.Rect>)GetValue(DrawRectListProperty); }
            set
            {
                SetValue(DrawRectListProperty, value);
            }
        }

        /// <summary>
        /// 그려지는 도면 Bulge
        /// </summary>
        public static readonly DependencyProperty DrawLWPolyLineProperty =
            DependencyProperty.Register(
                "DrawLWPolyLine", typeof(IList<LWPolyLinePattern.PathElement>), typeof(AuroraCanvas),
                new PropertyMetadata(null, OnCanvasParamChanged));

        /// <summary>
        /// Polyline vertices drawn as one path. The first element's brush colors the whole path.
        /// </summary>
        public IList<LWPolyLinePattern.PathElement> DrawLWPolyLine
        {
            get { return (IList<LWPolyLinePattern.PathElement>)GetValue(DrawLWPolyLineProperty); }
            set
            {
                SetValue(DrawLWPolyLineProperty, value);
            }
        }

        /// <summary>
        /// 그려지는 도면 Cross
        /// </summary>
        public static readonly DependencyProperty DrawCrossListProperty =
            DependencyProperty.Register(
                "DrawCrossList", typeof(IList<CrossPattern.Cross>), typeof(AuroraCanvas),
                new PropertyMetadata(null, OnCanvasParamChanged));

        /// <summary>
        /// Crosses drawn in DrawExtraShapes with a 3-DIP pen and each item's dash factor.
        /// </summary>
        public IList<CrossPattern.Cross> DrawCrossList
        {
            get { return (IList<CrossPattern.Cross>)GetValue(DrawCrossListProperty); }
            set
            {
                SetValue(DrawCrossListProperty, value);
            }
        }

        /// <summary>
        /// 도면 데이터가 3종(Cross, Rect, Line)이 변경되면
        /// Canvas를 다시 그린다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Canvas_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Attached by OnCanvasParamChanged to whichever draw lists raise change notifications,
            // so adding, removing or replacing an item in any of them repaints the whole canvas.
            InvalidateVisual();
        }

        /// <summary>
        /// 현재 IsFlipY가 변경됨 (Global Property 내부에서 호출)
        /// 상태가 바뀔 때 마다 화면 갱신하도록 변경
        /// </summary>
        public static readonly DependencyProperty IsFlipYProperty =
            DependencyProperty.Register(
                "IsFlipY", typeof(bool), typeof(AuroraCanvas),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => (d as AuroraCanvas).OnFlipChanged(e)));

        /// <summary>
        /// Binds two-way by default. It picks whether OriY sits at the bottom or the top of the
        /// frame and the sign used by ToCanvasY and FromCanvasY.
        /// </summary>
        public bool IsFlipY
        {
            get { return (bool)GetValue(IsFlipYProperty); }
            set { SetValue(IsFlipYProperty, value); }
        }

        /// <summary>
        /// The new origin and sign take effect only in the next OnRender, so a redraw is required.
        /// </summary>
        protected void OnFlipChanged(object e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// 도면 Xml File 정보가 바뀌었는지 체크하는 FLAG (Global Property 내부에서 호출)
        /// XML File을 읽을 때 DrawRectList, DrawLineList, DrawCrossList가 바뀐다
        /// </summary>
        public static readonly DependencyProperty IsDataChangedProperty =
            DependencyProperty.Register(
                "IsDataChanged", typeof(bool), typeof(AuroraCanvas), 
                new PropertyMetadata(false, OnIsDataChanged));

        /// <summary>
        /// Any change of this flag, false to true or true to false, forces a redraw. Setting the
        /// value it already holds does nothing.
        /// </summary>
        public bool IsDataChanged
        {
            get { return (bool)GetValue(IsDataChangedProperty); }
            set { SetValue(IsDataChangedProperty, value); }
        }

        protected static void OnIsDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback only redraws, reading the lists as they stand at render time.
            var canvas = d as AuroraCanvas;

            canvas.InvalidateVisual();
        }

        /// <summary>
        /// 캔버스 차단 상태 - 변경되면 화면 갱신
        /// </summary>
        public static readonly DependencyProperty BlockCanvasProperty =
            DependencyProperty.Register(
                "BlockCanvas", typeof(bool), typeof(AuroraCanvas),
                new FrameworkPropertyMetadata(false, (d, e) => (d as AuroraCanvas).OnBlockCanvasChanged(e)));

        /// <summary>
        /// A change of this flag triggers a redraw through OnBlockCanvasChanged.
        /// </summary>
        public bool BlockCanvas
        {
            get { return (bool)GetValue(BlockCanvasProperty); }
            set { SetValue(BlockCanvasProperty, value); }
        }

        protected void OnBlockCanvasChanged(object e)
        {
            InvalidateVisual();
        }


        /// <summary>
        /// 마지막 Mouse Click 입력 X 좌표 (ORI 기준)
        /// 외부에 있는 Global 변수에서 참조시
        /// </summary>
        public static readonly DependencyProperty LastSavedXProperty =
            DependencyProperty.Register(
                "LastSavedX", typeof(double), typeof(AuroraCanvas),
                new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Frame X of the last left-button release, written by Handle_MouseLeftButtonUp. It has no
        /// change callback, so writing it never redraws.
        /// </summary>
        public double LastSavedX
        {
            get { return (double)GetValue(LastSavedXProperty); }
            set { SetValue(LastSavedXProperty, value); }
        }


        /// <summary>
        /// 마지막 Mouse Click 입력 Y 좌표 (ORI 기준)
        /// 외부에 있는 Global 변수에서 참조시
        /// </summary>
        public static readonly DependencyProperty LastSavedYProperty =
            DependencyProperty.Register(
                "LastSavedY", typeof(double), typeof(AuroraCanvas),
                new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Frame Y of the last left-button release, converted with the current IsFlipY direction.
        /// </summary>
        public double LastSavedY
        {
            get { return (double)GetValue(LastSavedYProperty); }
            set { SetValue(LastSavedYProperty, value); }
        }

        /// <summary>
        /// A transparent pen gives the frame rectangle no visible outline, and black is the
        /// background when BgImage is null.
        /// </summary>
        public static readonly Brush DUMMY_GLASS_PEN_BRUSH = Brushes.Transparent;
        public static readonly Brush DUMMY_GLASS_BG_BRUSH = Brushes.Black;
        public static readonly Brush DEFAULT_SHAPE_BRUSH = Brushes.Red;


        /// <summary>
        /// 캔버스 내부의 좌우 끝에 여유 마진 확보
        /// </summary>
        protected double iViewMarginW = 20.0;
        /// <summary>
        /// Starting values only, since OnRender overwrites both margins before anything is drawn.
        /// </summary>
        protected double iViewMarginH = 20.0;
        /// <summary>
        /// Frame height divided by frame width, compared in OnRender against the available area's
        /// ratio.
        /// </summary>
        protected double _ViewRatio = 1.0;

        /// <summary>
        /// Zoom kept between magnification calls and reused when a call passes no positive ratio.
        /// </summary>
        protected double MagnifyRatio = 5.0;

        /// <summary>
        /// Sets up pixel snapping, DPI, the coordinate readout, mouse handlers and a context menu
        /// entry that opens the magnifier.
        /// </summary>
        public AuroraCanvas()
        {
            SnapsToDevicePixels = true;
            // DPI is read once here, so moving the window to a monitor with another DPI does not
            // update PixelDip.
            PixelDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            //  Canvas - Mouse Input Handler
            MouseLeftButtonUp += Handle_MouseLeftButtonUp;
            tbCanvasCoordPos = new TextBlock
            {
                Foreground = Brushes.White,
                FontSize = 11
            };
            tbCanvasCoordPos.Margin = new Thickness(MARGIN_RATIO, MARGIN_RATIO, 0, 0);
            // Added as a child so the canvas layout places it at the margin offset above the drawn
            // content.
            Children.Add(tbCanvasCoordPos);
            MouseMove += Canvas_MouseMove;


            //  Context Menu
            if (ContextMenu == null)
            {
                // An existing context menu, such as one set from XAML or a style, is kept and the
                // magnifier entry is appended to it.
                ContextMenu = new ContextMenu();
            }

            // TryFindResource returns null when no "langTokens" resource is reachable from this
            // element at construction time.
            var langSource = TryFindResource("langTokens");
            var bindingHeaderTitle = new System.Windows.Data.Binding("Header");
            bindingHeaderTitle.Source = langSource;
            // This path replaces the "Header" path given to the constructor, so the header reads
            // the indexer entry of the language resource.
            bindingHeaderTitle.Path = new PropertyPath("[OpenMagnifyingView]");

            MenuItem mi = new MenuItem();
            mi.SetBinding(MenuItem.HeaderProperty, bindingHeaderTitle);
            // Opens the magnifier at the last tracked pointer position with a fixed ratio of 5.
            mi.Click += Click_ShowMagnificationWindowX5;
            ContextMenu.Items.Add(mi);

            this.IsVisibleChanged += OnVisibleChanged;
        }

        /// <summary>
        /// Closes the magnifier when the canvas becomes hidden. Closing raises Closed, which clears
        /// MagWindow and MagContent through OnMagWindowClosed.
        /// </summary>
        protected void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            if (e.NewValue is bool val)
            {
                if (val == false)
                {
                    if(MagWindow != null)
                        MagWindow.Close();
                }
            }
        }

        /// <summary>
        /// 마지막 Mouse Click 입력 위치 저장
        /// 마우스의 입력을 캔버스 내부 위치로 변경하여 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Handle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Position relative to this canvas in DIPs, converted with the ratios from the last
            // render.
            var pos = Mouse.GetPosition(this);

            LastSavedX = FromCanvasX(pos.X);
            LastSavedY = FromCanvasY(pos.Y);

            // An open magnifier follows each click and keeps the current MagnifyRatio, since no
            // ratio is passed.
            if (MagWindow != null)
            {
                ShowMagnificationWindow(LastSavedX, LastSavedY);
            }
        }


        /// <summary>
        /// Mouse 입력시 해당 좌표 출력
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // No tracking when the readout is missing or hidden, so LastMousePosition also stops
            // updating.
            if (tbCanvasCoordPos == null || tbCanvasCoordPos.Visibility != Visibility.Visible)
            {
                return;
            }

            // Freezes the readout while locked or while the context menu is open, so the menu
            // opens at the point where it was invoked.
            if (MoveLock || IsContextOpen)
                return;

            // The raw canvas position is stored first, then its frame equivalent.
            Point mousePosition = e.GetPosition(this);

            /// save position = canvas based position
            LastCanvasPositionX = mousePosition.X;
            LastCanvasPositionY = mousePosition.Y;

            // Frame coordinates, which Click_ShowMagnificationWindowX5 later uses as the magnifier
            // center.
            LastMousePosition.X = FromCanvasX(mousePosition.X);
            LastMousePosition.Y = FromCanvasY(mousePosition.Y);

            // "F1" rounds to one decimal with the current culture's separator. Example: 12.345
            // becomes "12.3".
            _CanvasXText = LastMousePosition.X.ToString("F1");
            _CanvasYText = LastMousePosition.Y.ToString("F1");

            tbCanvasCoordPos.Text = "X:" + _CanvasXText + " Y:" + _CanvasYText;
        }

        /// <summary>
        /// On Render - 캔버스가 갱신되면 OnRender가 호출
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            // The base call paints the Background brush before the frame and shapes.
            base.OnRender(dc);

            // Skips drawing when the frame has no area, which also keeps the ratio divisions below
            // from dividing by zero.
            if (FrameWidth <= 0 || FrameHeight <= 0)
                return;

            // Clips everything drawn after this point to the control bounds, so shapes outside the
            // frame do not spill over sibling elements.
            dc.PushClip(new RectangleGeometry(new Rect(new Point(0, 0), RenderSize)));

            // Snapshots the frame size for DrawCross's dash scaling.
            FrameW = FrameWidth;
            FrameH = FrameHeight;


            // Example: an 800x600 control gives margins of 40 and 30, leaving 720x540 DIPs for the
            // frame.
            iViewMarginW = ActualWidth * MARGIN_RATIO / 100 / 2;
            iViewMarginH = ActualHeight * MARGIN_RATIO / 100 / 2;
            CFrameW = ActualWidth - (iViewMarginW * 2);
            CFrameH = ActualHeight - (iViewMarginH * 2);

            // Example: a 100 by 200 frame gives 2.0, while the 720x540 area gives 0.75.
            _ViewRatio = FrameH / FrameW;

            // A frame taller than the area fits by height: CFrameW = 540 / 2 = 270, and
            // iViewMarginW = (800 - 270) / 2 = 265 centers it horizontally. Otherwise it fits by
            // width and is centered vertically.
            if (_ViewRatio > (CFrameH / CFrameW))
            {
                CFrameW = CFrameH / _ViewRatio;
                iViewMarginW = (ActualWidth - CFrameW) / 2;
            }
            else
            {
                CFrameH = CFrameW * _ViewRatio;
                iViewMarginH = (ActualHeight - CFrameH) / 2;
            }

            // The frame origin is the left edge, and the bottom edge (IsFlipY false) or top edge
            // (IsFlipY true) of the fitted rectangle. In the example, OriY = 30 + 540 = 570 when
            // not flipped.
            OriX = iViewMarginW;
            if (!IsFlipY)
                OriY = iViewMarginH + CFrameH;
            else
                OriY = iViewMarginH;


            // Because the fitting kept the aspect ratio, both ratios come out equal. Example: (800
            // - 530) / 100 = 2.7 and (600 - 60) / 200 = 2.7.
            RatioX = (ActualWidth - (iViewMarginW * 2)) / FrameW;
            RatioY = (ActualHeight - (iViewMarginH * 2)) / FrameH;

            // With both ratios at 2.7 this is about 3.818.
            RatioNorm = Math.Sqrt((RatioX * RatioX) + (RatioY * RatioY));


            // Drawing runs only after all layout fields are set, because every conversion used
            // while drawing reads them.
            Render(dc); //Render  shapes
        }

        /// <summary>
        /// Canvas에 데이터를 Rendering 한다
        /// </summary>
        /// <param name="dc"></param>
        protected virtual void Render(DrawingContext dc)
        {
            ///  가상의 프레임 만들기
            DrawDummyFrame(dc);

            ///  DrawExtraShapes 도형 그리기
            DrawExtraShapes(dc);
        }

        /// <summary>
        /// Draws polylines, dots, lines, rectangles and crosses, in that order, so later kinds
        /// cover earlier ones. Any item whose brush is null is drawn red.
        /// </summary>
        protected void DrawExtraShapes(DrawingContext dc)
        {
            if( DrawLWPolyLine != null)
            {
                if( DrawLWPolyLine != null && DrawLWPolyLine.Count > 0)
                {
                    // The whole polyline is one path with one pen, so only the first element's
                    // brush is used.
                    DrawLinesAndArcFromLWPolyLine(dc, DrawLWPolyLine, (DrawLWPolyLine[0].CustomBrush != null) ? DrawLWPolyLine[0].CustomBrush : Brushes.Red);
                }
            }

            if (DrawDotList != null)
            {
                foreach (var dot in DrawDotList)
                {
                    // Dot size 2.0 is in frame units, and ToCanvasNorm turns it into the DIP
                    // radius.
                    DrawDot(dc, dot.ORG_X, dot.ORG_Y, 0, 0, 2.0, (dot.CustomBrush != null) ? dot.CustomBrush : Brushes.Red);
                }
            }

            if (DrawLineList != null)
            {
                // Line Drawer
                foreach (var line in DrawLineList)
                {
                    // Each line gets a 1-unit dot at its start and end, drawn around the segment.
                    DrawDot(dc, line.START_X, line.START_Y, 0, 0, 1.0, (line.CustomBrush != null) ? line.CustomBrush : Brushes.Red);
                    DrawLine(dc, line.START_X, line.START_Y, line.END_X, line.END_Y, 0, 0, (line.CustomBrush != null) ? line.CustomBrush : Brushes.Red);
                    DrawDot(dc, line.END_X, line.END_Y, 0, 0, 1.0, (line.CustomBrush != null) ? line.CustomBrush : Brushes.Red);
                }
            }

            if (DrawRectList != null)
            {
                /// Rect Drawer
                /// 
                foreach (var rectangle in DrawRectList)
                {
                    // A null FillBrush leaves the rectangle unfilled. The outline falls back to
                    // red.
                    DrawRectangle(dc, rectangle.START_X, rectangle.START_Y, rectangle.END_X, rectangle.END_Y, 0, 0, (rectangle.LineBrush != null) ? rectangle.LineBrush : Brushes.Red, 1.0, rectangle.FillBrush);

                    // The label's anchor is the smaller X and the smaller Y minus 8 frame units.
                    // With IsFlipY false that point is below the rectangle on screen, and with
                    // IsFlipY true it is above. A null LineBrush makes DrawText use red.
                    if( string.IsNullOrEmpty(rectangle.Label) == false)
                    {
                        ///  Rectangle 상단에 라벨을 붙인다
                        DrawText(dc, rectangle.Label, Math.Min(rectangle.START_X, rectangle.END_X), Math.Min(rectangle.START_Y, rectangle.END_Y) - 8, 0, 0, rectangle.LineBrush, FONT_HEIGHT, TextAlignment.Center);
                    }
                }
            }

            if (DrawCrossList != null)
            {
                /// Cross Drawer

                foreach (var cross in DrawCrossList)
                {
                    // A dash factor of 0 or less gives solid strokes. The pen is 3 DIPs wide.
                    DrawCross(dc, cross.CENTER_X, cross.CENTER_Y, cross.LENGTH_X, cross.LENGTH_Y, 0, 0, (cross.CustomBrush != null)? cross.CustomBrush : Brushes.Red, cross.DASH, 3.0);
                }
            }
        }

        /// <summary>
        /// Fills the fitted frame area with the background image or black, and optionally overlays
        /// the center cross.
        /// </summary>
        protected void DrawDummyFrame(DrawingContext dc)
        {
            Rect rect = new Rect();
            rect.X = iViewMarginW;
            rect.Y = iViewMarginH;
            // The rectangle is one DIP wider and taller than the fitted frame, so it reaches the
            // far edge pixel that GetCanvasPosAndSize also extends by one.
            rect.Width = CFrameW + 1;
            rect.Height = CFrameH + 1;

            if (BgImage != null)
            {
                // UniformToFill keeps the image's aspect ratio and crops whatever overflows the
                // frame rectangle.
                ImageBrush brush = new ImageBrush
                {
                    ImageSource = BgImage,
                    Stretch = Stretch.UniformToFill
                };

                dc.DrawRectangle(brush, new Pen(DUMMY_GLASS_PEN_BRUSH, 1.0), rect);
            }
            else
            {
                dc.DrawRectangle(DUMMY_GLASS_BG_BRUSH, new Pen(DUMMY_GLASS_PEN_BRUSH, 1.0), rect);
            }

            if (ShowCenterLine)
            {
                double centerLineDash = 0.005;
                // The cross spans the whole frame through its center. The dash factor 0.005 gives
                // dash length 0.005 * FrameW and gap length 0.005 * FrameH, both in pen-thickness
                // units.
                DrawCross(dc, FrameWidth / 2, FrameHeight / 2, FrameWidth, FrameHeight, 0, 0, Brushes.Red, centerLineDash, 1.0);
            }
        }

        /// <summary>
        /// X 좌표를 캔버스 내부에 들어갈 수 있게 변환
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected double ToCanvasX(double value)
        {
            // Frame X to canvas DIP. Example with OriX 265 and RatioX 2.7: X = 10 gives 292.
            return OriX + (value * RatioX);
        }

        /// <summary>
        /// Y 좌표를 캔버스 내부에 들어갈 수 있게 변환
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected double ToCanvasY(double value)
        {
            // With IsFlipY false, a larger frame Y moves up on screen. Example with OriY 570 and
            // RatioY 2.7: Y = 10 gives 543. With IsFlipY true it moves down from the top edge.
            if (!IsFlipY)
                return OriY - (value * RatioY);
            else
                return OriY + (value * RatioY);
        }

        /// <summary>
        /// XY RND 중 큰값을 캔버스 내부에 들어갈 수 있게 변환
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected double ToCanvasNorm(double value)
        {
            // Scales a length on both axes and divides by sqrt(2), which gives value * Ratio when
            // both ratios are equal. Example: a dot size of 2 at ratio 2.7 gives a 5.4 DIP radius.
            double scaledX = value * RatioX;
            double scaledY = value * RatioY;

            return Math.Sqrt((scaledX * scaledX) + (scaledY * scaledY)) / Math.Sqrt(2);
        }

        /// <summary>
        /// X값을 Canvas에서 디바이스 좌표계로 변환
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected double FromCanvasX(double value)
        {
            // Inverse of ToCanvasX. Example: 292 gives (292 - 265) / 2.7 = 10. The ratios are zero
            // until the first render, and the double division then gives infinity or NaN.
            return (value - (OriX)) / RatioX;
        }

        /// <summary>
        /// Y값을 Canvas에서 디바이스 좌표계로 변환
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected double FromCanvasY(double value)
        {
            // Inverse of ToCanvasY under the same IsFlipY direction, so a round trip returns the
            // input.
            if (!IsFlipY)
                return ((OriY) - value) / RatioY;
            else
                return (value - (OriY)) / RatioY;
        }

        /// <summary>
        /// DataGrid에 표시할 좌표계로 변환
        /// </summary>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        /// <param name="areaStartX"></param>
        /// <param name="areaStartY"></param>
        /// <returns></returns>
        public (double x, double w, double y, double h) GetCanvasPosAndSize(double startX, double startY,
            double endX, double endY, double areaStartX = 0.0, double areaStartY = 0.0)
        {
            // Converts both corners and then orders them, so any corner order and either Y
            // direction give the top-left corner. The tuple order is x, w, y, h. Example: (0,0) to
            // (10,20) gives x 265, w 28, y 516, h 55, with 1 added to each span.
            double x1 = ToCanvasX(areaStartX + startX);
            double x2 = ToCanvasX(areaStartX + endX);
            double y1 = ToCanvasY(areaStartY + startY);
            double y2 = ToCanvasY(areaStartY + endY);

            return (x1 < x2 ? x1 : x2, Math.Abs(x1 - x2) + 1, y1 < y2 ? y1 : y2, Math.Abs(y1 - y2) + 1);
        }

        /// <summary>
        /// DataGrid에 표시할 좌표계로 변환
        /// </summary>
        /// <param name="orgX"></param>
        /// <param name="orgY"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        /// <param name="areaStartX"></param>
        /// <param name="areaStartY"></param>
        /// <returns></returns>
        public (double x, double w, double y, double h) GetCanvasPosAndSize2(double orgX, double orgY,
            double sizeX, double sizeY, double areaStartX = 0.0, double areaStartY = 0.0)
        {
            // Same result as GetCanvasPosAndSize, but for a box given by its center and full size.
            // Example: center X 50 and width 10 span frame X 45 to 55.
            double x1 = ToCanvasX(areaStartX + orgX - sizeX / 2);
            double x2 = ToCanvasX(areaStartX + orgX + sizeX / 2);
            double y1 = ToCanvasY(areaStartY + orgY - sizeY / 2);
            double y2 = ToCanvasY(areaStartY + orgY + sizeY / 2);

            return (x1 < x2 ? x1 : x2, Math.Abs(x1 - x2) + 1, y1 < y2 ? y1 : y2, Math.Abs(y1 - y2) + 1);
        }

        /// <summary>
        /// Rectangle 그리기
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        /// <param name="areaStartX"></param>
        /// <param name="areaStartY"></param>
        /// <param name="brush"></param>
        /// <param name="brushSize"></param>
        protected void DrawRectangle(DrawingContext dc, double startX, double startY,
            double endX, double endY, double areaStartX, double areaStartY, Brush brush = null, 
            double brushSize = 1.0, Brush fillBrush = null)
        {
            // A null context is ignored without drawing anything.
            if (dc != null)
            {
                Rect rect = new Rect();

                (double x, double w, double y, double h) = GetCanvasPosAndSize(startX, startY, endX, endY, areaStartX, areaStartY);

                rect.X = x;
                rect.Width = w;
                rect.Y = y;
                rect.Height = h;

                // An outline brush passed as null becomes white here, whereas DrawExtraShapes has
                // already replaced null with red.
                if (brush == null)
                {
                    brush = Brushes.White;
                }

                // A null fillBrush draws only the outline.
                dc.DrawRectangle(fillBrush, new Pen(brush, brushSize), rect);
            }
        }

        /// <summary>
        /// DrawCross - Draw Cross (for Target Mark draw)
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="origX"></param>
        /// <param name="origY"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        /// <param name="areaStartX"></param>
        /// <param name="areaStartY"></param>
        /// <param name="brush"></param>
        /// <param name="dash"></param>
        /// <param name="brushSize"></param>
        protected void DrawCross(DrawingContext dc, double origX, double origY,
            double sizeX, double sizeY, double areaStartX, double areaStartY, Brush brush = null,
            double dash = -1, double brushSize = 1.0)
        {
            // Draws a horizontal and a vertical line through the center, each as long as the given
            // frame-unit size.
            if (dc != null)
            {
                double x1 = ToCanvasX(areaStartX + origX - sizeX / 2);
                double x2 = ToCanvasX(areaStartX + origX + sizeX / 2);
                double y1 = ToCanvasY(areaStartY + origY - sizeY / 2);
                double y2 = ToCanvasY(areaStartY + origY + sizeY / 2);

                Point fromPoint = new Point();
                Point toPoint = new Point();

                // The endpoints are ordered left to right at the middle Y, so the stroke direction
                // does not depend on IsFlipY.
                fromPoint.X = x1 < x2 ? x1 : x2;
                fromPoint.Y = (y1 + y2) / 2;

                toPoint.X = x1 < x2 ? x2 : x1;
                toPoint.Y = (y1 + y2) / 2;

                if (brush == null)
                {
                    brush = Brushes.White;
                }
                Pen pen = new Pen(brush, brushSize);

                // In WPF dash arrays, values are multiples of the pen thickness. Example: dash
                // 0.01 on a 100 by 200 frame gives dashes of 1 and gaps of 2 thicknesses.
                if (dash > 0)
                {
                    var dashes = new DoubleCollection(new double[] { dash * FrameW, dash * FrameH });
                    pen.DashStyle = new DashStyle(dashes, 0);
                }

                dc.DrawLine(pen, fromPoint, toPoint);

                // The vertical stroke reuses the same pen and dash pattern, ordered top to bottom.
                fromPoint.X = (x1 + x2) / 2;
                fromPoint.Y = y1 < y2 ? y1 : y2;

                toPoint.X = (x1 + x2) / 2;
                toPoint.Y = y1 < y2 ? y2 : y1;

                dc.DrawLine(pen, fromPoint, toPoint);
            }
        }

        /// <summary>
        /// 선의 시점, 종점을 이용한 선 그리기
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        /// <param name="areaStartX"></param>
        /// <param name="areaStartY"></param>
        /// <param name="brush"></param>
        /// <param name="brushSize"></param>
        protected void DrawLine(DrawingContext dc, double startX, double startY, double endX, double endY,
            double areaStartX, double areaStartY, Brush brush = null, double brushSize = 1.0)
        {
            // Both endpoints are offset by the area start and then converted, so a non-zero area
            // start shifts the whole line.
            if (dc != null)
            {
                Point fromPoint = new Point();
                Point toPoint = new Point();

                fromPoint.X = ToCanvasX(areaStartX + startX);
                fromPoint.Y = ToCanvasY(areaStartY + startY);

                toPoint.X = ToCanvasX(areaStartX + endX);
                toPoint.Y = ToCanvasY(areaStartY + endY);

                if (brush == null)
                {
                    brush = Brushes.White;
                }

                dc.DrawLine(new Pen(brush, brushSize), fromPoint, toPoint);
            }
        }

        /// <summary>
        /// Dot 그리기
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="originX"></param>
        /// <param name="originY"></param>
        /// <param name="areaStartX"></param>
        /// <param name="areaStartY"></param>
        /// <param name="dotSize"></param>
        /// <param name="brush"></param>
        /// <param name="brushSize"></param>
        protected void DrawDot(DrawingContext dc, double originX, double originY, double areaStartX,
            double areaStartY, double dotSize, Brush brush = null, double brushSize = 1.0)
        {
            // A dot size near zero is replaced by 2, so a dot is always visible.
            if (dc != null)
            {
                if (Math.Abs(dotSize) < 0.001)
                {
                    dotSize = 2.0;
                }

                Point center = new Point();
                center.X = ToCanvasX(areaStartX + originX);
                center.Y = ToCanvasY(areaStartY + originY);

                // The radius comes from the frame-unit size, so dots scale with zoom and do not
                // stay a fixed number of pixels.
                var radius = ToCanvasNorm(dotSize);

                if (brush == null)
                {
                    brush = Brushes.White;
                }

                // One brush both fills and outlines the circle, so the outline grows the dot by
                // half the pen width.
                dc.DrawEllipse(brush, new Pen(brush, brushSize), center, radius, radius);
            }
        }

        /// <summary>
        /// Draws a single arc between two frame points from a bulge value, and the endpoints are
        /// converted to canvas DIPs first.
        /// </summary>
        protected void DrawArcFromLWPolyLine(DrawingContext dc, double startX, double startY,
            double endX, double endY, double bulge, double areaStartX, double areaStartY, Brush brush = null, double brushSize = 1.0)
        {
            if (dc != null)
            {
                if (brush == null)
                {
                    brush = Brushes.White;
                }

                Pen pen = new Pen(brush, brushSize);

                startX = ToCanvasX(areaStartX + startX);
                startY = ToCanvasY(areaStartY + startY);

                endX = ToCanvasX(areaStartX + endX);
                endY = ToCanvasY(areaStartY + endY);

                var abs_val = Math.Abs(bulge);

                // The radius is chord * (1 + b^2) / (4 * |b|) with the chord measured in DIPs.
                // Example: a 10-DIP chord with bulge 1 gives a radius of 5, which is a half
                // circle.
                var radius = Math.Sqrt(Math.Pow(endX - startX, 2) + Math.Pow(endY - startY, 2)) * ((1 + Math.Pow(abs_val, 2)) / (4 * abs_val));

                PathGeometry path = new PathGeometry();
                PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = new Point(startX, startY);

                ArcSegment arcSegment = new ArcSegment();
                arcSegment.Point = new Point(endX, endY);
                arcSegment.Size = new System.Windows.Size(radius, radius);
                // A magnitude above 1 selects the arc of more than 180 degrees. The sign of the
                // bulge sets the sweep direction on screen.
                arcSegment.IsLargeArc = abs_val > 1;
                arcSegment.SweepDirection = ((bulge > 0) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise);

                pathFigure.Segments.Add(arcSegment);

                path.Figures.Add(pathFigure);

                // Null fill, so only the arc stroke appears.
                dc.DrawGeometry(null, pen, path);
            }
        }

        /// <summary>
        /// Turns consecutive vertices into straight or arc segments and strokes them all in one
        /// geometry. A list with fewer than two points draws nothing but an empty path.
        /// </summary>
        protected void DrawLinesAndArcFromLWPolyLine(DrawingContext dc, IList<LWPolyLinePattern.PathElement> pathList, Brush brush = null, double brushSize = 1.0,
                                                    bool showLabel = false, bool showPos = false)
        {
            if (dc != null)
            {
                if (brush == null)
                {
                    brush = DEFAULT_SHAPE_BRUSH;
                }

                Pen pen = new Pen(brush, brushSize);

                PathGeometry path = new PathGeometry();

                // Walks every pair of neighboring vertices, i and i + 1.
                for (int iii = 0; iii < pathList.Count - 1; iii++)
                {
                    /// 좌표 표시
                    DrawDot(dc, pathList[iii].X, pathList[iii].Y, 0, 0, 2.0, brush, brushSize);

                    // The index label is placed 5 frame units right of and above the vertex (above
                    // when IsFlipY is false).
                    if (showLabel)
                        DrawText(dc, string.Format("#{0}", iii), pathList[iii].X + 5, pathList[iii].Y + 5, 0, 0, brush, FONT_HEIGHT, TextAlignment.Center);

                    // The listing goes at fixed frame position X 50, one row per vertex. Example:
                    // vertex 2 is at Y = 2 * 10 + 5 = 25 frame units.
                    if (showPos)
                        DrawText(dc, string.Format("#{0}[{1},{2}],Bulge[{3}]", iii, pathList[iii].X.ToString("N2"), pathList[iii].Y.ToString("N2"), pathList[iii].Bulge.ToString("N2")),
                            50,
                            iii * FONT_HEIGHT + 5, 0, 0, brush, FONT_HEIGHT, TextAlignment.Center);

                    /// From Point
                    double startX = ToCanvasX(pathList[iii].X);
                    double startY = ToCanvasY(pathList[iii].Y);

                    /// To Point
                    double endX = ToCanvasX(pathList[iii + 1].X);
                    double endY = ToCanvasY(pathList[iii + 1].Y);

                    /// Blulge 값 계산 (호에 대한 그리는 방식이 달라서 대어주었다...)
                    var bulge = pathList[iii + 1].Bulge;

                    // Each segment becomes its own figure, and all of them go into one
                    // PathGeometry so a single DrawGeometry call strokes the whole polyline.
                    PathFigure pathFigure = new PathFigure();

                    // Straight segment for a bulge near zero. Without this branch, the radius
                    // formula divides by 4 * 0.
                    if (Math.Abs(bulge) < EPS7)
                    {
                        pathFigure.StartPoint = new Point(startX, startY);

                        LineSegment lineSegment = new LineSegment() { Point = new Point(endX, endY) };

                        pathFigure.Segments.Add(lineSegment);
                    }
                    else
                    {
                        var abs_val = Math.Abs(bulge);

                        // Uses the same radius formula as DrawArcFromLWPolyLine, applied to the
                        // DIP chord.
                        var radius = Math.Sqrt(Math.Pow(endX - startX, 2) + Math.Pow(endY - startY, 2)) * ((1 + Math.Pow(abs_val, 2)) / (4 * abs_val));

                        pathFigure.StartPoint = new Point(startX, startY);

                        ArcSegment arcSegment = new ArcSegment();

                        arcSegment.Point = new Point(endX, endY);
                        arcSegment.Size = new System.Windows.Size(radius, radius);
                        // A bulge above 1 in magnitude is an arc of more than 180 degrees.
                        arcSegment.IsLargeArc = abs_val > 1;
                        // A positive bulge sweeps clockwise and a negative one counterclockwise,
                        // in screen coordinates.
                        arcSegment.SweepDirection = ((bulge > 0) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise);

                        pathFigure.Segments.Add(arcSegment);
                    }
                    path.Figures.Add(pathFigure);
                }

                // One pen strokes every figure with no fill, so closed shapes stay hollow.
                dc.DrawGeometry(null, pen, path);
            }
        }

        /// <summary>
        /// 텍스트 출력
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="text"></param>
        /// <param name="origX"></param>
        /// <param name="origY"></param>
        /// <param name="areaStartX"></param>
        /// <param name="areaStartY"></param>
        /// <param name="brush"></param>
        /// <param name="fontHeight"></param>
        protected void DrawText(DrawingContext dc, string text, double origX, double origY, double areaStartX,
            double areaStartY, Brush brush = null, int fontHeight = FONT_HEIGHT, TextAlignment align = TextAlignment.Center)
        {
            // Draws one string near a frame point, using the given brush (red when null), font
            // size and alignment.
            if (dc != null)
            {
                if (brush == null)
                {
                    brush = DEFAULT_SHAPE_BRUSH;
                }

                // PixelDip makes the glyphs render at the right size for the monitor DPI read at
                // construction.
                FormattedText formatText = new FormattedText(text,
                                                             System.Globalization.CultureInfo.GetCultureInfo("ko-KR"),
                                                             FlowDirection.RightToLeft,
                                                             new Typeface("Arial"),
                                                             fontHeight,
                                                             brush,
                                                             PixelDip);
                formatText.TextAlignment = align;

                // The text is moved left by an eighth of its width and up by half its height.
                // Example: text 40 wide and 12 high is shifted by -5 and -6 DIPs.
                double textX = ToCanvasX(areaStartX + origX) - (formatText.Width / 8);
                double textY = ToCanvasY(areaStartY + origY) - (formatText.Height / 2);

                Point _textPoint = new Point(textX, textY);

                dc.DrawText(formatText, _textPoint);
            }
        }

        /// <summary>
        /// 지정한 캔버스에 문자열을 출력한다.
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="texts"></param>
        /// <param name="origX"></param>
        /// <param name="origY"></param>
        /// <param name="areaStartX"></param>
        /// <param name="areaStartY"></param>
        protected void DrawText(DrawingContext dc, List<string> texts, double origX, double origY,
            double areaStartX, double areaStartY, Brush brush = null)
        {
            // Stacks the strings vertically around one frame point, each centered horizontally on
            // it.
            if (dc != null)
            {
                for (int i = 0; i < texts.Count; i++)
                {
                    // Only the first pass can replace a null brush, and later strings reuse that
                    // red brush.
                    if (brush == null)
                    {
                        brush = DEFAULT_SHAPE_BRUSH;
                    }
                
                    FormattedText formatText = new FormattedText(texts[i],
                                                             System.Globalization.CultureInfo.GetCultureInfo("ko-KR"),
                                                             FlowDirection.LeftToRight,
                                                             new Typeface("Arial"),
                                                             FONT_HEIGHT,
                                                             brush,
                                                             PixelDip);
                    formatText.TextAlignment = TextAlignment.Center;

                    double textX = ToCanvasX(areaStartX + origX);
                    // Row offsets use integer division of the count. With 3 strings the rows sit
                    // at -1, 0 and +1 text heights; with 4 strings at -2, -1, 0 and +1.
                    double textY = ToCanvasY(areaStartY + origY) + (formatText.Height * (i - texts.Count / 2));

                    Point _textPoint = new Point(textX, textY);

                    dc.DrawText(formatText, _textPoint);
                }
            }
        }

        #region -- Magnification View Related Functions --
        /// <summary>
        /// The magnifier centers on the last tracked pointer position, which is frozen while the
        /// context menu is open.
        /// </summary>
        protected void Click_ShowMagnificationWindowX5(object sender, RoutedEventArgs e)
        {
            ShowMagnificationWindow(LastMousePosition.X, LastMousePosition.Y, 5);
        }

        /// <summary>
        /// At most one magnifier exists. Its window and content are created together and cleared
        /// together when the window closes.
        /// </summary>
        protected System.Windows.Window MagWindow;
        protected UCMagnification MagContent;

        /// <summary>
        /// Shows or updates the magnifier around a frame point. A positive ratio replaces
        /// MagnifyRatio, and any other value keeps the stored one.
        /// </summary>
        protected void ShowMagnificationWindow(double centerX, double centerY, double magnifyRatio = 0)
        {
            if( magnifyRatio > 0)
                MagnifyRatio = magnifyRatio;

            // Keeps the capture size division below finite.
            if (MagnifyRatio <= 0)
                MagnifyRatio = 1;

            Log.I($"Center[{centerX}, {centerY}], Ratio[{MagnifyRatio}]", "ShowMagnificationWindow");

            double OrigSize = 500;
            // A 500-DIP window shows a capture square of 500 / ratio DIPs. Example: ratio 5
            // captures 100 DIPs, so the view is enlarged five times.
            double capSize = OrigSize / MagnifyRatio;

            // The first call builds the content and window; later calls only update the existing
            // content.
            if (MagContent == null)
            {
                MagContent = new UCMagnification();
                MagContent.Ratio = MagnifyRatio;
                MagContent.CenterX = centerX;
                MagContent.CenterY = centerY;
                // Zoom requests from the magnifier content come back through ProcessRatioChanged
                // and then into this method.
                MagContent.CmdRatioChanged = new Aurora.View.DelegateCommand(ProcessRatioChanged);

                MagWindow = new System.Windows.Window();
                MagWindow.Content = MagContent;
                MagWindow.Title = TITLE_MAGNIFYING_VIEW;
                MagWindow.Width = OrigSize;
                MagWindow.Height = OrigSize;
                MagWindow.Left = 0;
                MagWindow.Top = 0;
                MagWindow.Topmost = true;
                // Clearing the references on close makes the next call create a new window.
                MagWindow.Closed += OnMagWindowClosed;
            }
            else
            {
                MagContent.Ratio = MagnifyRatio;
                MagContent.CenterX = centerX;
                MagContent.CenterY = centerY;
            }

            // The capture square is centered on the point's canvas position. Example: center X 10
            // maps to 292, so the square starts at 292 - 50 = 242 for ratio 5.
            MagContent.RectangleBrush = GetCaptureVisualBrush(
                ToCanvasX(centerX) - capSize / 2,
                ToCanvasY(centerY) - capSize / 2,
                capSize, capSize);

            // The caption has the local time of this call and the frame center to three decimals.
            MagContent.Caption = "DateTime : " + DateTime.Now.ToString("yyyyMMdd_HH:mm:ss") + "\nCenter (X:" + centerX.ToString("N3") + " Y:" + centerY.ToString("N3") + ")";

            // Show keeps the window modeless, so the canvas stays usable while the magnifier is
            // open.
            MagWindow.Show();
            MagWindow.Focus();
        }

        /// <summary>
        /// Expects a (centerX, centerY, ratio) tuple of doubles. Null or any other type is ignored.
        /// </summary>
        protected void ProcessRatioChanged(object obj)
        {
            if (obj == null)
                return;

            if (obj is Tuple<double, double, double> param)
            {
                ShowMagnificationWindow(param.Item1, param.Item2, param.Item3);
            }
        }

        /// <summary>
        /// Runs on every close of the window, including the close made in OnVisibleChanged.
        /// </summary>
        protected void OnMagWindowClosed(object sender, EventArgs e)
        {
            MagWindow = null;
            MagContent = null;
        }

        /// <summary>
        /// A VisualBrush of this canvas tracks later repaints. The viewbox is in absolute canvas
        /// DIPs, so it selects the given square of the rendered canvas.
        /// </summary>
        protected System.Windows.Media.VisualBrush GetCaptureVisualBrush(double startPosX, double startPosY, double width, double height)
        {
            return new VisualBrush(this)
            {
                Visual = this,
                Viewbox = new System.Windows.Rect(startPosX, startPosY, width, height),
                ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute
            };
        }
        #endregion
    }
}
