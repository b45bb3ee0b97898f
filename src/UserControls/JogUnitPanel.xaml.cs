/*
 * A WPF panel that offers a step size, an index flag and three configured jog speeds as dependency
 * properties, and publishes the selected speed as JogVelocity. JogVelIndex records the active
 * slot: 0 is low, 1 is mid and 2 is high. Each of the three click handlers sets the index and
 * copies the matching speed into JogVelocity. After that, any change to LowVelocity, MidVelocity
 * or HighVelocity goes through VelChanged to VelUpdate, which copies the speed for the current
 * index again. JogVelocity is therefore a stored output that follows both the selection and later
 * edits to the configured speeds.
 */
using Aurora.Api;
using Aurora.Api.Devices;
using System.Windows;
using System.Windows.Controls;

namespace AuroraUIComponent.UserControls
{
    public partial class JogUnitPanel : UserControl
    {
        protected readonly Logger Log = new Logger(nameof(JogUnitPanel));

        public static readonly DependencyProperty JogStepProperty
            = DependencyProperty.Register(
            name: "JogStep",
            propertyType: typeof(double),
            ownerType: typeof(JogUnitPanel),
            typeMetadata: new UIPropertyMetadata(0.0, JogStepChanged));

        public static readonly DependencyProperty UseIndexProperty
            = DependencyProperty.Register(
            name: "UseIndex",
            propertyType: typeof(bool),
            ownerType: typeof(JogUnitPanel),
            typeMetadata: new UIPropertyMetadata(false));


        /// <summary>
        /// JogVelIndex is the selected speed slot. It has no change callback, so writing it alone
        /// does not refresh JogVelocity. Callers set JogVelocity alongside it, as the click
        /// handlers and the constructor do.
        /// </summary>
        public static readonly DependencyProperty JogVelIndexProperty
            = DependencyProperty.Register(
            name: "JogVelIndex",
            propertyType: typeof(int),
            ownerType: typeof(JogUnitPanel),
            typeMetadata: new UIPropertyMetadata(0));

        /// <summary>
        /// JogVelocity holds the speed of the active slot. It is written by VelUpdate, the click
        /// handlers and the constructor, and is stored rather than computed on read.
        /// </summary>
        public static readonly DependencyProperty JogVelocityProperty
            = DependencyProperty.Register(
            name: "JogVelocity",
            propertyType: typeof(double),
            ownerType: typeof(JogUnitPanel),
            typeMetadata: new UIPropertyMetadata(0.0));

        /// <summary>
        /// The three speed properties share VelChanged. Editing any one of them therefore
        /// re-applies the current selection, even when the edited slot is not the active one.
        /// </summary>
        public static readonly DependencyProperty LowVelocityProperty
            = DependencyProperty.Register(
            name: "LowVelocity",
            propertyType: typeof(double),
            ownerType: typeof(JogUnitPanel),
            typeMetadata: new UIPropertyMetadata(0.0, VelChanged));

        public static readonly DependencyProperty MidVelocityProperty
            = DependencyProperty.Register(
            name: "MidVelocity",
            propertyType: typeof(double),
            ownerType: typeof(JogUnitPanel),
            typeMetadata: new UIPropertyMetadata(0.0, VelChanged));

        public static readonly DependencyProperty HighVelocityProperty
            = DependencyProperty.Register(
            name: "HighVelocity",
            propertyType: typeof(double),
            ownerType: typeof(JogUnitPanel),
            typeMetadata: new UIPropertyMetadata(0.0, VelChanged));

        public double JogStep
        {
            get { return (double)GetValue(JogStepProperty); }
            set { SetValue(JogStepProperty, value); }
        }

        public bool UseIndex
        {
            get { return (bool)GetValue(UseIndexProperty); }
            set { SetValue(UseIndexProperty, value); }
        }
        
        public int JogVelIndex
        {
            get { return (int)GetValue(JogVelIndexProperty); }
            set { SetValue(JogVelIndexProperty, value);}
        }

        public double JogVelocity
        {
            get { return (double)GetValue(JogVelocityProperty); }
            set { SetValue(JogVelocityProperty, value); }
        }

        public double LowVelocity
        {
            get { return (double)GetValue(LowVelocityProperty); }
            set { SetValue(LowVelocityProperty, value); }
        }

        public double MidVelocity
        {
            get { return (double)GetValue(MidVelocityProperty); }
            set { SetValue(MidVelocityProperty, value); }
        }

        public double HighVelocity
        {
            get { return (double)GetValue(HighVelocityProperty); }
            set { SetValue(HighVelocityProperty, value); }
        }

        private static void JogStepChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        

        /// <summary>
        /// This is the static callback that WPF metadata requires. The cast relies on d being a
        /// JogUnitPanel, which holds because this callback is attached only to properties
        /// registered with JogUnitPanel as owner.
        /// </summary>
        private static void VelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            JogUnitPanel obj = (JogUnitPanel)d;
            obj.VelUpdate();
        }

        private void VelUpdate()
        {

            // Example: with index 1 and MidVelocity 50, setting MidVelocity to 60 gives
            // JogVelocity 60. Setting LowVelocity to 10 afterwards copies MidVelocity again, so
            // JogVelocity stays 60. An index outside 0..2 matches no case and leaves JogVelocity
            // unchanged.
            switch (this.JogVelIndex)
            {
                case 0:
                    this.JogVelocity = LowVelocity;
                    break;
                case 1:
                    this.JogVelocity = MidVelocity;
                    break;
                case 2:
                    this.JogVelocity = HighVelocity;
                    break;
            }

        }
        

        public JogUnitPanel()
        {
            InitializeComponent();

            // The panel starts on the low slot. JogVelocity takes whatever LowVelocity holds at
            // this moment, which is its default 0.0 unless already set, and then follows later
            // LowVelocity changes through VelChanged.
            this.JogVelIndex = 0;

            this.JogVelocity = this.LowVelocity;
        }


        /// <summary>
        /// Each handler writes the index first and then the matching speed, so the pair stays
        /// consistent. The value is the same one VelUpdate would pick for that index.
        /// </summary>
        private void OnRbJogUnitLowClciked(object sender, RoutedEventArgs e)
        {
            this.JogVelIndex = 0;
            this.JogVelocity = this.LowVelocity;
        }

        private void OnRbJogUnitMiddleClciked(object sender, RoutedEventArgs e)
        {
            this.JogVelIndex = 1;
            this.JogVelocity = this.MidVelocity;
        }

        private void OnRbJogUnitHighClciked(object sender, RoutedEventArgs e)
        {
            this.JogVelIndex = 2;
            this.JogVelocity = this.HighVelocity;
        }

    }
}
