using System.Windows;
using System.Windows.Controls;
using Aurora;

namespace AuroraUIComponent.Views
{
    /// <summary>
    /// UCCSVLogView.xaml の相互作用ロジック
    /// </summary>
    public partial class UCCSVLogView : UserControl
    {
        public UCCSVLogView()
        {
            InitializeComponent();
        }
    }
}
