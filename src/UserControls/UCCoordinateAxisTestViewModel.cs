/*
 * Holds values a test view can bind to a coordinate axis control: two labels, an angle, a flip
 * flag and two color strings, each raising change notification through the base class's
 * SetProperty.
 */
using Aurora.View;

namespace AuroraUIComponent.UserControls
{
    public class UCCoordinateAxisTestViewModel : NotifyPropertyChangedBase
    {
        public UCCoordinateAxisTestViewModel()
        {
            // The command is built once here and exposed get-only, so bindings always see the same
            // instance; executing it routes to PerformCMD_Refresh.
            CMD_Refresh = new DelegateCommand(this.PerformCMD_Refresh);
        }

        private void PerformCMD_Refresh(object commandParameter)
        {
            
        }

        private string _Label1 = "X";
        public string Label1
        {
            get { return _Label1; }
            set { SetProperty(ref _Label1, value); }
        }

        private string _Label2 = "Y";
        public string Label2
        {
            get { return _Label2; }
            set { SetProperty(ref _Label2, value); }
        }

        private double _Degree = 0;
        public double Degree
        {
            get { return _Degree; }
            set { SetProperty(ref _Degree, value); }
        }

        private bool _IsFlip = false;
        public bool IsFlip
        {
            get { return _IsFlip; }
            set { SetProperty(ref _IsFlip, value); }
        }

        /// <summary>
        /// The two color strings start as "#ff0000" and "#00ffff", which differ from each other and
        /// from the control's shared default.
        /// </summary>
        private string _AxisColor1 = "#ff0000";
        public string AxisColor1
        {
            get { return _AxisColor1; }
            set { SetProperty(ref _AxisColor1, value); }
        }

        private string _AxisColor2 = "#00ffff";
        public string AxisColor2
        {
            get { return _AxisColor2; }
            set { SetProperty(ref _AxisColor2, value); }
        }

        #region ICommand
        /// <summary>
        /// 更新
        /// </summary>
        public System.Windows.Input.ICommand CMD_Refresh { get; }

        #endregion
    }
}
