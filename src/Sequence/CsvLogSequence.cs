/*
 * Runs a looping sequence that writes queued objects as CSV rows into one file per configured log
 * and rotates those files by size, row count or age. Builder wires Init, then Wait, CheckNewFile,
 * CheckNewLogData and a decision that returns to Wait, or to Init after UpdateSetting has flagged
 * a new setting id. Init rebuilds the static Logs list from that setting and opens each enabled
 * log's file. Callers on other threads add rows with EnqueueLog, and CheckNewLogData drains those
 * queues into the files. Logs, their queues and streams are shared static state, guarded by _lock
 * in Init, CheckNewFile, CheckNewLogData, EnqueueLog and GetFullFilePath. Events report each
 * opened file, header and row.
 */
using Aurora;
using Aurora.Api;
using Aurora.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace AuroraUIComponent.Sequence
{
    public partial class CsvLogSequence
    {
        /// <summary>
        /// Event names published with sender "CsvLogSeq"; the payload is a tuple of the log name
        /// plus two strings: old and new file name for a file change, or current file name and the
        /// written text for a header or row.
        /// </summary>
        public const string EVENT_NOTIFY_LOG_FILE_CHANGED = "EVENT_NOTIFY_LOG_FILE_CHANGED";
        public const string EVENT_NOTIFY_HEADER_ADDED = "EVENT_NOTIFY_HEADER_ADDED";
        public const string EVENT_NOTIFY_LOG_ADDED = "EVENT_NOTIFY_LOG_ADDED";

        /// <summary>
        /// Node names; the decision node returns them as branch targets, so they must match the
        /// names given to AddAction and AddDecision.
        /// </summary>
        private const string SEQ_Init = "Init";
        private const string SEQ_Wait = "Wait";
        private const string SEQ_CheckNewFile = "CheckNewFile";
        private const string SEQ_CheckNewLogData = "CheckNewLogData";
        private const string SEQ_CheckSettingUpdated = "CheckSettingUpdated";
        static public SequenceBuilder Builder()
        {
            var builder = new SequenceBuilder(1000, true, LogLevel.Info);

            // Node creation
            builder.AddAction(SEQ_Init, SeqInitNode);
            builder.AddAction(SEQ_Wait, SeqWait);
            builder.AddAction(SEQ_CheckNewFile, SeqCheckNewFile);
            builder.AddAction(SEQ_CheckNewLogData, SeqCheckNewLogData);
            builder.AddDecision(SEQ_CheckSettingUpdated, SeqCheckSettingUpdated);

            // Node Flow
            builder.Flows(
                builder.Init
                       > builder[SEQ_Init]
                       > builder[SEQ_Wait]
                       > builder[SEQ_CheckNewFile]
                       > builder[SEQ_CheckNewLogData]
                       > builder[SEQ_CheckSettingUpdated]);


            // The decision node has two outgoing edges and SeqCheckSettingUpdated picks one by
            // name on each pass, so the sequence keeps cycling through Wait, file checks and
            // writing.
            builder.Flows(builder[SEQ_CheckSettingUpdated] > builder[SEQ_Wait]);
            builder.Flows(builder[SEQ_CheckSettingUpdated] > builder[SEQ_Init]);

            // OnStopped closes every open stream; OnForceError does nothing.
            builder.OnStopped(OnStopped);
            builder.OnForceError(OnForceError);



            return builder;
        }

        /// <summary>
        /// Returns SEQ_Init once UpdateSetting has set NeedUpdate, so a new setting is applied only
        /// after the current pass has finished writing with the old files; SeqInitNode clears the
        /// flag.
        /// </summary>
        private static string SeqCheckSettingUpdated (SequenceContext context, string id, ICollection<string> branches, SequenceActionResult param)
        {
            if(NeedUpdate)
            {
                return SEQ_Init;   // Loop
            }

            return SEQ_Wait;
        }
    }




    public partial class CsvLogSequence
    {
        private static readonly Logger Log = new Logger("CsvLogSequence");
        /// <summary>
        /// Serialises access to Logs, their queues and file streams between the sequence thread and
        /// callers of EnqueueLog and GetFullFilePath.
        /// </summary>
        static object _lock = new object();

        /// <summary>
        /// Set by UpdateSetting, cleared at the start of SeqInitNode and read by the decision node.
        /// </summary>
        static bool NeedUpdate = false;
        static string SettingId = null;

        /// <summary>
        /// One entry per log Name ever seen in a setting; entries are added or updated but never
        /// removed, so a log dropped from the setting keeps its last copied values.
        /// </summary>
        static List<CsvLogItemEx> Logs = new List<CsvLogItemEx>();
        /// <summary>
        /// Receives the full path of each file opened, appended each time Init or a rotation opens
        /// one.
        /// </summary>
        static List<string> OpenFileList = new List<string>();




        /// <summary>
        /// Can be called from any thread; nothing changes until the decision node next routes to
        /// Init.
        /// </summary>
        static public void UpdateSetting(string settingId)
        {
            SettingId = settingId;
            NeedUpdate = true;
        }



        static System.Diagnostics.Stopwatch _sw = new System.Diagnostics.Stopwatch();


        private static SequenceActionResult SeqInitNode(SequenceContext context, string id, SequenceActionResult param)
        {
            NeedUpdate = false;
            Log.FuncI("enter", nameof(SeqInitNode));
            // With no setting id, or no CsvLogSetting under it, Init returns before touching Logs,
            // so files already open stay open and keep being written.
            if (string.IsNullOrEmpty(SettingId))
            {
                return SequenceAction.Ok();
            }

            var setting = context.Settings.Get(SettingId) as CsvLogSetting;
            if (setting is null)
            {
                return SequenceAction.Ok();
            }

            // Every stream is closed before the settings are merged so each enabled log reopens
            // below with a possibly new directory or name; CloseFileStream also advances
            // CurLogFileIndex for enabled logs.
            lock (_lock)
            {
                // Close Old
                foreach (var log in Logs)
                {
                    log.CloseFileStream();
                }

                {
                    // Settings are matched to entries by Name: an unseen name adds an entry, and
                    // Copy then overwrites all setting fields including Enable, so a log disabled
                    // by a previous Init is enabled again if its setting says so.
                    foreach (var logSetting in setting.Items)
                    {
                        if (!Logs.Any(x => x.Name == logSetting.Name))
                        {
                            Logs.Add(new CsvLogItemEx() { Name = logSetting.Name });
                        }
                        Logs.FirstOrDefault(x => x.Name == logSetting.Name).Copy(logSetting);
                    };
                }

                // LogDir이 겹치는 경우 에러
                for (int i = 0; i < Logs.Count; i++)
                {
                    // Each entry is compared only with the ones before it, disabled or not, so the
                    // first log using a directory keeps it and every later one is disabled; e.g.
                    // A, B and C all on "Logs" leave only A enabled.
                    if (Logs.Take(i).Any(x => x.LogDir == Logs[i].LogDir))
                    {
                        Log.E($"Duplicated LogDir :: Check [{Logs[i].Name}] Setting !!");
                        Logs[i].Enable = false;
                    }
                }


                foreach (var log in Logs)
                {
                    if (log.Enable)
                    {
                        // An empty LogDir disables the log without an error message.
                        if (string.IsNullOrEmpty(log.LogDir))
                        {
                            log.Enable = false;
                        }
                        if (log.Enable)
                        {
                            // CheckDir resolves LogDir to CurLogDir and creates the directory if
                            // needed.
                            if (!log.CheckDir())
                            {
                                Log.E($"Invalid LogDir :: Check #[{log.Name}] Setting !!");
                                // Its stream was closed above, so the log is disabled until the
                                // next Init, as for an empty LogDir.
                                log.Enable = false;
                                continue;
                            }
                            // initialCheck allows the last file in the directory to be reused when
                            // ReUseFileIfExist is set; otherwise a new timestamped name is chosen.
                            log.CheckAndUpdateFileName(initialCheck: true);
                            // An empty path means no free name was found up to index 100.
                            if (string.IsNullOrEmpty(log.CurLogFileFullPath))
                            {
                                Log.E($"Something Wrong :: Cannot Create Full Path");
                                log.Enable = false;
                            }

                            if (log.Enable)
                            {
                                log.MakeFileStream();
                                OpenFileList.Add(log.CurLogFileFullPath);
                                Log.D($"Make LogFile : {log.CurLogFileFullPath}");
                                // The old-name slot is empty because Init reports a fresh open,
                                // not a rotation.
                                context.EventPublisher.Publish(new EventMessage("CsvLogSeq", EVENT_NOTIFY_LOG_FILE_CHANGED, (log.Name, string.Empty, log.CurLogFileName)));
                            }
                        }
                    }
                }
            }

            return SequenceAction.Ok();
        }



        /// <summary>
        /// Paces the loop: each pass sleeps about one second before checking files and writing, so
        /// queued rows reach disk in batches.
        /// </summary>
        private static SequenceActionResult SeqWait(SequenceContext context, string id, SequenceActionResult param)
        {
            Thread.Sleep(1000);
            return SequenceAction.Ok();
        }

        private static SequenceActionResult SeqCheckNewFile (SequenceContext context, string id, SequenceActionResult param)
        {
            Thread.Sleep(10);
            lock (_lock)
            {
                foreach (var log in Logs)
                {
                    if (log.Enable)
                    {
                        // A log whose current file no longer exists on disk is not rotated here.
                        if (File.Exists(log.CurLogFileFullPath))
                        {
                            bool make_new = false;
                            // The checks run in this order and only the first that matches is
                            // taken; a limit of 0 or less is off. GetFileSizeInMB rounds down to
                            // whole megabytes, so with a limit of 2 a 2.9 MB file rotates but a
                            // 1.9 MB file does not.
                            if (log.MaxFileSizeInMB > 0 && log.GetFileSizeInMB() >= log.MaxFileSizeInMB)
                            {
                                Log.FuncV($"Make New File Because of MaxFileSizeInMB : {log.GetFileSizeInMB()} >= {log.MaxFileSizeInMB}");
                                make_new = true;
                            }
                            else if (log.MaxLogCount > 0 && log.LogCount >= log.MaxLogCount)
                            {
                                Log.FuncV($"Make New File Because of MaxLogCount : {log.LogCount} >= {log.MaxLogCount})");
                                make_new = true;
                            }
                            else if (log.MaxTimeIntervalInMinute > 0)
                            {
                                var dateTime = DateTime.Now;
                                var timeDifference = (dateTime - log.TimeResetCheckStartTime);
                                // Age is measured from TimeResetCheckStartTime. An interval that
                                // passes with no rows only restarts the window, so an empty file
                                // is never rotated for age; e.g. limit 10, 12 minutes elapsed and
                                // LogCount 0 just resets the clock.
                                if ((timeDifference.TotalSeconds / 60) >= log.MaxTimeIntervalInMinute)
                                {
                                    if (log.LogCount > 0)
                                    {
                                        make_new = true;
                                        Log.FuncV($"Make New File Because of New Log[{log.LogCount}] While : {timeDifference.TotalSeconds / 60} >= {log.MaxTimeIntervalInMinute})");
                                    }
                                    else
                                    {
                                        log.TimeResetCheckStartTime = dateTime;
                                    }
                                }
                            }

                            if (make_new)
                            {
                                // The old name is kept before CheckAndUpdateFileName replaces it
                                // so the event can report both; CloseFileStream has already
                                // advanced the index, which gives a new suffix when the new name
                                // falls in the same second.
                                log.CloseFileStream();
                                var old_file_name = log.CurLogFileName;
                                log.CheckAndUpdateFileName();
                                if (string.IsNullOrEmpty(log.CurLogFileFullPath))
                                {
                                    Log.E($"Something Wrong :: Cannot Create Full Path");
                                    log.Enable = false;
                                }
                                if (log.Enable)
                                {
                                    log.MakeFileStream();
                                    OpenFileList.Add(log.CurLogFileFullPath);
                                    var new_file_name = log.CurLogFileName;
                                    Log.W($"Make LogFile : {log.CurLogFileFullPath}");
                                    context.EventPublisher.Publish(new EventMessage("CsvLogSeq", EVENT_NOTIFY_LOG_FILE_CHANGED, (log.Name, old_file_name, new_file_name)));
                                }
                            }
                        }
                    }
                }
            }

            return SequenceAction.Ok();
        }

        private static SequenceActionResult SeqCheckNewLogData(SequenceContext context, string id, SequenceActionResult param)
        {
            Thread.Sleep(10);
            lock (_lock)
            {
                foreach (var log in Logs)
                {
                    // ItemToSave is filled by EnqueueLog from any thread, so it is only read here
                    // under _lock.
                    if (log.Enable && log.ItemToSave != null && log.ItemToSave.Count > 0)
                    {
                        Log.FuncI($"[{log.Name}] Write Log [{log.ItemToSave.Count}]");
                        // Header
                        if (!log.IsHeaderWritten)
                        {
                            // IsHeaderWritten is set by MakeFileStream for a non-empty file, so a
                            // reused file gets no second header here.
                            Log.FuncI($"[{log.Name}] Insert Header");

                            // Header가 없으면 list의 첫번째 오브젝트에서만 가져오도록 한다
                            var header_str = log.InsertHeader(log.ItemToSave.FirstOrDefault());
                            // Log Notify
                            context.EventPublisher.Publish(new EventMessage("CsvLogSeq", EVENT_NOTIFY_HEADER_ADDED, (log.Name, log.CurLogFileName, header_str)));
                        }

                        // Log
                        while (log.ItemToSave.Count > 0)
                        {
                            // Each row carries the time it was enqueued, not the write time. Rows
                            // use their own object's properties, so an item of a different type
                            // from the header's only gets a matching header line when it was
                            // enqueued with writeHeader.
                            var item = log.ItemToSave.Dequeue();

                            // writeHeader inserts a header line before this row even when the file
                            // already has one.
                            if (item.writeHeader)
                            {
                                var header_str = log.InsertHeader(item);
                                // Log Notify
                                context.EventPublisher.Publish(new EventMessage("CsvLogSeq", EVENT_NOTIFY_HEADER_ADDED, (log.Name, log.CurLogFileName, header_str)));
                            }

                            // Log
                            var log_str = log.WriteLog(item.obj, item.dt);

                            // Log Notify
                            context.EventPublisher.Publish(new EventMessage("CsvLogSeq", EVENT_NOTIFY_LOG_ADDED, (log.Name, log.CurLogFileName, log_str)));
                        }
                    }
                }
            }

            return SequenceAction.Ok();
        }


        /// <summary>
        /// Null objects and unknown or disabled log names are dropped silently; the row time is
        /// taken when the item is enqueued, not when it is written.
        /// </summary>
        public static void EnqueueLog(string logName, object obj, bool writeHeader = false)
        {
            if(obj is null)
            {
                return;
            }
            lock (_lock)
            {
                var item = Logs.FirstOrDefault(x => x.Name == logName);
                if(item != null && item.Enable)
                {
                    // The queue is unbounded; items stay until the next CheckNewLogData pass on
                    // the sequence thread.
                    item.ItemToSave.Enqueue((DateTime.Now, writeHeader, obj));
                }
            }
        }


        /// <summary>
        /// Returns an empty string for an empty name, an unknown name and a log whose directory
        /// was never opened; fileName is not checked.
        /// </summary>
        public static string GetFullFilePath(string logName, string fileName)
        {
            if (string.IsNullOrEmpty(logName))
            {
                return string.Empty;
            }
            string result = string.Empty;
            lock (_lock)
            {
                var item = Logs.FirstOrDefault(x => x.Name == logName);
                if (item != null && item.CurLogDir != null)
                {
                    // CurLogDir is the resolved directory, so for a relative LogDir the result
                    // lies under ApplicationExt.DataPath when that is set.
                    result = Path.Combine(item.CurLogDir, fileName);
                }
            }

            return result;
        }


        private static void OnForceError(SequenceContext arg1, string arg2)
        {
        }

        /// <summary>
        /// Closes every log's stream when the sequence stops, which also advances the file index of
        /// enabled logs; the first exception ends the loop and is logged.
        /// </summary>
        private static void OnStopped(SequenceContext obj)
        {
            try
            {
                foreach (var log in Logs)
                {
                    log.CloseFileStream();
                }
            }
            catch (Exception e)
            {
                Log.FuncE("Close Exception : " + e.ToString());
            }
        }




    }

    public partial class CsvLogSequence
    {
        /// <summary>
        /// Runtime state for one log: the settings copied from LogItem plus the current directory,
        /// file name, stream, row count and pending row queue.
        /// </summary>
        public class CsvLogItemEx : CsvLogSetting.LogItem
        {
            /// <summary>
            /// Start of the current age window for MaxTimeIntervalInMinute; reset when a file is
            /// opened, when a header is written and when an interval passes with no rows.
            /// </summary>
            public DateTime TimeResetCheckStartTime;

            /// <summary>
            /// Time used in the current file name; the next name compares against it to tell
            /// whether the second has changed.
            /// </summary>
            public DateTime CurLogFileTime { get; internal set; }
            public string CurLogFileName { get; internal set; }
            public string CurLogFileFullPath { get; internal set; }
            public string CurLogDir { get; set; }
            /// <summary>
            /// Number suffix after the timestamp, where 0 means none; advanced on close and reset
            /// to 0 when the second changes.
            /// </summary>
            public int CurLogFileIndex { get; internal set; }



            public FileStream FStream { get; internal set; }
            public StreamWriter FStreamWriter { get; internal set; }
            public bool IsHeaderWritten { get; internal set; }
            /// <summary>
            /// Data rows in the current file, not counting the header line; compared with
            /// MaxLogCount.
            /// </summary>
            public int LogCount { get; set; } = 0;



            /// <summary>
            /// Rows waiting to be written, each with enqueue time, header flag and object; filled
            /// by EnqueueLog and drained by SeqCheckNewLogData.
            /// </summary>
            public Queue<(DateTime dt, bool writeHeader, object obj)> ItemToSave = new Queue<(DateTime dt, bool writeHeader, object obj)>();


            /// <summary>
            /// Prefix and postfix get an underscore only when non-empty, and number 0 adds nothing;
            /// e.g. prefix "A", no postfix and number 2 give "A_", then the yyMMdd-HHmmss
            /// timestamp, then ".2.csv".
            /// </summary>
            private string CreateFileName(DateTime dt, string prefix, string postfix, int fileNumber)
            {
                return ((string.IsNullOrEmpty(prefix) ? "" : prefix + "_")
                        + dt.ToString("yyMMdd-HHmmss")
                        + (string.IsNullOrEmpty(postfix) ? "" : "_" + postfix)
                        + (fileNumber != 0 ? "." + fileNumber.ToString() : string.Empty)
                        + ".csv");
            }

            /// <summary>
            /// Sets CurLogFileName and CurLogFileFullPath and returns the full path, or an empty
            /// string when no free name exists up to index 100. CurLogDir must already be set by
            /// CheckDir, since Directory.GetFiles reads it.
            /// </summary>
            internal string CheckAndUpdateFileName(bool initialCheck = false)
            {
                var lastLogFileTime = CurLogFileTime;
                CurLogFileTime = DateTime.Now;

                var create_file_name = true;

                // The reuse candidate is whichever file in the directory sorts last by path
                // string, whatever its extension.
                var last_file = Directory.GetFiles(CurLogDir).OrderBy(file => file).LastOrDefault();
                if (initialCheck            // 최초 체크인 경우에만
                    && ReUseFileIfExist     // 마지막 파일 재사용을 하는 옵션이고
                    && !string.IsNullOrEmpty(last_file)         // 파일이 존재하고
                    && File.Exists(Path.Combine(CurLogDir, last_file)))     // 실제로 유효한 파일이면
                {
                    var line_cnt = CalculateLineCount(last_file);
                    // The line count includes the header; e.g. with MaxLogCount 100 a file of 99
                    // lines is reused and one of 100 lines is not.
                    if (this.MaxLogCount <= 0 || line_cnt < this.MaxLogCount)
                    {
                        CurLogFileName = Path.GetFileName(last_file);
                        create_file_name = false;

                        Log.W($"ReUse Exist File :: Log[{Name}] File[{CurLogFileName}] :: Start from Line[{line_cnt}]");
                    }
                }

                if (create_file_name)
                {
                    // Index
                    var dateTime = DateTime.Now;
                    // The index resets when the second has changed since the previous name.
                    if (dateTime.ToString("yyMMdd-HHmmss") != lastLogFileTime.ToString("yyMMdd-HHmmss"))
                    {
                        // 시간 differt
                        CurLogFileIndex = 0;
                    }
                    // The first call always starts at index 0 because lastLogFileTime is still
                    // default. Within one second the index kept from CloseFileStream picks the
                    // suffix, so rotating twice in one second gives no suffix, then ".1", then
                    // ".2".
                    CurLogFileName = CreateFileName(CurLogFileTime, this.Prefix, this.Postfix, CurLogFileIndex);
                    var filename = Path.Combine(CurLogDir, CurLogFileName);

                    // Any remaining clash with an existing file is skipped by raising the index;
                    // past 100 the path is cleared and the callers disable the log.
                    if (File.Exists(filename))
                    {
                        while (File.Exists(filename))
                        {
                            CurLogFileIndex++;

                            if (CurLogFileIndex > 100)
                            {
                                return CurLogFileFullPath = string.Empty;
                            }
                            CurLogFileName = CreateFileName(CurLogFileTime, this.Prefix, this.Postfix, CurLogFileIndex);
                            filename = Path.Combine(CurLogDir, CurLogFileName);
                        }
                    }
                }
                // In the reuse case CurLogFileName came from the existing file, so that file is
                // reopened and appended to.
                CurLogFileFullPath = Path.Combine(CurLogDir, CurLogFileName);
                return CurLogFileFullPath;
            }

            /// <summary>
            /// Reads the whole file to count lines; a missing file gives 0. Used both for the reuse
            /// decision and to restore LogCount.
            /// </summary>
            internal int CalculateLineCount(string filePath)
            {
                int lineCount = 0;

                if(File.Exists(filePath))
                {
                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        while (reader.ReadLine() != null)
                        {
                            lineCount++;
                        }
                    }
                }
                

                return lineCount;
            }


            /// <summary>
            /// Opens CurLogFileFullPath for appending, creating it if needed, and restores LogCount
            /// from the lines already in it.
            /// </summary>
            internal void MakeFileStream()
            {

                // Line count
                LogCount = CalculateLineCount(CurLogFileFullPath);
                if(LogCount > 0)
                {
                    Log.I($"Log[{Name}] File[{CurLogFileFullPath}] :: Start from Line[{LogCount}]");
                    // The first line is taken as the header, so a file of 6 lines gives LogCount
                    // 5.
                    LogCount--;
                }
                

                // FileShare.ReadWrite lets other processes open the file while it is being
                // written.
                FStream = new FileStream($"{CurLogFileFullPath}", FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);

                // Seeking to the end makes writes append after existing rows instead of
                // overwriting them.
                FStream.Seek(0, SeekOrigin.End);

                FStreamWriter = new StreamWriter(FStream);
                // Each write is pushed from the writer to the stream at once.
                FStreamWriter.AutoFlush = true;

                // A file that is not empty is assumed to start with its header, so none is written
                // again on reuse.
                IsHeaderWritten = FStream.Length > 0;
                TimeResetCheckStartTime = DateTime.Now;
            }

            /// <summary>
            /// Writes one header line: "DateTime" then each public property name of the item's
            /// object, each followed by a comma, e.g. Id and Value give "DateTime,Id,Value,".
            /// Returns that text, or null when no stream is open or the object is null, in which
            /// case IsHeaderWritten is unchanged.
            /// </summary>
            public string InsertHeader((DateTime dt, bool writeHeader, object obj) obj)
            {
                if (FStream is null)
                {
                    return null;
                }
                if (FStreamWriter is null)
                {
                    return null;
                }

                string str = null;
                if(obj.obj != null)
                {
                    FStreamWriter.Write($"DateTime,");
                    str += "DateTime,";
                    foreach (var p in obj.obj.GetType().GetProperties())
                    {
                        FStreamWriter.Write(p.Name);
                        FStreamWriter.Write(",");
                        str += p.Name + ",";
                    }
                    FStreamWriter.WriteLine("");

                    IsHeaderWritten = true;
                }

                // The age window restarts even when nothing was written.
                TimeResetCheckStartTime = DateTime.Now;
                return str;
            }

            /// <summary>
            /// Writes one row in the header's layout: the time with milliseconds, then each
            /// property value, each followed by a comma, with a null value leaving an empty field.
            /// Returns the row text for the event, or null with no stream or object; only a written
            /// row increases LogCount.
            /// </summary>
            internal string WriteLog(object obj, DateTime dateTime)
            {
                if (FStream is null)
                {
                    return null;
                }
                if (FStreamWriter is null)
                {
                    return null;
                }

                string str = null;
                if(obj != null)
                {
                    FStreamWriter.Write(dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff,"));
                    str = dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff,");
                    foreach (var p in obj.GetType().GetProperties())
                    {
                        FStreamWriter.Write(p.GetValue(obj));
                        FStreamWriter.Write(",");
                        str += p.GetValue(obj)?.ToString() + ",";
                    }
                    FStreamWriter.WriteLine("");
                    LogCount++;
                    return str;
                }
                return null;
            }


            /// <summary>
            /// Closes writer then stream; for an enabled log the index then advances so a file
            /// opened again in the same second gets the next suffix.
            /// </summary>
            internal void CloseFileStream()
            {
                if (FStreamWriter != null)
                {
                    FStreamWriter.Close();
                }
                if (FStream != null)
                {
                    FStream.Close();
                }

                if (!Enable)
                {
                    return;
                }
                if (CurLogFileIndex >= 0)
                {
                    CurLogFileIndex++;
                }

            }


            /// <summary>
            /// Reads the length on disk through the stream's file name; -1 when no stream is open.
            /// </summary>
            internal long GetFileSizeInByte()
            {
                if(FStream != null)
                {
                    FileInfo fileInfo = new FileInfo(FStream.Name);
                    return fileInfo.Length;
                }
                return -1;
            }

            /// <summary>
            /// Whole megabytes rounded down, e.g. 3,500,000 bytes gives 3; -1 when no stream is
            /// open.
            /// </summary>
            internal long GetFileSizeInMB()
            {
                if (FStream != null)
                {
                    FileInfo fileInfo = new FileInfo(FStream.Name);
                    return fileInfo.Length / 1024 / 1024;
                }
                return -1;
            }

            /// <summary>
            /// Resolves LogDir to an existing directory, creating it if needed, and stores it in
            /// CurLogDir; returns false and leaves CurLogDir unchanged when it cannot.
            /// </summary>
            internal bool CheckDir()
            {
                string targetDir = string.Empty;
                // A path containing ":\" is taken as absolute and accepted only if a ready drive
                // of that letter exists, e.g. "D:\logs" needs a ready "D:\" drive; anything else
                // is resolved under ApplicationExt.DataPath when that is set.
                if (LogDir.Contains(":\\"))
                {
                    // drive
                    var driveName = LogDir.Split(':').FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(driveName) &&
                        DriveInfo.GetDrives().Any(drive => drive.IsReady && string.Equals(drive.Name, driveName + ":\\", StringComparison.OrdinalIgnoreCase)))
                    {
                        // drive
                        targetDir = LogDir;
                    }
                    else
                    {
                        Log.FuncE($"Invalid Directory : {LogDir}");
                        return false;
                    }
                }
                else if(!string.IsNullOrEmpty(ApplicationExt.DataPath))
                {
                    // Default DataPath
                    targetDir = Path.Combine(ApplicationExt.DataPath, LogDir);
                }
                else
                {
                    targetDir = LogDir;
                }

                if (string.IsNullOrEmpty(targetDir))
                {
                    return false;
                }


                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }

                if (!Directory.Exists(targetDir))
                {
                    Log.E($"Something Wrong :: Cannot Create Directory");
                    // A directory that still does not exist after creation also disables the log.
                    Enable = false;
                }
                if (!Enable)
                {
                    return false;
                }

                CurLogDir = targetDir;
                return true;
            }
        }
    }


}
