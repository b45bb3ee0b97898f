using System;
using System.IO;
using System.Reactive.Linq;
using System.Windows;
using Aurora;
using AuroraUIComponent.Sequence;

namespace AuroraUIComponent.Example
{
    /// <summary>
    /// Plays the host's part: the environment, the CSV log setting, and the two sequences.
    /// </summary>
    public partial class App : Application
    {
        public const string LogName = "GlassIn";
        private const string CsvLogSettingId = "CsvLogSetting";
        private const string CsvLogSequenceId = "CsvLogSequence";
        private const string ScreenShotSequenceId = "ScreenShotSequence";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ApplicationExt.DataPath = Path.Combine(Path.GetTempPath(), "AuroraUIComponent.Example");
            var env = new AuroraEnvironment();

            var setting = new CsvLogSetting();
            setting.Items.Add(new CsvLogSetting.LogItem { Enable = true, Name = LogName, LogDir = "GlassInLog", Prefix = "GlassIn", MaxLogCount = 100 });
            env.Settings.Register(CsvLogSettingId, setting);
            env.SequenceEntry.Register(ScreenShotSequenceId, new ScreenShotSequence().Builder());

            // The window shows the log's folder, which is known once the sequence has opened its
            // first file; BeginInvoke, as the sequence publishes while it holds its lock.
            env.EventObservable.AsObservable(CsvLogSequence.EVENT_NOTIFY_LOG_FILE_CHANGED).Take(1).Subscribe(x => Dispatcher.BeginInvoke(() =>
            {
                var window = new MainWindow(env, new ScreenShotSequenceInit(env, ScreenShotSequenceId));
                window.Closed += (s, a) => env.SequenceEntry[CsvLogSequenceId].Stop();
                window.Show();
            }));
            CsvLogSequence.UpdateSetting(CsvLogSettingId);
            env.SequenceEntry.Register(CsvLogSequenceId, CsvLogSequence.Builder()).Start(null);
        }
    }
}
