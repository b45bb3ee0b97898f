/*
 * Pop-up calculator window that edits a number as text and hands the confirmed text back through a
 * callback. Value holds the operand being typed and is copied into TextDisplay whenever it is
 * non-empty. Op1 and Op hold the pending left operand and operator, and TextHistory records the
 * expression typed so far. The button handlers share the IsFirst and IsCalculated flags to decide
 * whether a keystroke replaces the current text or appends to it. Callers set the properties,
 * place the window next to an element with SetWindowControl, and then show it; it closes on
 * deactivation, Cancel, or an OK whose display parses to a finite number.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls.Dialog
{
    /// <summary>
    /// WinCalculator.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WinCalculator : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// INotifyPropertyChanged interface function... 
        /// if not use this function, you have to use function(MVVM -> INotifyPropertyChanged) and then raise change.
        /// set function old value->new value return(change) -> OnPropertyChanged execute(action) variables.
        /// </summary>
        protected bool SetProperty<S>(ref S storage, S value, [System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            // Equal values return false without raising PropertyChanged, so bindings refresh only
            // on a real change; setters that call this still run their own follow-up code either
            // way.
            if (Equals(storage, value)) return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name when the argument
        /// is omitted.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            }
        }

        /// <summary>
        /// The backing fields are public, so writing one directly skips change notification.
        /// </summary>
        public string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set
            {
                SetProperty(ref _Unit, value);
            }
        }

        public string _Value;
        public string Value
        {
            get => _Value;
            set
            {
                SetProperty(ref _Value, value);
                // An empty Value, as set after an operator press, leaves TextDisplay on the
                // previous number, so the display keeps showing the last operand or running result
                // until the next one is typed.
                if (value != "")
                {
                    // 如果value有值才更新TextDisplay
                    TextDisplay = value;
                }
            }
        }

        public string _TextDisplay;
        /// <summary>
        /// What the dialog shows and what OK returns. It is fed by Value and by the running result
        /// in OperatorButton_Click.
        /// </summary>
        public string TextDisplay
        {
            get => _TextDisplay;
            set => SetProperty(ref _TextDisplay, value);
        }

        public string _TextHistory;
        public string TextHistory
        {
            get { return _TextHistory; }
            set
            {
                SetProperty(ref _TextHistory, value);
            }
        }

        public string _TextRange;
        public string TextRange
        {
            get { return _TextRange; }
            set
            {
                SetProperty(ref _TextRange, value);
            }
        }

        /// <summary>
        /// The operator text comes from the pressed button's content; calculate recognises only
        /// "+", "-", "*" and "/".
        /// </summary>
        public string Op { get; set; }

        /// <summary>
        /// Pending left operand. Null means no operation is in progress, which the digit and
        /// operator handlers take as the start of a new history.
        /// </summary>
        public double? Op1 { get; set; }

        /// <summary>
        /// Filled by the parse of TextDisplay in ButtonOK_Click.
        /// </summary>
        public double Number;
        /// <summary>
        /// Set after "=", so the next digit or point press discards the result and starts a new
        /// number instead of appending to it.
        /// </summary>
        private bool IsCalculated;
        public int _DecimalPlaces;
        /// <summary>
        /// The setter touches ButtonPoint, so it works only after InitializeComponent has run. The
        /// same value sets the rounding used for * and / in calculate.
        /// </summary>
        public int DecimalPlaces
        {
            get => _DecimalPlaces;
            set
            {
                SetProperty(ref _DecimalPlaces, value);
                // Zero places disables the point button, so only integers can be typed.
                if (value > 0)
                    ButtonPoint.IsEnabled = true;
                else
                    ButtonPoint.IsEnabled = false;
            }
        }

        /// <summary>
        /// Write-only. When minus is not allowed, the button collapses and Button0 spans columns 0
        /// and 1 to fill its slot; otherwise Button0 sits alone in column 1.
        /// </summary>
        public bool IsAllowMinus
        {
            set
            {
                ButtonMinus.IsEnabled = value;
                if (value)
                {
                    ButtonMinus.Visibility = Visibility.Visible;
                    Grid.SetColumn(Button0, 1);
                    Grid.SetColumnSpan(Button0, 1);
                }
                else
                {
                    ButtonMinus.Visibility = Visibility.Collapsed;
                    Grid.SetColumn(Button0, 0);
                    Grid.SetColumnSpan(Button0, 2);
                }
            }
        }

        /// <summary>
        /// True until the first edit, so the first digit replaces a preset Value: with Value
        /// "12.5", typing 3 gives "3", not "12.53".
        /// </summary>
        private bool IsFirst = true;
        private bool _IsClosing;
        /// <summary>
        /// Stored by SetControl, so Window_SizeChanged can reposition against the same owner window
        /// and element.
        /// </summary>
        private Window _OnwerWindow;
        private FrameworkElement _Element;

        /// <summary>
        /// Receives TextDisplay when OK succeeds; it is not called on Cancel or on a close through
        /// deactivation.
        /// </summary>
        public Action<string> ResultCallback;

        public WinCalculator()
        {
            InitializeComponent();
            // Clicking outside closes the dialog as a cancel; _IsClosing makes the handler skip
            // once OK or Cancel has started closing.
            Deactivated += WindowDeactivated;
            // The XAML bindings resolve against this window's own properties.
            DataContext = this;
        }

        private void WindowDeactivated(object sender, EventArgs e)
        {
            if (_IsClosing == true) return;
            this.Close();
        }

        private void NumberButton_Click(object sender, RoutedEventArgs e)
        {
            string str;

            str = ((Button)sender).Content.ToString();

            // With no pending operand, the digit starts a new expression, so the old history line
            // is cleared.
            if (Op1 == null)
            {
                TextHistory = "";
            }

            // After "=", the result is dropped and entry restarts from "0"; the branch below then
            // handles the digit.
            if (IsCalculated)
            {
                Value = "0";
                IsCalculated = false;
            }

            // A lone "0" is replaced rather than extended, so no leading zeros appear: typing 0
            // keeps "0", and typing 7 gives "7".
            if (Value == "0")
            {
                if (str == "0")
                {
                    return;
                }
                else
                {
                    Value = str;
                    IsFirst = false;
                    return;
                }
            }
            else if (Value.StartsWith("-") && Value.Length > 1 && Value.Substring(1) == "0")
            {
                // Same rule after a sign: on "-0", a 0 is ignored and a 5 gives "-5".
                if (str == "0")
                {
                    return;
                }
                else
                {
                    Value = "-" + str;
                    IsFirst = false;
                    return;
                }
            }

            if (IsFirst)
            {
                Value = string.Empty;
                IsFirst = false;
            }

            AddChracter(str);
        }


        /// <summary>
        /// Toggles a leading minus on the current text, so "12" becomes "-12" and back again. After
        /// "=", it negates the shown result in place instead of starting a new number.
        /// </summary>
        private void ButtonMinus_Click(object sender, RoutedEventArgs e)
        {
            if (IsCalculated)
                IsCalculated = false;

            if (Value.StartsWith("-"))
            {
                Value = Value.Substring(1, Value.Length - 1);
            }
            else
            {
                Value = "-" + Value;
            }
            IsFirst = false;
        }

        private void ButtonPoint_Click(object sender, RoutedEventArgs e)
        {
            if (IsCalculated)
            {
                Value = "0";
                IsCalculated = false;
            }

            // The point is typed as the culture's decimal separator, which double.TryParse reads.
            string point = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Only one separator is allowed per number, so a second press is ignored.
            if (Value.Contains(point))
                return;

            if (IsFirst)
                IsFirst = false;

            // Right after an operator, Value is empty, so the point becomes "0." rather than a
            // bare separator.
            if (Value.Length == 0)
            {
                AddChracter("0");
            }

            AddChracter(point);
        }

        private void OperatorButton_Click(object sender, RoutedEventArgs e)
        {
            string str;
            double num;

            str = ((Button)sender).Content.ToString();

            // Pressing a second operator in a row replaces the last one in the history, e.g. "5+"
            // becomes "5*", provided that last character equals the current Op.
            if (Value.Length == 0)
            {
                if (Op == TextHistory.Substring(TextHistory.Length - 1))
                {
                    Op = str;
                    TextHistory = TextHistory.Substring(0, TextHistory.Length - 1) + str;
                }
                return;
            }

            // Text that does not parse, such as a lone "-", makes the press do nothing.
            if (double.TryParse(Value, out num))
            {
                // The first operand starts a new history. Later operators fold left to right: for
                // 2 + 3 *, Op1 becomes 5 and 5 is displayed.
                if (Op1 == null)
                {
                    TextHistory = "";
                    Op1 = num;
                }
                else
                {
                    Op1 = calculate(Op, (double)Op1, num);
                    TextDisplay = Op1.ToString();
                }

                Op = str;
                Value = "";

                // Negative operands are wrapped in parentheses in the history, e.g. "5-(-2)+".
                if (num >= 0)
                {
                    TextHistory = TextHistory + num.ToString() + Op;
                }
                else
                {
                    TextHistory = TextHistory + "(" + num.ToString() + ")" + Op;
                }
            }


        }

        /// <summary>
        /// "=" needs a pending operand and a parsable Value. For Op1 2, Op "+" and Value "3", Value
        /// (and so TextDisplay) becomes "5", the history reads "2+3", and Op1 returns to null.
        /// </summary>
        private void CalculateButton_Click(object sender, RoutedEventArgs e)
        {
            if (Op1 != null && double.TryParse(Value, out double num))
            {
                Value = calculate(Op, (double)Op1, num).ToString();
                Op1 = null;
                if (num >= 0)
                {
                    TextHistory = TextHistory + num.ToString();
                }
                else
                {
                    TextHistory = TextHistory + "(" + num.ToString() + ")";
                }

                IsCalculated = true;
            }
        }

        /// <summary>
        /// Only * and / are rounded to DecimalPlaces; with 0 places, 5/2 gives 2 because Math.Round
        /// rounds halves to even by default. Division by zero gives infinity or NaN, which OK
        /// refuses, and any other operator string returns 0.
        /// </summary>
        private double calculate(string op, double op1, double op2)
        {
            if (op == "+")
            {
                return op1 + op2;
            }
            else if (op == "-")
            {
                return op1 - op2;
            }
            else if (op == "*")
            {
                return Math.Round(op1 * op2, DecimalPlaces);
            }
            else if (op == "/")
            {
                return Math.Round(op1 / op2, DecimalPlaces);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Removes the last character; removing the final one leaves "0", so "7" becomes "0".
        /// </summary>
        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            if (IsFirst)
                IsFirst = false;

            if (!string.IsNullOrEmpty(Value))
                Value = Value.Substring(0, Value.Length - 1);

            if (string.IsNullOrEmpty(Value))
            {
                Value = "0";
                return;
            }
        }

        /// <summary>
        /// Resets the entry to "0" and drops the pending operand and the history.
        /// </summary>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            Value = "0";
            Op1 = null;
            TextHistory = "";
            if (IsFirst)
                IsFirst = false;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // A trailing '.' is trimmed, so "12." is returned as "12".
            if (TextDisplay.Last() == '.')
            {
                TextDisplay = TextDisplay.Substring(0, TextDisplay.Length - 1);
            }

            // Infinity or NaN, e.g. from a division by zero, is no result.
            if (double.TryParse(TextDisplay, out Number) && double.IsFinite(Number))
            {
                // The callback gets the display text, not Number. The window closes only when the
                // parse succeeds, so an invalid display keeps it open.
                if (ResultCallback != null) ResultCallback(TextDisplay);

                this._IsClosing = true;
                this.Close();

            }


        }

        private void AddChracter(string text)
        {
            Value += text;
        }

        /// <summary>
        /// Closes without calling ResultCallback.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this._IsClosing = true;
            this.Close();
        }

        /// <summary>
        /// Re-runs placement with the stored owner and element, because the fallback positions
        /// depend on this window's Width and Height.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetWindowControl(_OnwerWindow, _Element);
        }

        /// <summary>
        /// Positions the window against the application's main window.
        /// </summary>
        internal void SetControl(FrameworkElement element)
        {
            Window wdwMain = Application.Current.MainWindow;

            SetControl(wdwMain, element);
        }

        public void SetWindowControl(Window window, FrameworkElement element)
        {
            SetControl(window, element);
        }

        /// <summary>
        /// Converts the element's origin to screen coordinates, then tries positions in turn. It
        /// keeps the first one whose right and bottom edges fall inside the main window's screen
        /// area.
        /// </summary>
        private void SetControl(Window window, FrameworkElement element)
        {
            _OnwerWindow = window;
            _Element = element;

            Window wdwMain = Application.Current.MainWindow;
            Point ptMAINScreen = wdwMain.PointToScreen(new Point(0.0, 0.0));
            Point ptW = element.TransformToAncestor(window).Transform(new Point(0, 0));
            Point ptScreen = element.PointToScreen(new Point(0, 0));

            Point ptWdwScreen = window.PointToScreen(new Point(0, 0));

            // The element's screen origin is its offset inside the window plus the window's own
            // screen origin.
            ptW.X += ptWdwScreen.X;
            ptW.Y += ptWdwScreen.Y;

            // First choice: to the right of the element, 45 units above its top. For an element at
            // (100, 200) that is 80 wide, this gives Left 180 and Top 155.
            Left = ptW.X + element.ActualWidth;
            Top = ptW.Y - 45;

            if (Left + this.Width < ptMAINScreen.X + wdwMain.Width && Top + this.Height < ptMAINScreen.Y + wdwMain.Height) return;

            // Second choice: right edge aligned with the element's right edge, just below it, or
            // just above it if below overflows.
            Left -= this.Width;
            Top = ptW.Y + element.ActualHeight;
            if (Left + this.Width < ptMAINScreen.X + wdwMain.Width)
            {
                if (Top + this.Height < ptMAINScreen.Y + wdwMain.Height) return;

                Top = ptW.Y - this.Height;

                if (Left + this.Width < ptMAINScreen.X + wdwMain.Width && Top + this.Height < ptMAINScreen.Y + wdwMain.Height) return;
            }

            // Third choice: to the left of the element at the first choice's height; it also
            // requires the left edge to stay inside the main window.
            Left = ptW.X - this.Width;
            Top = ptW.Y - 45;
            if (Top + this.Height < ptMAINScreen.Y + wdwMain.Height && Left > ptMAINScreen.X) return;

            // Last resort, taken without a bounds check: just above the element, with right edges
            // aligned.
            Left = ptW.X;
            Top = ptW.Y - this.Height;

            Left = ptW.X - this.Width + element.ActualWidth;
        }

    }

    /// <summary>
    /// Maps a non-empty string to True and anything else (empty, null or non-string) to False. True
    /// has no initializer, so it is Visibility.Visible, the enum's default value.
    /// </summary>
    public class VisibleConverter : System.Windows.Data.IValueConverter
    {
        Visibility True { get; set; }
        Visibility False { get; set; } = Visibility.Collapsed;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string s)
                return string.IsNullOrEmpty(s) ? False : True;
            return False;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
