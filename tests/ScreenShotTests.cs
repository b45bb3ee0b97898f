/*
 * Tests the screenshot sequence and its init object, reading the host's notices and errors from
 * Trace output collected by a listener. The constructor adds the listener. Dispose removes it,
 * resets the static ApplicationExt permission and data path so later tests see the defaults, and
 * deletes the temporary folder. One test swaps in a script as the system's file browser to record
 * which folders are opened. The other holds a custom sequence in Running to check the permission
 * gate and the refusal of a second start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Aurora;
using Aurora.Api;
using AuroraUIComponent.Sequence;
using Xunit;

namespace AuroraUIComponent.Tests
{
    public class ScreenShotTests : IDisposable
    {
        // The log lines the host's notices and errors are written to.
        private class TraceCapture : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { }
            /// <summary>
            /// The sequence writes from its own threads while the test reads, so the list is locked
            /// on both sides.
            /// </summary>
            public override void WriteLine(string message) { lock (Lines) { Lines.Add(message); } }
            public bool Has(string text) { lock (Lines) { return Lines.Any(x => x.Contains(text)); } }
        }

        private readonly string _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "shot_" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly TraceCapture _Trace = new TraceCapture();
        private readonly AuroraEnvironment _Env = new AuroraEnvironment();

        public ScreenShotTests()
        {
            Trace.Listeners.Add(_Trace);
        }

        public void Dispose()
        {
            Trace.Listeners.Remove(_Trace);
            ApplicationExt.UsePermission = false;
            ApplicationExt.DataPath = string.Empty;
            Directory.Delete(_Dir, true);
        }

        private static void WaitForEnd(ISequence sequence)
        {
            Wait.Until(() => sequence.RunState == SequenceRunState.End);
        }

        [Fact]
        public void OpenFolderRunOpensTheLastFolderAndAnInvalidRequestFails()
        {
            // The system's file browser: a script that records the folder it is asked to show.
            var opened = Path.Combine(_Dir, "opened.txt");
            var browser = Path.Combine(_Dir, "explorer.exe");
            File.WriteAllText(browser, $"#!/bin/sh\necho \"$1\" >> \"{opened}\"\n");
            // The script must be executable to run, which this Unix file-mode call assumes.
            File.SetUnixFileMode(browser, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            var path = Environment.GetEnvironmentVariable("PATH");
            // Putting the folder first on PATH makes a launch of "explorer.exe" run the script.
            Environment.SetEnvironmentVariable("PATH", _Dir + Path.PathSeparator + path);
            // The data path is pointed at the temporary folder, so the screenshot folders are
            // created there.
            ApplicationExt.DataPath = _Dir;
            var sequence = _Env.SequenceEntry.Register("ScreenShot", new ScreenShotSequence().Builder());
            try
            {
                // A multi run with nothing selected only makes its folder and opens it.
                sequence.Start(new List<ScreenShotSequence.ScreenShotWorkItem> { new ScreenShotSequence.ScreenShotWorkItem("Main", "Sub", isSelected: false) });
                WaitForEnd(sequence);
                // The open-folder request opens the folder the previous run made, so both recorded
                // folders match.
                sequence.Start(ScreenShotSequence.eReqType.REQ_OPEN_FOLDER);
                WaitForEnd(sequence);
                Assert.False(_Trace.Has("Sequence Failed"));

                // A start parameter of a type the sequence does not handle fails it and writes
                // "Sequence Failed".
                sequence.Start("not a request");
                WaitForEnd(sequence);
                Assert.True(_Trace.Has("Sequence Failed"));
            }
            finally
            {
                // PATH is restored in finally, so an assertion failure does not leave the script
                // in place for other tests.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            var folders = File.ReadAllLines(opened);
            // Only the two valid runs called the browser; the failed run did not.
            Assert.Equal(2, folders.Length);
            Assert.Equal(folders[0], folders[1]);
            Assert.Matches(@"ScreenShot[/\\]ScreenShot_\d{6}-\d{6}$", folders[0]);
        }

        [Fact]
        public void InitGatesByPermissionAndRefusesABusySequence()
        {
            var starts = 0;
            var release = new ManualResetEventSlim();
            var builder = new SequenceBuilder(1000, false, LogLevel.Info);
            // The action blocks until released, which keeps the sequence Running for the second
            // command.
            builder.AddAction("Hold", (context, id, result) => { Interlocked.Increment(ref starts); release.Wait(); return SequenceAction.Ok(); });
            builder.Flows(builder.Init > builder["Hold"] > builder.Final);
            var sequence = _Env.SequenceEntry.Register("Shot", builder);
            var init = new ScreenShotSequenceInit(_Env, "Shot") { AllowedPermissionLevel = PermissionLevel.Operator };

            ApplicationExt.UsePermission = true;
            ApplicationExt.PermissionLevel = (int)PermissionLevel.Operator + 1;
            init.CMD_OpenFolder.Execute(null);
            // At a level one above Operator the command does not start the sequence, which stays
            // Ready.
            Assert.Equal(SequenceRunState.Ready, sequence.RunState);

            ApplicationExt.PermissionLevel = (int)PermissionLevel.Operator;
            init.CMD_OpenFolder.Execute(null);
            init.CMD_OpenFolder.Execute(null);
            // The second command finds the sequence busy, so it logs its state instead of starting
            // it again.
            Assert.True(_Trace.Has("ScreenShot Sequence is in state Running"));

            release.Set();
            WaitForEnd(sequence);
            // The action ran once, so the refused command started nothing.
            Assert.Equal(1, starts);
        }
    }
}
