/*
 * Drives a Motor from two direction buttons in one of two modes chosen by UseStep. With UseStep
 * false, pressing a button starts a continuous jog in that direction and captures the mouse, and
 * releasing it or losing capture stops the motor. With UseStep true, the press does nothing and
 * each click sends a relative move of plus or minus JogStep through PerformCmdRelMove. Both modes
 * take the speed from JogVelocity, or from the motor's DefaultVelocity while JogVelocity is NaN;
 * that DefaultVelocity comes from the device configuration in the application's DeviceManager.
 * Setting JogImageType swaps the two arrow images through UpdateImage.
 */
using Aurora;
using Aurora.Api;
using Aurora.Api.Devices;
using Aurora.View;
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// JogButtonPanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class JogButtonPanel : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty LowVelocityProperty = DependencyProperty.Register("LowVelocity", typeof(double), typeof(JogButtonPanel), new UIPropertyMetadata(default(double)));
        public static readonly DependencyProperty MidVelocityProperty = DependencyProperty.Register("MidVelocity", typeof(double), typeof(JogButtonPanel), new UIPropertyMetadata(default(double)));
        public static readonly DependencyProperty HighVelocityProperty = DependencyProperty.Register("HighVelocity", typeof(double), typeof(JogButtonPanel), new UIPropertyMetadata(default(double)));
        /// <summary>
        /// Defaults to NaN, and NaN is the value the jog and step handlers test for. While it stays
        /// NaN they use the motor's configured DefaultVelocity, and a number set here is used
        /// instead; for example 20.0 overrides a configured default of 50.
        /// </summary>
        public static readonly DependencyProperty JogVelocityProperty = DependencyProperty.Register("JogVelocity", typeof(double), typeof(JogButtonPanel), new UIPropertyMetadata(double.NaN));
        public static readonly DependencyProperty JogVelHMLIndexProperty = DependencyProperty.Register("JogVelHMLIndex", typeof(JogVelIndex), typeof(JogButtonPanel), new UIPropertyMetadata(default(JogVelIndex)));
        public static readonly DependencyProperty UseMotorConfigProperty = DependencyProperty.Register("UseMotorConfig", typeof(bool), typeof(JogButtonPanel), new UIPropertyMetadata(false));
        /// <summary>
        /// Defaults to 1.0; each step click sends this value as a relative target, negated for the
        /// minus button.
        /// </summary>
        public static readonly DependencyProperty JogStepProperty = DependencyProperty.Register("JogStep", typeof(double), typeof(JogButtonPanel), new UIPropertyMetadata(1.0));
        /// <summary>
        /// Null by default; the mouse-down, mouse-up and click handlers all return at once while no
        /// motor is set, so the panel does nothing until this is assigned or bound.
        /// </summary>
        public static readonly DependencyProperty MotorProperty = DependencyProperty.Register("Motor", typeof(Motor), typeof(JogButtonPanel), new UIPropertyMetadata(null));
        /// <summary>
        /// WPF calls JogImgeTypeChanged only on a change of value. While the value stays at
        /// JogImageType.Default the callback never runs, and the arrow images stay as the markup
        /// defines them.
        /// </summary>
        public static readonly DependencyProperty JogImageTypeProperty = DependencyProperty.Register("JogImageType", typeof(JogImageType), typeof(JogButtonPanel), new UIPropertyMetadata(JogImageType.Default, new PropertyChangedCallback(JogImgeTypeChanged)));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(JogButtonPanel), new UIPropertyMetadata(""));
        public static readonly DependencyProperty DirectionMinusProperty = DependencyProperty.Register("DirectionMinus", typeof(string), typeof(JogButtonPanel), new UIPropertyMetadata(""));
        public static readonly DependencyProperty DirectionPlusProperty = DependencyProperty.Register("DirectionPlus", typeof(string), typeof(JogButtonPanel), new UIPropertyMetadata(""));

        /// <summary>
        /// Named logger used by PerformCmdRelMove for its warning, debug and error lines; the jog
        /// handlers write nothing to it.
        /// </summary>
        protected readonly Logger Log = new Logger("JogButtonPanel");


        public JogButtonPanel()
        {
            InitializeComponent();
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for UseStep, a plain CLR property that, unlike the dependency
        /// properties, has no built-in change notification for bindings. CallerMemberName supplies
        /// the calling member's name when none is passed.
        /// </summary>
        protected void OnPropertyChage([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Mode switch read by every button handler. False, the default, means hold-to-jog through
        /// the mouse-down, mouse-up and lost-capture handlers; true means step-per-click through
        /// the click handlers.
        /// </summary>
        private bool useStep;
        
        public bool UseStep
        {
            get
            {
                return this.useStep;
            }
            set
            {
                // The notification is raised on every assignment, even when the value is
                // unchanged.
                this.useStep = value;
                OnPropertyChage("UseStep");
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property LowVelocity
        /// </summary>
        //-----------------------------------------------------------------------
        public double LowVelocity
        {
            get { return (double)GetValue(LowVelocityProperty); }
            set { SetValue(LowVelocityProperty, value); }
        }
        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property MidVelocity
        /// </summary>
        //-----------------------------------------------------------------------
        public double MidVelocity
        {
            get { return (double)GetValue(MidVelocityProperty); }
            set { SetValue(MidVelocityProperty, value); }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property HighVelocity
        /// </summary>
        //-----------------------------------------------------------------------
        public double HighVelocity
        {
            get { return (double)GetValue(HighVelocityProperty); }
            set { SetValue(HighVelocityProperty, value); }
        }
        
        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property JogVelocity
        /// </summary>
        //-----------------------------------------------------------------------
        public double JogVelocity
        {
            get { return (double)GetValue(JogVelocityProperty); }
            set { SetValue(JogVelocityProperty, value); }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property JogVelHMLIndex
        /// </summary>
        //-----------------------------------------------------------------------
        public JogVelIndex JogVelHMLIndex
        {
            get { return (JogVelIndex)GetValue(JogVelHMLIndexProperty); }
            set { SetValue(JogVelHMLIndexProperty, value); }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property UseMotorConfig
        /// </summary>
        //-----------------------------------------------------------------------
        public bool UseMotorConfig
        {
            get { return (bool)GetValue(UseMotorConfigProperty); }
            set { SetValue(UseMotorConfigProperty, value); }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property JogStep
        /// </summary>
        //-----------------------------------------------------------------------
        public double JogStep
        {
            get { return (double)GetValue(JogStepProperty); }
            set { SetValue(JogStepProperty, value); }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property Motor
        /// </summary>
        //-----------------------------------------------------------------------
        public Motor Motor
        {
            get { return (Motor)GetValue(MotorProperty); }
            set { SetValue(MotorProperty, value); }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property JogImageType
        /// </summary>
        //-----------------------------------------------------------------------
        public JogImageType JogImageType
        {
            get { return (JogImageType)GetValue(JogImageTypeProperty); }
            set { SetValue(JogImageTypeProperty, value); }
        }
        
        /// <summary>
        /// Static callback registered with JogImageTypeProperty; it casts the owner back to the
        /// panel and hands the new enum value to UpdateImage.
        /// </summary>
        private static void JogImgeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            JogButtonPanel jogButtonPanel = (JogButtonPanel)d;
            JogImageType jogImageType = (JogImageType)e.NewValue;
            jogButtonPanel.UpdateImage(jogImageType);
        }
         

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property Title
        /// </summary>
        //-----------------------------------------------------------------------
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property DirectionMinus
        /// </summary>
        //-----------------------------------------------------------------------
        public string DirectionMinus
        {
            get { return (string)GetValue(DirectionMinusProperty); }
            set { SetValue(DirectionMinusProperty, value); }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        //	Dependency Property DirectionPlus
        /// </summary>
        //-----------------------------------------------------------------------
        public string DirectionPlus
        {
            get { return (string)GetValue(DirectionPlusProperty); }
            set { SetValue(DirectionPlusProperty, value); }
        }
        


        /// <summary>
        /// Starts a negative-direction jog when not in step mode. In step mode this handler leaves
        /// the press alone, and the later Click event drives the move instead.
        /// </summary>
        private void DirectionMinusButton_Down(object sender, MouseButtonEventArgs e)
        {
            if(Motor == null)
            {
                return;
            }
            if (UseStep == false)
            {
                // The configuration is looked up again on every press, so a changed
                // DefaultVelocity takes effect on the next press. This lookup has no try/catch
                // around it, so an exception from it leaves the handler.
                Motor.BaseConfig conf = (Motor.BaseConfig)ApplicationExt.AuroraEnv(Application.Current).DeviceManager.GetDeviceConfig(Motor.DeviceId);
                // The velocity goes to Jog as a double, without the uint truncation used in the
                // step path.
                double vel = double.IsNaN(JogVelocity) ? conf.DefaultVelocity : JogVelocity;
                // The sign gives the direction: -1 here and 1 in the plus handler. The button then
                // captures the mouse, so the release reaches it even if the pointer has moved off,
                // and Button_MouseUp can stop the jog.
                Motor?.Jog(-1, vel);
                (sender as Button).CaptureMouse();
                // Marking the press handled keeps it from routing further up the element tree.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mirror of DirectionMinusButton_Down with direction 1; both compute the velocity the same
        /// way, so both directions jog at the same speed for a given JogVelocity and configuration.
        /// </summary>
        private void DirectionPlusButton_Down(object sender, MouseButtonEventArgs e)
        {
            if (Motor == null)
            {
                return;
            }

            if (UseStep == false)
            {
                Motor.BaseConfig conf = (Motor.BaseConfig)ApplicationExt.AuroraEnv(Application.Current).DeviceManager.GetDeviceConfig(Motor.DeviceId);
                double vel = double.IsNaN(JogVelocity) ? conf.DefaultVelocity : JogVelocity;
                Motor?.Jog(1, vel);
                (sender as Button).CaptureMouse();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared release handler for both buttons; in jog mode it stops the motor and releases
        /// capture. Releasing capture raises LostMouseCapture on the button, so with
        /// Button_LostMouseCapture attached, Stop is sent a second time for the same release.
        /// </summary>
        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Motor == null)
            {
                return;
            }
            if (UseStep == false)
            {
                Motor?.Stop();
                (sender as Button).ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        /// <summary>
        /// The capture can be lost before the release reaches Button_MouseUp, e.g. when another
        /// window takes focus; the jog stops then too.
        /// </summary>
        private void Button_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // The null-conditional call covers a missing motor here. In step mode losing capture
            // does nothing, because no jog was started.
            if (UseStep == false)
            {
                Motor?.Stop();
            }
        }

        /// <summary>
        /// Step mode only: a click sends a relative move of minus JogStep, for example JogStep 2.5
        /// gives a target of -2.5. In jog mode the click is ignored, since the press and release
        /// already started and stopped the motor.
        /// </summary>
        private void DirectionMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (Motor == null)
            {
                return;
            }

            if (UseStep == true)
            {
                PerformCmdRelMove(JogStep * -1.0);
            }
        }

        /// <summary>
        /// Step counterpart of the minus click, sending JogStep unchanged as a positive relative
        /// target.
        /// </summary>
        private void DirectionPlusButton_Click(object sender, RoutedEventArgs e)
        {
            if (Motor == null)
            {
                return;
            }

            if (UseStep == true)
            {
                PerformCmdRelMove(JogStep);
            }
        }

        /// <summary>
        /// Sets both arrow images as a pair from resources. FindResource searches this control, its
        /// ancestors and the application resources, and throws if a key is not found.
        /// </summary>
        private void UpdateImage(JogImageType jogImageType)
        {
            switch (jogImageType)
            {
                case JogImageType.LeftRight:            // -  +
                    imgLeft.Source = (ImageSource)this.FindResource("img_arrow_leftDrawingImage");
                    imgRight.Source = (ImageSource)this.FindResource("img_arrow_rightDrawingImage");
                    break;
                case JogImageType.UpDown:               // 1  0
                    imgLeft.Source = (ImageSource)this.FindResource("img_arrow_upDrawingImage");
                    imgRight.Source = (ImageSource)this.FindResource("img_arrow_downDrawingImage");
                    break;
                case JogImageType.DownUp:               // 0  1
                    imgLeft.Source = (ImageSource)this.FindResource("img_arrow_downDrawingImage");
                    imgRight.Source = (ImageSource)this.FindResource("img_arrow_upDrawingImage");
                    break;
                case JogImageType.CwCcw:                // CW  CCW
                    imgLeft.Source = (ImageSource)this.FindResource("img_arrow_clockwiseDrawingImage");
                    imgRight.Source = (ImageSource)this.FindResource("img_arrow_counterclockwiseDrawingImage");
                    break;
                case JogImageType.CcwCw:                // CCW  CW
                    imgLeft.Source = (ImageSource)this.FindResource("img_arrow_counterclockwiseDrawingImage");
                    imgRight.Source = (ImageSource)this.FindResource("img_arrow_clockwiseDrawingImage");
                    break;
                // JogImageType.Default and any value not listed above leave both images as they
                // are.
                default:
                    break;
            }
        }

        /// <summary>
        /// The order matters: the relative target and the velocity are set before Move. The
        /// velocity is cast to uint, so fractions are truncated, for example 12.7 becomes 12; a
        /// velocity of zero or less only logs a warning and sends nothing.
        /// Exceptions from the config lookup or the motor calls are logged at error level and not
        /// rethrown.
        /// </summary>
        private void PerformCmdRelMove(double step)
        {
            try
            {
                // The config lookup sits inside the try, so a failure here is logged instead of
                // escaping the click handler.
                Motor.BaseConfig conf = (Motor.BaseConfig)ApplicationExt.AuroraEnv(Application.Current).DeviceManager.GetDeviceConfig(Motor.DeviceId);
                // Same fallback as the jog path: NaN in JogVelocity selects the configured
                // DefaultVelocity, so NaN with a default of 30 gives 30.
                double vel = double.IsNaN(JogVelocity) ? conf.DefaultVelocity : JogVelocity;
                if (vel <= 0)
                {
                    Log.W(string.Format("Invalid Velocity({0})", vel), "PerformCmdRelMove");
                    return;
                }
                // Rel makes the step an offset rather than an absolute position.
                Motor?.SetTargetPosition(step, TargetPosType.Rel);
                Motor?.SetVelocity((uint)vel);
                Motor?.Move();

                // Both placeholders are {0}, so the debug line shows the device id twice, once on
                // each side of the bar.
                Log.D(string.Format("{0}|{0} RelMove", Motor.DeviceId, Motor.DeviceId), "PerformCmdRelMove");
            }
            catch (Exception e)
            {
                // Only the exception message is logged, and the click handler then returns
                // normally.
                Log.E(e.Message, "PerformCmdRelMove");
            }
        }
    }

}
