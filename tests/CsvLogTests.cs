/*
 * Exercises the CSV log sequence and its per-item writer against a fresh temporary folder, which
 * is deleted on Dispose. Some tests register the sequence in an AuroraEnvironment, change its
 * settings through UpdateSetting, and watch the file-changed and log-added events. Others drive a
 * CsvLogItemEx directly through OpenLog, which calls CheckDir, CheckAndUpdateFileName and
 * MakeFileStream in that order. The last test checks the file list that UCCSVLogViewModel builds
 * from a folder and how a file-changed event updates it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aurora;
using Aurora.Api;
using AuroraUIComponent.Sequence;
using AuroraUIComponent.Views;
using Xunit;

namespace AuroraUIComponent.Tests
{
    public class CsvLogTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own folder; the
        /// "N" format gives the GUID as 32 hex digits without dashes.
        /// </summary>
        private readonly string _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "csvlog_" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_Dir, true);

        private CsvLogSequence.CsvLogItemEx OpenLog(int maxLogCount = -1, bool reUse = false)
        {
            var log = new CsvLogSequence.CsvLogItemEx { Enable = true, Name = "glass", LogDir = _Dir, Prefix = "G", MaxLogCount = maxLogCount, ReUseFileIfExist = reUse };
            Assert.True(log.CheckDir());
            // The file name has to be chosen before MakeFileStream opens the stream, and
            // initialCheck is set for this first choice.
            log.CheckAndUpdateFileName(initialCheck: true);
            log.MakeFileStream();
            return log;
        }

        [Fact]
        public void RegisteredSequenceOpensItsLogFileAndStopClosesIt()
        {
            var env = new AuroraEnvironment();
            var changes = new List<(string, string, string)>();
            // The event parameter is a tuple of three strings: the log name, the old file name and
            // the new file name.
            env.EventObservable.AsObservable(CsvLogSequence.EVENT_NOTIFY_LOG_FILE_CHANGED).Subscribe(x => changes.Add(((string, string, string))x.Param));
            var setting = new CsvLogSetting();
            setting.Items.Add(new CsvLogSetting.LogItem { Enable = true, Name = "glass", LogDir = _Dir, Prefix = "G", Postfix = "in" });
            env.Settings.Register("csv", setting);
            var sequence = env.SequenceEntry.Register("CsvLog", CsvLogSequence.Builder());

            sequence.Start(null);
            CsvLogSequence.UpdateSetting("csv");
            Wait.Until(() => changes.Count > 0);

            var (name, oldFile, newFile) = changes[0];
            // The first file a log opens is reported with an empty old file name.
            Assert.Equal(("glass", string.Empty), (name, oldFile));
            // A file name has the form prefix, underscore, six digits, a dash, six digits,
            // underscore, postfix, ".csv", for example G_000000-000000_in.csv.
            Assert.Matches(@"^G_\d{6}-\d{6}_in\.csv$", newFile);
            Assert.Equal(Path.Combine(_Dir, newFile), CsvLogSequence.GetFullFilePath("glass", newFile));
            var file = Path.Combine(_Dir, newFile);
            // Opening with FileShare.None throws while the running sequence still holds the file
            // open; after Stop, the same open succeeds, which shows the file was closed.
            Assert.Throws<IOException>(() => new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose());

            sequence.Stop();
            // RunState must reach End before the file is reopened, or the handle may still be
            // held.
            Wait.Until(() => sequence.RunState == SequenceRunState.End);
            new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void DisabledOrInvalidLogDropsItsRowsAndHasNoPath()
        {
            var env = new AuroraEnvironment();
            var changes = new List<string>();
            var added = new List<string>();
            env.EventObservable.AsObservable(CsvLogSequence.EVENT_NOTIFY_LOG_FILE_CHANGED).Subscribe(x => changes.Add((((string, string, string))x.Param).Item1));
            env.EventObservable.AsObservable(CsvLogSequence.EVENT_NOTIFY_LOG_ADDED).Subscribe(x => added.Add((((string, string, string))x.Param).Item1));
            var glass = new CsvLogSetting.LogItem { Enable = true, Name = "glass", LogDir = Path.Combine(_Dir, "glass"), Prefix = "G" };
            var setting = new CsvLogSetting();
            setting.Items.Add(glass);
            setting.Items.Add(new CsvLogSetting.LogItem { Enable = true, Name = "plate", LogDir = Path.Combine(_Dir, "plate"), Prefix = "P" });
            setting.Items.Add(new CsvLogSetting.LogItem { Enable = false, Name = "cullet", LogDir = Path.Combine(_Dir, "cullet") });
            env.Settings.Register("csv", setting);
            var sequence = env.SequenceEntry.Register("CsvLog", CsvLogSequence.Builder());
            var row = new GlassInLogItem(7, "R7", 3, "ok");

            // UpdateSetting comes before Start here, so the two file changes, one for glass and
            // one for plate, come from the start itself; the disabled cullet log opens no file.
            CsvLogSequence.UpdateSetting("csv");
            sequence.Start(null);
            Wait.Until(() => changes.Count == 2);
            // A disabled log reports an empty full path rather than joining its folder and the
            // file name.
            Assert.Equal(string.Empty, CsvLogSequence.GetFullFilePath("cullet", string.Empty));

            // The drive of glass's new folder is not there; plate's reopened file marks the Init.
            glass.LogDir = "Q:\\log";
            CsvLogSequence.UpdateSetting("csv");
            Wait.Until(() => changes.Count == 3);
            CsvLogSequence.EnqueueLog("glass", row);
            CsvLogSequence.EnqueueLog("plate", row);
            // Only plate's row counts as added; the row sent to glass while its folder is invalid
            // is not written.
            Wait.Until(() => added.Count == 1);

            glass.LogDir = Path.Combine(_Dir, "glass");
            CsvLogSequence.UpdateSetting("csv");
            // Restoring glass's folder gives two more file changes, for a total of five.
            Wait.Until(() => changes.Count == 5);
            CsvLogSequence.EnqueueLog("plate", row);
            Wait.Until(() => added.Count >= 2);

            sequence.Stop();
            Wait.Until(() => sequence.RunState == SequenceRunState.End);
            // Glass never appears, so a row dropped while its log was invalid is not written later
            // either.
            Assert.Equal(new[] { "plate", "plate" }, added);
        }

        [Fact]
        public void HeaderAndRowsAreWrittenAndTheCountRollsOverToANewFile()
        {
            var log = OpenLog(maxLogCount: 2);
            var row = new GlassInLogItem(7, "R7", 3, "ok");
            var at = new DateTime(2024, 1, 5, 13, 4, 9);

            // The header lists the row's column names in order, each followed by a comma, and the
            // time column comes first.
            Assert.Equal("DateTime,RecipeId,RecipeName,LayerNum,Desc,", log.InsertHeader((at, false, row)));
            log.WriteLog(row, at);
            // WriteLog returns the line it wrote: the time as yyyy-MM-dd HH:mm:ss.fff, then each
            // value followed by a comma.
            Assert.Equal("2024-01-05 13:04:09.000,7,R7,3,ok,", log.WriteLog(row, at));
            // Two writes make LogCount equal to MaxLogCount, which is the point at which
            // CheckNewFile rolls over to a new file.
            Assert.Equal(2, log.LogCount);

            // What CheckNewFile does once LogCount reaches MaxLogCount.
            var first = log.CurLogFileFullPath;
            log.CloseFileStream();
            log.CheckAndUpdateFileName();
            log.MakeFileStream();
            log.CloseFileStream();

            Assert.NotEqual(first, log.CurLogFileFullPath);
            Assert.Equal(0, log.LogCount);
            Assert.False(log.IsHeaderWritten);
            // The first file holds one header line and two rows, so three lines.
            Assert.Equal(3, File.ReadAllLines(first).Length);
        }

        [Fact]
        public void ReusedFileKeepsItsBareNameAndCount()
        {
            // The file already there has a header and one row.
            File.WriteAllLines(Path.Combine(_Dir, "G_240101-000000.csv"), new[] { "DateTime,A,", "x,1," });

            var log = OpenLog(reUse: true);
            log.CloseFileStream();

            Assert.Equal("G_240101-000000.csv", log.CurLogFileName);
            // Only the data line is counted, so the count is the file's two lines minus the
            // header; the name is kept without a postfix.
            Assert.Equal(1, log.LogCount);
            Assert.True(log.IsHeaderWritten);
        }

        [Fact]
        public void ViewerListsArchivesNewestFirstWithoutTheLiveFile()
        {
            File.WriteAllText(Path.Combine(_Dir, "G_240101-000000.csv"), "h\n");
            File.WriteAllText(Path.Combine(_Dir, "G_240102-000000.csv"), "h\n");
            File.WriteAllText(Path.Combine(_Dir, "G_240103-000000.csv"), string.Empty);
            File.WriteAllText(Path.Combine(_Dir, "note.txt"), "h\n");
            var env = new AuroraEnvironment();

            var viewModel = new UCCSVLogViewModel(env, "glass", _Dir);
            // "Current" comes first, then the archives newest first; the empty G_240103 file and
            // note.txt are not listed.
            Assert.Equal(new[] { "Current", "G_240102-000000.csv", "G_240101-000000.csv" }, viewModel.FileList);

            env.EventPublisher.Publish(new EventMessage("CsvLogSeq", CsvLogSequence.EVENT_NOTIFY_LOG_FILE_CHANGED, ("glass", "G_240101-000000.csv", "G_240102-000000.csv")));
            // The file reported as new by the change event is taken out of the list.
            Assert.Equal(new[] { "Current", "G_240101-000000.csv" }, viewModel.FileList);
        }
    }
}
