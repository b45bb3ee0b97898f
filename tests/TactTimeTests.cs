/*
 * Tests the statistics that TactTimeViewModel builds per step name from tact log lines. Started
 * writes two log files and points case 1 at them. It can apply extra settings before Run executes
 * CmdStart under a RunEnd context and waits up to ten seconds for the run to end. Two tests call
 * LogItem.Calc directly to check the skewness and percentiles.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using AuroraUIComponent.Views;
using Xunit;

namespace AuroraUIComponent.Tests
{
    public class TactTimeTests : IDisposable
    {
        // Start is async void; the builder reports its end to the context it was started under.
        private sealed class RunEnd : SynchronizationContext
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            /// <summary>
            /// An async void method calls OperationCompleted on the context it captured when it
            /// finishes, so this marks the end of Start.
            /// </summary>
            public override void OperationCompleted() => Done.Set();
        }

        private readonly string _Dir = Directory.CreateTempSubdirectory("tact_").FullName;

        public void Dispose() => Directory.Delete(_Dir, true);

        private static DateTime At(int sec) => new DateTime(2024, 1, 2, 10, 0, sec);

        /// <summary>
        /// TimeSpan.FromMilliseconds(100) prints as 00:00:00.1000000 inside the brackets.
        /// </summary>
        private static string Line(int sec, string name, int ms) =>
            $"{At(sec):yyyy-MM-dd HH:mm:ss.fff}  step [END]{name}, tact[{TimeSpan.FromMilliseconds(ms)}]";

        // Case 1 from two files, as the view sets it up after the file dialog; Case 2 off.
        private TactTimeViewModel Started(Action<TactTimeViewModel> setup = null)
        {
            File.WriteAllLines(Path.Combine(_Dir, "a.log"), new[]
            {
                Line(0, "Load", 100), Line(1, "Load", 300), "no separator here", Line(2, "Unload", 50), Line(2, "Once", 10)
            });
            File.WriteAllLines(Path.Combine(_Dir, "b.log"), new[]
            {
                Line(2, "Load", 200), Line(3, "Load", 40), Line(3, "Unload", 70), Line(4, "Load", 500)
            });
            var vm = new TactTimeViewModel(null) { SelectTact2 = false, IsFromTact1 = false, IsFromFile1 = true, FilePath1 = _Dir };
            vm.Files1.Add("a.log");
            vm.Files1.Add("b.log");
            setup?.Invoke(vm);
            return Run(vm);
        }

        private static TactTimeViewModel Run(TactTimeViewModel vm)
        {
            var prev = SynchronizationContext.Current;
            var run = new RunEnd();
            // The context is set only around Execute, since Start captures it when it begins; the
            // previous context is put back right away.
            SynchronizationContext.SetSynchronizationContext(run);
            vm.CmdStart.Execute(null);
            SynchronizationContext.SetSynchronizationContext(prev);
            Assert.True(run.Done.Wait(10000));
            return vm;
        }

        [Fact]
        public void StartGivesStatisticsPerName()
        {
            var vm = Started();

            var rows = vm.StatData.ToDictionary(x => x.Name, x => x.LogItem1);
            Assert.Equal(new[] { "Load", "Unload" }, rows.Keys.OrderBy(x => x));
            var load = rows["Load"];
            // The Load samples are 100, 300, 200, 40 and 500 ms, so N is 5, the average is 1140 /
            // 5 = 228, the minimum 40 and the maximum 500; Unload's 50 and 70 average to 60.
            Assert.Equal((5.0, 228.0, 40.0, 500.0), (load.N, load.Ave, load.Min, load.Max));
            Assert.Equal((At(0), At(4)), (load.StartTime, load.EndTime));
            Assert.Equal((2.0, 60.0), (rows["Unload"].N, rows["Unload"].Ave));
            Assert.Equal((At(0), At(4)), (vm.StartTime1, vm.EndTime1));
        }

        [Fact]
        public void StartingAgainCountsEachSampleOnce()
        {
            var load = Run(Started()).StatData.Single(x => x.Name == "Load").LogItem1;

            // A second start gives the same five samples, so results are rebuilt rather than added
            // to.
            Assert.Equal((5.0, 228.0), (load.N, load.Ave));
        }

        [Fact]
        public void TimeWindowAndMinFilterLeaveSamplesOut()
        {
            var vm = Started(x =>
            {
                x.Min1 = 60;
                x.UseStartTime1 = x.UseEndTime1 = true;
                x.StartTime1 = At(1);
                x.EndTime1 = At(3);
            });

            // The min filter drops Load 40 and Unload 50 (then Unload has one sample and goes);
            // the window drops Load at 0 s and 4 s.
            var load = Assert.Single(vm.StatData).LogItem1;
            // Load keeps 300 at 1 s and 200 at 2 s, averaging 250; the sample at exactly 1 s is
            // kept, so the start bound is inclusive.
            Assert.Equal((2.0, 250.0, 200.0, 300.0), (load.N, load.Ave, load.Min, load.Max));
            Assert.Equal((At(1), At(2)), (load.StartTime, load.EndTime));
        }

        [Fact]
        public void WindowLeavingANameOneSampleKeepsTheOtherRows()
        {
            var vm = Started(x =>
            {
                x.UseStartTime1 = x.UseEndTime1 = true;
                x.StartTime1 = At(3);
                x.EndTime1 = At(4);
            });

            var rows = vm.StatData.ToDictionary(x => x.Name, x => x.LogItem1);
            // The window from 3 s to 4 s keeps Load's 40 and 500, averaging 270, so both bounds
            // are inclusive; Unload keeps only 70, and that single sample reports an average of 0.
            Assert.Equal((2.0, 270.0), (rows["Load"].N, rows["Load"].Ave));
            Assert.Equal((1.0, 0.0), (rows["Unload"].N, rows["Unload"].Ave));
        }

        [Fact]
        public void FilterMatchesNameIgnoringCaseAndEmptyRestores()
        {
            var vm = Started();

            vm.SeqFileter = "UN";
            vm.CmdFilter.Execute(null);
            // "UN" matches "Unload" ignoring case, while "Load" does not contain it.
            Assert.Equal("Unload", Assert.Single(vm.StatData).Name);

            vm.SeqFileter = "";
            vm.CmdFilter.Execute(null);
            Assert.Equal(2, vm.StatData.Count);
        }

        private static LogItem Calc(params int[] ms)
        {
            var item = new LogItem();
            // Each sample is stamped one second after the previous one, starting at 0 s.
            item.TactValues.AddRange(ms.Select((x, i) => new TimeValue<TimeSpan> { Time = At(i), Value = TimeSpan.FromMilliseconds(x) }));
            item.Calc(null, null);
            return item;
        }

        [Fact]
        public void SymmetricDataHasZeroSkewness()
        {
            // The values 1 to 5 are symmetric about 3, so the skewness is 0 to nine decimal
            // places.
            Assert.Equal(0, Calc(5, 1, 4, 2, 3).Skew, 9);
        }

        [Fact]
        public void PercentilesOfTwoSamplesStayInsideTheData()
        {
            var item = Calc(20, 10);

            // With the samples 20 and 10, the first quartile, median and third quartile are all
            // 20, which gives an interquartile range of 0.
            Assert.Equal((20.0, 20.0, 20.0, 0.0), (item.P25, item.Median, item.P75, item.IQR));
        }
    }
}
