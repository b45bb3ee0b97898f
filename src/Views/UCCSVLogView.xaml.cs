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

        /// <summary>
        /// Hands the new visibility to the view model, which then shows the live log.
        /// </summary>
        private void uc_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (DataContext as UCCSVLogViewModel)?.CMD_VisibleChanged.Execute(e.NewValue);
        }
    }
}
