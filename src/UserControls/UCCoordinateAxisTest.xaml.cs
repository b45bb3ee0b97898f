/*
 * Code-behind that only loads the XAML layout of a test view; it keeps no state or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCCoordinateAxisTest.xaml の相互作用ロジック
    /// </summary>
    public partial class UCCoordinateAxisTest : UserControl
    {
        public UCCoordinateAxisTest()
        {
            InitializeComponent();
        }
    }
}
