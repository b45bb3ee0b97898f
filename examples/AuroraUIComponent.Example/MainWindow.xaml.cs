using System.Windows;
using Aurora;
using AuroraUIComponent.Sequence;
using AuroraUIComponent.Views;

namespace AuroraUIComponent.Example
{
    public partial class MainWindow : Window
    {
        private int _Layer;

        public MainWindow(IAuroraEnvironment env, ScreenShotSequenceInit screenShot)
        {
            InitializeComponent();
            DataContext = screenShot;
            LogView.DataContext = new UCCSVLogViewModel(env, App.LogName, CsvLogSequence.GetFullFilePath(App.LogName, string.Empty));
        }

        private void LogGlass_Click(object sender, RoutedEventArgs e)
        {
            _Layer++;
            CsvLogSequence.EnqueueLog(App.LogName, new GlassInLogItem(1, "Recipe1", _Layer, "Glass in"));
        }
    }
}
