/*
 * Parses tact entries from log files into per-name LogItemCase pairs and computes their
 * statistics. Start fills one side, case 1 or case 2 as chosen by CaseType. It clears that side's
 * samples, passes every line of each existing file to GetTact, drops names with fewer than two
 * samples on that side, and then calls CalcStat. The remembered case type also steers later
 * standalone CalcStat calls. The StartTime and EndTime properties span all names of each side.
 */
using Aurora.Api;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace AuroraUIComponent.Views
{
    class TactData
    {
        /// <summary>
        /// Keyed by the name captured from each log line; both sides share one entry per name.
        /// </summary>
        Dictionary<string, LogItemCase> _dictLogItems = new Dictionary<string, LogItemCase>();

        Regex regex;
        private readonly Logger logger;
        private CaseType _caseType;

        public TactData()
        {
            logger = new Logger("TactTimeView");
        }

        /// <summary>
        /// With no names loaded this returns the current time. Otherwise it returns the earliest
        /// start across names, so a name whose window held fewer than two samples (MinMs 0) gives
        /// DateTime.MinValue.
        /// </summary>
        public DateTime StartTime1
        {
            get
            {
                if (_dictLogItems.Count == 0)
                {
                    return DateTime.Now;
                }
                return _dictLogItems.Min(item => item.Value.LogItem1.StartTime);
            }
        }
        public DateTime EndTime1
        {
            get
            {
                if (_dictLogItems.Count == 0)
                {
                    return DateTime.Now;
                }
                return _dictLogItems.Max(item => item.Value.LogItem1.EndTime);
            }
        }

        public DateTime StartTime2
        {
            get
            {
                if (_dictLogItems.Count == 0)
                {
                    return DateTime.Now;
                }
                return _dictLogItems.Min(item => item.Value.LogItem2.StartTime);
            }
        }
        public DateTime EndTime2
        {
            get
            {
                if (_dictLogItems.Count == 0)
                {
                    return DateTime.Now;
                }
                return _dictLogItems.Max(item => item.Value.LogItem2.EndTime);
            }
        }


        internal void Start(IList<string> files,
            string filePath, string searchKeyWord, double minFilter, CaseType caseType = CaseType.Case1
            , DateTime? st = null, DateTime? et = null)
        {

            _caseType = caseType;
            // A new run replaces the active case's samples, so the same files read again are not
            // counted twice.
            foreach (var item in _dictLogItems.Values)
            {
                (caseType == CaseType.Case1 ? item.LogItem1 : item.LogItem2).TactValues.Clear();
            }

            // searchKeyWord is inserted as pattern text, so any regex characters in it keep their
            // meaning. Both groups are greedy: the name runs to the last ", tact[" and the tact
            // runs to the last "]".
            regex = new Regex(searchKeyWord + "(.*), tact\\[(.*)\\]");
            for (int i = 0; i < files.Count; i++)
            {
                string fullFileName = Path.Combine(filePath, files[i]);
                if (File.Exists(fullFileName))
                {
                    var currentViewLogFile = File.ReadAllLines(fullFileName, Encoding.Default);
                    for (int j = 0; j < currentViewLogFile.Length; j++)
                    {
                        GetTact(currentViewLogFile[j], minFilter);
                    }
                }
            }

            IList<string> removeList;
            // Removing a name drops the whole LogItemCase, including the other side's samples.
            if (caseType == CaseType.Case1)
            {
                removeList = _dictLogItems
                    .Where(item => item.Value.LogItem1.TactValues.Count < 2)
                    .Select(x => x.Key)
                    .ToList();
            }
            else
            {
                removeList = _dictLogItems
                    .Where(item => item.Value.LogItem2.TactValues.Count < 2)
                    .Select(x => x.Key)
                    .ToList();
            }


            foreach (var x in removeList)
            {
                _dictLogItems.Remove(x);
            }


            // The pruning above counted all samples; the statistics use only those inside st..et.
            CalcStat(st, et);
        }

        internal void ClearTable()
        {
            _dictLogItems.Clear();
        }

        /// <summary>
        /// Each parallel task touches only its own LogItem, so the Calc calls share no state. The
        /// side used is the one set by the last Start.
        /// </summary>
        internal void CalcStat(DateTime? st = null, DateTime? et = null)
        {

            if (_caseType == CaseType.Case1)
            {
                Parallel.ForEach(_dictLogItems, logItem =>
                {
                    logItem.Value.LogItem1.Calc(st, et);
                });
            }
            else
            {
                Parallel.ForEach(_dictLogItems, logItem =>
                {
                    logItem.Value.LogItem2.Calc(st, et);
                });
            }
        }
        public List<LogItemCase> GetLogItems()
        {
            return _dictLogItems.Values.ToList();
        }
        private void GetTact(string line, double minFilter)
        {
            try
            {
                // The line is split at the first double space into timestamp and message. For
                // example, "<time>  Move done, tact[00:00:01.5]" with keyword "Move " gives name
                // "done" and 1500 ms.
                string[] data = line.Split(new string[] { "  " }, 2, StringSplitOptions.None);
                if (data.Length < 2)
                {
                    return;
                }
                var match = regex.Match(data[1]);
                if (match.Success)
                {
                    string name = match.Groups[1].Value;
                    TimeSpan tact = TimeSpan.Parse(match.Groups[2].Value);

                    // minFilter is in milliseconds. A tact below it is ignored and creates no name
                    // entry.
                    if (tact.TotalMilliseconds < minFilter)
                    {
                        return;
                    }

                    // A new name starts with both sides empty, even when only one side is being
                    // loaded.
                    if (!_dictLogItems.TryGetValue(name, out LogItemCase logItem))
                    {
                        logItem = new LogItemCase(name);
                        _dictLogItems[name] = logItem;
                    }

                    if (_caseType == CaseType.Case1)
                    {
                        logItem.LogItem1.TactValues.Add(new TimeValue<TimeSpan>()
                        {
                            Time = Convert.ToDateTime(data[0]),
                            Value = tact
                        });
                    }
                    else
                    {
                        logItem.LogItem2.TactValues.Add(new TimeValue<TimeSpan>()
                        {
                            Time = Convert.ToDateTime(data[0]),
                            Value = tact
                        });
                    }

                }
            }
            catch (Exception ex)
            {
                // A timestamp or tact that fails to parse is logged and its line skipped, so one
                // bad line does not stop the file.
                logger.E(ex.Message, "GetTact");
            }
        }
    }
}
