/*
 * Backs a view of one CSV log: either the live log, built from events tagged with LogName, or an
 * earlier CSV file chosen from LogDir. Header and line events rebuild or extend CurrentLog on the
 * dispatcher. A file-changed event records the file now being written and refreshes FileList.
 * ViewLog is what the view shows. It points at CurrentLog itself while "Current" is selected, so
 * appended rows appear without reassignment, or at FileLog after ReadCsv loads the selected file.
 * Selection and visibility changes both go through UpdateView, and hiding releases ViewLog.
 */
using Aurora;
using Aurora.View;
using AuroraUIComponent.Util.WindowAPI;
using Hermes.Functional;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;

namespace AuroraUIComponent.Views
{
    public class UCCSVLogViewModel : NotifyPropertyChangedBase
    {
        private IAuroraEnvironment _AuroraEnv;

        public string LogName { get; }

        private DataTable _CurrentLog;
        public DataTable CurrentLog
        {
            get => _CurrentLog;
            set => SetProperty(ref _CurrentLog, value, nameof(CurrentLog));
        }

        private DataTable _FileLog;
        public DataTable FileLog
        {
            get => _FileLog;
            set => SetProperty(ref _FileLog, value, nameof(FileLog));
        }

        private DataTable _ViewLog;
        public DataTable ViewLog
        {
            get => _ViewLog;
            set => SetProperty(ref _ViewLog, value, nameof(ViewLog));
        }

        public ICommand CMD_VisibleChanged { get; set; }
        public ICommand CMD_Clear { get; set; }
        public ICommand CMD_RefreshList { get; set; }
        public ICommand CMD_OpenFolder { get; set; }

        private string _LogDir;
        public string LogDir
        {
            get => _LogDir;
            set => SetProperty(ref _LogDir, value, nameof(LogDir));
        }

        private const string CURRENT_LOG = "Current";

        /// <summary>
        /// The sentinel "Current" heads FileList and stands for the live table rather than a file.
        /// </summary>
        public bool IsCurrentLogShowing => SelectedFile == CURRENT_LOG;



        private string _SelectedFile;
        public string SelectedFile
        {
            get => _SelectedFile;
            set
            {
                // Only a real change reloads, and only while visible. A hidden view is reset to
                // the live log when OnVisibleChanged runs.
                if (SetProperty(ref _SelectedFile, value, nameof(SelectedFile)))
                {
                    if (_IsVisible)
                    {
                        UpdateView();
                    }
                }
            }
        }




        /// <summary>
        /// File the live log is being written to; it is left out of FileList so it is not offered
        /// twice.
        /// </summary>
        private string CurrentLogFileName;

        private List<string> _FileList;
        public List<string> FileList
        {
            get => _FileList;
            set => SetProperty(ref _FileList, value, nameof(FileList));
        }

        /// <summary>
        /// Starts true, so a selection made before any visibility command still loads.
        /// </summary>
        private bool _IsVisible = true;
        public UCCSVLogViewModel(IAuroraEnvironment env, string name, string logDir)
        {
            _AuroraEnv = env;
            this.LogName = name;
            this.LogDir = logDir;
            CMD_VisibleChanged = new DelegateCommand(OnVisibleChanged);
            CMD_Clear = new DelegateCommand(ClearLog);
            CMD_RefreshList = new DelegateCommand(RefreshList);
            CMD_OpenFolder = new DelegateCommand(OpenFolder);

            // Runs before the subscriptions, when no live file name is known yet, so no file is
            // excluded.
            GetFileList();

            // Event payloads are three-string tuples whose first element is the log name; only
            // events for this log are handled.
            _AuroraEnv.EventObservable.AsObservable("EVENT_NOTIFY_HEADER_ADDED")
                .Select(x => (ValueTuple<string,string,string>)x.Param)
                .Where(x => x.Item1 == LogName)
                .Subscribe(x =>
                {
                    CurrentLogFileName = x.Item2;
                    AddHeader(x.Item3);
                });

            _AuroraEnv.EventObservable.AsObservable("EVENT_NOTIFY_LOG_ADDED")
                .Select(x => (ValueTuple<string, string,string>)x.Param)
                .Where(x => x.Item1 == LogName)
                .Subscribe(x =>
                {
                    CurrentLogFileName = x.Item2;
                    AddLine(x.Item3);
                });

            // For this event the new file name is in the third element, not the second.
            _AuroraEnv.EventObservable.AsObservable("EVENT_NOTIFY_LOG_FILE_CHANGED")
                .Select(x => (ValueTuple<string, string, string>)x.Param)
                .Where(x => x.Item1 == LogName)
                .Subscribe(x =>
                {
                    CurrentLogFileName = x.Item3;
                    GetFileList();
                });
        }

        private void OpenFolder(object obj)
        {
            if (string.IsNullOrEmpty(LogDir))
            {
                return;
            }
            if (Directory.Exists(LogDir))
            {
                WindowUtil.OpenOrActivateFolder(LogDir);
            }
        }

        /// <summary>
        /// Any visibility change returns to the live log. When the selection actually changes, the
        /// setter has already updated; the explicit call covers an unchanged selection and applies
        /// hiding.
        /// </summary>
        private void OnVisibleChanged(object obj)
        {
            if (obj is bool)
            {
                _IsVisible = (bool)obj;
                SelectedFile = CURRENT_LOG;
                UpdateView();
            }
        }

        private void UpdateView()
        {
            if (_IsVisible)
            {
                if (SelectedFile == CURRENT_LOG)
                {
                    ViewLog = CurrentLog;
                }
                else
                {
                    // ReadCsv fills FileLog through the dispatcher and shows it once it is read.
                    ReadCsv(Path.Combine(LogDir, SelectedFile));
                }
            }
            else
            {
                ViewLog = null;
            }

            // Raised after every update because IsCurrentLogShowing depends on SelectedFile.
            NotifyPropertyChanged(nameof(IsCurrentLogShowing));
        }




        /// <summary>
        /// Builds and assigns a new list each time, so bindings see a new instance. The list holds
        /// top-level *.csv files that are non-empty and not the live file, sorted by name
        /// descending after the sentinel.
        /// </summary>
        private void GetFileList()
        {
            List<string> newList = new List<string>();
            newList.Add(CURRENT_LOG);
            if (!string.IsNullOrEmpty(LogDir) && Directory.Exists(LogDir))
            {
                Directory.GetFiles(LogDir, "*.csv", SearchOption.TopDirectoryOnly)
               .Select(Path.GetFileName)
               .Where(file => File.Exists(Path.Combine(LogDir, file)) && new FileInfo(Path.Combine(LogDir, file)).Length != 0 && CurrentLogFileName != file)
               .OrderByDescending(x => x)
               .ForEach(x =>
               {
                   newList.Add(x);
               });
            }

            FileList = newList;
        }
        private void RefreshList(object obj)
        {
            GetFileList();
            // Returns to the live log after a refresh, since the previously selected file may no
            // longer be listed.
            SelectedFile = CURRENT_LOG;
        }


        private void ClearLog(object obj)
        {
            // Removes only rows. The columns and the table instance stay, so the view keeps its
            // layout and new lines continue into the same table.
            Application.Current.Dispatcher.BeginInvoke(
              new Action(() =>
              {
                  if (CurrentLog != null)
                  {
                      CurrentLog.Rows.Clear();
                  }
              }));
        }

        /// <summary>
        /// A header starts a fresh table, so rows added before it are dropped; columns are named by
        /// splitting on commas with no quote handling. A view showing the live log moves to it.
        /// </summary>
        private void AddHeader(string singleLine)
        {
            Application.Current.Dispatcher.BeginInvoke(
               new Action(() =>
               {
                   if (string.IsNullOrEmpty(singleLine))
                   {
                       return;
                   }

                   CurrentLog = new DataTable();

                   string[] values = singleLine.Split(',');
                   foreach (var item in values)
                   {
                       CurrentLog.Columns.Add(item);
                   }
                   // The new table is not yet what ViewLog points to, so a view on the live log
                   // must be refreshed to show it.
                   if (IsCurrentLogShowing)
                   {
                       UpdateView();
                   }
               }));
        }
        /// <summary>
        /// If no header has arrived (the view was made after it, or the file was reused), the
        /// table is made from the first row, with unnamed columns.
        /// </summary>
        private void AddLine(string singleLine)
        {
            Application.Current.Dispatcher.BeginInvoke(
               new Action(() =>
               {
                   if (string.IsNullOrEmpty(singleLine))
                   {
                       return;
                   }

                   bool isNewTable = CurrentLog == null;
                   if (isNewTable)
                   {
                       CurrentLog = new DataTable();
                   }

                   string[] values = singleLine.Split(',');
                   // Columns missing for this line's fields are added before it; a shorter line
                   // leaves the remaining cells null.
                   for (int i = CurrentLog.Columns.Count; i < values.Length; i++)
                   {
                       CurrentLog.Columns.Add();
                   }
                   CurrentLog.Rows.Add(values);
                   // An existing table is already shown through ViewLog, so only a newly made one
                   // needs UpdateView.
                   if (isNewTable && IsCurrentLogShowing)
                   {
                       UpdateView();
                   }
               }));
        }

        /// <summary>
        /// File loading runs on the UI thread, inside the try/catch, so a read error is shown
        /// instead of escaping the dispatcher callback.
        /// </summary>
        private void ReadCsv(string filePath)
        {
            // Checked before queuing, so selecting the live log skips the read entirely.
            if (SelectedFile == CURRENT_LOG)
            {
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(
            new Action(() =>
            {
                try
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        return;
                    }

                    DataTable tempDt = new DataTable();

                    // FileShare.ReadWrite lets the file be opened while another writer still has
                    // it open.
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader reader = new StreamReader(fs))
                    {
                        // An empty or missing header leaves FileLog and ViewLog unchanged.
                        string headerLine = reader.ReadLine();
                        if (headerLine == null || string.IsNullOrEmpty(headerLine))
                        {
                            return;
                        }

                        try
                        {
                            string[] headers = headerLine.Split(',');
                            foreach (var header in headers)
                            {
                                // A duplicate name is reported and skipped. The table then has
                                // fewer columns than a row has fields, so the first such Rows.Add
                                // throws and the outer catch shows the error.
                                if (!tempDt.Columns.Contains(header))
                                {
                                    tempDt.Columns.Add(header);
                                }
                                else
                                {
                                    MessageUtil.ShowErrorToast("Unexpected Error : Duplicated Header : " + header);
                                }
                            }
                        }
                        catch (IOException ex)
                        {
                            MessageUtil.ShowErrorToast("Reading Header Error : " + ex.Message);
                        }
                        catch (Exception ex)
                        {
                            MessageUtil.ShowErrorToast("Reading Header Error : " + ex.Message);
                        }

                        // Fields are split on commas with no quote handling; a line with fewer
                        // fields than columns leaves its trailing cells null.
                        while (!reader.EndOfStream)
                        {
                            string line = reader.ReadLine();
                            string[] values = line.Split(',');
                            tempDt.Rows.Add(values);
                        }
                    }

                    // Loading is queued, so the selection may have moved on in the meantime; the
                    // result is shown only if this file is still the one selected.
                    FileLog = tempDt;
                    if (SelectedFile == Path.GetFileName(filePath))
                    {
                        ViewLog = FileLog;
                    }
                }
                catch (IOException ex)
                {
                    MessageBox.Show("Error reading CSV file: " + ex.Message);
                    return;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error reading CSV file: " + ex.Message);
                    return;
                }
            }));
        }

    }
}
