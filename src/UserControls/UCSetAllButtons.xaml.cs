using System.Windows.Controls;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCSetAllButtons.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCSetAllButtons : UserControl
    {
        /// <summary>
        /// Expects a UCSetAllButtonsViewModel as DataContext; buttons call its CMD_SetAll.
        /// </summary>
        public UCSetAllButtons()
        {
            InitializeComponent();
        }
    }
}
