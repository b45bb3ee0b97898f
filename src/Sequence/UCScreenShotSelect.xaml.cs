using System.Windows.Controls;

namespace AuroraUIComponent.Sequence
{
    /// <summary>
    /// ScreenShot 수행 Location 선택 Popup
    /// </summary>
    public partial class UCScreenShotSelect : UserControl
    {
        /// <summary>
        /// Popup that lists the capture targets for selection.
        /// </summary>
        public UCScreenShotSelect()
        {
            InitializeComponent();
        }
    }
}
