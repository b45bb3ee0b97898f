/*
 * Drives a tact-time analysis screen: the view hosts a caller-supplied control beside a view model
 * that gathers log files, runs the analysis into one shared TactData and shows the result as a
 * table that can be filtered by name. Two cases are set up side by side, each with its own file
 * list, folder, minimum value and optional start and end times, and Start handles case 1 before
 * case 2. After every run or clear, UpdateUI reloads the unfiltered item list and the four times
 * from TactData. Filtering always narrows that stored list, and picking a row passes it on to the
 * hosted control's view model.
 */
using Aurora;
using Aurora.Api;
using Aurora.View;
using Microsoft.Win32;
using OxyPlot;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AuroraUIComponent.Views
{
    /// <summary>
    /// TactTimeView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TactTimeView : UserControl
    {
        public TactTimeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The given control is placed inside bdUser. It is linked to the view model only when its
        /// own DataContext implements IUser&lt;LogItemCase&gt;; otherwise row selection reaches no
        /// one.
        /// </summary>
        public TactTimeView(UserControl uIElement, IAuroraEnvironment env) : this()
        {
            var vm = new TactTimeViewModel(env);
            DataContext = vm;

            bdUser.Child = uIElement;

            if (uIElement.DataContext is IUser<LogItemCase> userVM)
                vm.UserVM = userVM;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (DataContext is TactTimeViewModel vm)
            {
                if (e.Key == Key.Return)
                {
                    // Focus moves to the filter button before filtering. If the text box binding
                    // updates on lost focus, which is the WPF default for TextBox.Text, this
                    // pushes the typed text into SeqFileter first, so the filter uses it.
                    BtnFilter.Focus();
                    vm.KeyDown(e.Key);
                }
            }
        }
    }

    /// <summary>
    /// Holds both cases' settings as bindable properties and the shared TactData. Every command is
    /// built once in the constructor.
    /// </summary>
    public class TactTimeViewModel : NotifyPropertyChangedBase
    {
        Aurora.Api.Logger _log;
        public ObservableCollection<LogItemCase> StatData { get; set; } = new ObservableCollection<LogItemCase>();
        public ObservableCollection<string> Files1 { get; set; }
        public string FilePath1 { get; set; }

        public ObservableCollection<string> Files2 { get; set; }
        public string FilePath2 { get; set; }

        private LogItemCase selStatData;
        public LogItemCase SelStatData
        {
            get { return selStatData; }
            set
            {
                SetProperty(ref selStatData, value);
                // Each new selection, including null, is forwarded to the hosted view model if one
                // was linked.
                UserVM?.UpdateData(value);
            }
        }
        public IUser<LogItemCase> UserVM { get; set; }

        /// <summary>
        /// Single analysis store for both cases. Start, Clear and ClearTable lock on this instance,
        /// so a run and a clear never change it at the same time.
        /// </summary>
        private TactData _tactData = new TactData();

        #region Command
        public ICommand ICmdAddLogFiles_1 { get; }
        public ICommand ICmdAddLogFiles_2 { get; }
        public ICommand CmdClearTable { get; }
        public ICommand CmdStart { get; }
        public ICommand CmdClear { get; }
        public ICommand CmdFilter { get; }
        #endregion

        #region UI
        private bool selectTact1 = true;
        public bool SelectTact1
        {
            get { return selectTact1; }
            set { SetProperty(ref selectTact1, value); }
        }
        private double min1;
        public double Min1
        {
            get { return min1; }
            set { SetProperty(ref min1, value); }
        }
        private double max1;
        public double Max1
        {
            get { return max1; }
            set { SetProperty(ref max1, value); }
        }

        private bool selectTact2 = true;
        public bool SelectTact2
        {
            get { return selectTact2; }
            set { SetProperty(ref selectTact2, value); }
        }
        private double min2;
        public double Min2
        {
            get { return min2; }
            set { SetProperty(ref min2, value); }
        }
        private double max2;
        public double Max2
        {
            get { return max2; }
            set { SetProperty(ref max2, value); }
        }

        /// <summary>
        /// The default is the escaped pattern form of [END]. It is passed unchanged as the search
        /// text for both cases.
        /// </summary>
        private string searchStr = @"\[END\]";
        public string SearchStr
        {
            get { return searchStr; }
            set { SetProperty(ref searchStr, value); }
        }

        #endregion

        /// <summary>
        /// A true value sends the case to StartFromTact and a false value to StartFromFile. Both
        /// cases start set to true.
        /// </summary>
        private bool isFromTact1 = true;
        public bool IsFromTact1
        {
            get { return isFromTact1; }
            set { SetProperty(ref isFromTact1, value); }
        }
        private bool isFromFile1;
        public bool IsFromFile1
        {
            get { return isFromFile1; }
            set { SetProperty(ref isFromFile1, value); }
        }

        private bool isFromTact2 = true;
        public bool IsFromTact2
        {
            get { return isFromTact2; }
            set { SetProperty(ref isFromTact2, value); }
        }
        private bool isFromFile2;
        public bool IsFromFile2
        {
            get { return isFromFile2; }
            set { SetProperty(ref isFromFile2, value); }
        }

        private DateTime startTime1;
        public DateTime StartTime1
        {
            get { return startTime1; }
            set { SetProperty(ref startTime1, value); }
        }
        private DateTime startTime2;
        public DateTime StartTime2
        {
            get { return startTime2; }
            set { SetProperty(ref startTime2, value); }
        }
        private DateTime endTime1;
        public DateTime EndTime1
        {
            get { return endTime1; }
            set { SetProperty(ref endTime1, value); }
        }
        private DateTime endTime2;
        public DateTime EndTime2
        {
            get { return endTime2; }
            set { SetProperty(ref endTime2, value); }
        }

        /// <summary>
        /// When one of these flags is false, the matching time is passed to the analysis as null
        /// rather than its current value.
        /// </summary>
        private bool useStartTime1;
        public bool UseStartTime1
        {
            get { return useStartTime1; }
            set { SetProperty(ref useStartTime1, value); }
        }
        private bool useEndTime1;
        public bool UseEndTime1
        {
            get { return useEndTime1; }
            set { SetProperty(ref useEndTime1, value); }
        }
        private bool useStartTime2;
        public bool UseStartTime2
        {
            get { return useStartTime2; }
            set { SetProperty(ref useStartTime2, value); }
        }
        private bool useEndTime2;
        public bool UseEndTime2
        {
            get { return useEndTime2; }
            set { SetProperty(ref useEndTime2, value); }
        }

        /// <summary>
        /// Unfiltered copy of the last analysis result. Filter always starts from this list, so
        /// clearing the filter brings every row back.
        /// </summary>
        List<LogItemCase> statDataOri = new List<LogItemCase>();
        public TactTimeViewModel(IAuroraEnvironment env)
        {
            _log = new Aurora.Api.Logger("TactTimeView");
            Files1 = new ObservableCollection<string>();
            Files2 = new ObservableCollection<string>();

            ICmdAddLogFiles_1 = new DelegateCommand(AddLogFiles1);
            ICmdAddLogFiles_2 = new DelegateCommand(AddLogFiles2);
            CmdClearTable = new DelegateCommand(ClearTable);
            CmdStart = new DelegateCommand(Start);
            CmdClear = new DelegateCommand(Clear);
            CmdFilter = new DelegateCommand(Filter);
        }

        /// <summary>
        /// Matches are case-insensitive substrings of each item's Name. For example, "load" keeps
        /// an item named "GlassLoad".
        /// </summary>
        void Filter(object obj)
        {
            if (!string.IsNullOrEmpty(SeqFileter))
            {
                var str = SeqFileter.ToLower();
                // A new collection replaces StatData rather than being edited in place. StatData's
                // setter raises no change event, so the explicit notification below is what makes
                // the table refresh.
                StatData = new ObservableCollection<LogItemCase>(
                    statDataOri.Where((x) =>
                    {
                        return x.Name.ToLower().Contains(str);
                    })
                );
            }
            else
            {
                StatData = new ObservableCollection<LogItemCase>(statDataOri);
            }

            NotifyPropertyChanged("StatData");
        }

        string seqFileter;
        public string SeqFileter
        {
            get { return seqFileter; }
            set { SetProperty(ref seqFileter, value); }
        }

        void Clear(object obj)
        {
            lock (_tactData)
            {
                _tactData.ClearTable();
                UpdateUI();
            }
        }
        /// <summary>
        /// The work runs on a pool thread, so the UI stays responsive while the log files are read.
        /// Case 1 is always processed before case 2, and both add to the same TactData.
        /// </summary>
        async void Start(object obj)// Command bind method
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // One run or clear at a time: they all change the one _tactData.
                lock (_tactData)
                try
                {
                    // Each case is skipped entirely when its Select flag is off. Start and end
                    // times are copied into nullable values only if their Use flags are set.
                    if (SelectTact1)
                    {
                        DateTime? st = null;
                        DateTime? ed = null;
                        if (UseStartTime1)
                            st = StartTime1;
                        if (UseEndTime1)
                            ed = EndTime1;

                        if (IsFromTact1)
                            StartFromTact(true, st, ed);
                        else
                            StartFromFile(true, st, ed);
                    }

                    if (selectTact2)
                    {
                        DateTime? st = null;
                        DateTime? ed = null;
                        if (UseStartTime2)
                            st = StartTime2;
                        if (UseEndTime2)
                            ed = EndTime2;

                        if (IsFromTact2)
                            StartFromTact(false, st, ed);
                        else
                            StartFromFile(false, st, ed);
                    }
                    // Runs only after both cases finish. If any step throws, the catch below takes
                    // over and the table keeps its previous contents.
                    UpdateUI();
                }
                catch (Exception e)
                {
                    // Only the exception message is logged; the command itself gives no other sign
                    // of failure.
                    _log.E(e.Message, "Start");
                }
            });
        }

        /// <summary>
        /// Case 1 passes Files1, FilePath1 and Min1 tagged CaseType.Case1. Case 2 passes the
        /// Files2, FilePath2 and Min2 values tagged Case2. Both share SearchStr.
        /// </summary>
        private void StartFromFile(bool isFirst, DateTime? st = null, DateTime? et = null)
        {
            if (isFirst)
                _tactData.Start(Files1.ToList(), FilePath1, SearchStr, Min1, CaseType.Case1, st, et);
            else
                _tactData.Start(Files2.ToList(), FilePath2, SearchStr, Min2, CaseType.Case2, st, et);
        }
        private void StartFromTact(bool isFirst, DateTime? st = null, DateTime? et = null)
        {

        }
        void ClearTable(object obj)
        {
            lock (_tactData)
            {
                _tactData.ClearTable();

                UpdateUI();
            }
        }
        /// <summary>
        /// Called while _tactData is locked, so it reads a consistent snapshot. StatData is reset
        /// to the full list, so an active name filter is not reapplied until Filter runs again.
        /// </summary>
        private void UpdateUI()
        {
            statDataOri = _tactData.GetLogItems();

            StatData = new ObservableCollection<LogItemCase>(statDataOri);
            NotifyPropertyChanged("StatData");

            // Copying these back means a later run with UseStartTime or UseEndTime set uses the
            // range found by the last analysis unless the user edits it.
            StartTime1 = _tactData.StartTime1;
            EndTime1 = _tactData.EndTime1;
            StartTime2 = _tactData.StartTime2;
            EndTime2 = _tactData.EndTime2;
        }


        
        void AddLogFiles1(object obj)
        {
            AddFile(true);
        }

        void AddLogFiles2(object obj)
        {
            AddFile(false);
        }

        /// <summary>
        /// Cancelling the dialog leaves the current list and folder untouched. A confirmed choice
        /// replaces the whole list for that case instead of adding to it.
        /// </summary>
        void AddFile(bool IsFirst)
        {
            FileDialog dlg = new OpenFileDialog { Multiselect = true };
            if (dlg.ShowDialog(Application.Current.MainWindow) == true
                && dlg.FileNames.Length > 0)
            {
                if (IsFirst)
                {
                    // A multi-select open-file dialog returns files from one folder, so the first
                    // file's directory serves for all of them. Only bare file names are kept, and
                    // StartFromFile later pairs them with this folder.
                    FilePath1 = Path.GetDirectoryName(dlg.FileNames.First());
                    Files1.Clear();

                    foreach (var item in dlg.FileNames)
                    {
                        Files1.Add(Path.GetFileName(item));
                    }
                }
                else
                {
                    FilePath2 = Path.GetDirectoryName(dlg.FileNames.First());
                    Files2.Clear();

                    foreach (var item in dlg.FileNames)
                    {
                        Files2.Add(Path.GetFileName(item));
                    }
                }
            }
        }

        /// <summary>
        /// The key is ignored because the view only calls this for Return; it simply reruns the
        /// name filter.
        /// </summary>
        internal void KeyDown(System.Windows.Input.Key key)
        {
            Filter(null);
        }
    }
}
