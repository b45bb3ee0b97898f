/*
 * Holds the editable CSV log configuration: a collection of LogItem entries, each naming one log
 * with its directory, file name parts, rotation limits and reuse option. Every property raises
 * change notification through SetProperty, and Copy transfers all values onto another item.
 */
using Aurora.Api;
using Aurora.View;
using PropertyTools.DataAnnotations;
using System.Collections.ObjectModel;

namespace AuroraUIComponent.Sequence
{
    public class CsvLogSetting: NotifyPropertyChangedBase, ISettingItem
    {
        [DisplayName("LogItem")]
        public ObservableCollection<LogItem> Items { get; set; } = new ObservableCollection<LogItem>();

        public class LogItem : NotifyPropertyChangedBase
        {
            private bool _Enable;
            public bool Enable
            {
                get { return _Enable; }
                set { SetProperty(ref _Enable, value); }
            }

            private string _LogDir = string.Empty;
            public string LogDir
            {
                get { return _LogDir; }
                set { SetProperty(ref _LogDir, value); }
            }

            private string _Name = string.Empty;
            /// <summary>
            /// Name is the key by which the log sequence matches entries and EnqueueLog calls.
            /// </summary>
            public string Name
            {
                get { return _Name; }
                set { SetProperty(ref _Name, value); }
            }

            private string _Prefix = string.Empty;
            public string Prefix
            {
                get { return _Prefix; }
                set { SetProperty(ref _Prefix, value); }
            }

            private string _Postfix = string.Empty;
            public string Postfix
            {
                get { return _Postfix; }
                set { SetProperty(ref _Postfix, value); }
            }

            private int _MaxFileSizeInMB = -1;
            public int MaxFileSizeInMB       // -1 : 사용안함
            {
                get { return _MaxFileSizeInMB; }
                // Values above 1024 are capped, e.g. 2048 is stored as 1024; zero and negatives
                // pass through and, like -1, turn the limit off because the sequence only checks
                // values above 0.
                set { SetProperty(ref _MaxFileSizeInMB, value < 1024 ? value : 1024); }
            }

            private int _MaxLogCount = -1;
            public int MaxLogCount             // -1 : 사용안함
            {
                get { return _MaxLogCount; }
                set { SetProperty(ref _MaxLogCount, value); }
            }

            private int _MaxTimeIntervalInMinute = -1;
            public int MaxTimeIntervalInMinute      // -1 : 사용안함
            {
                get { return _MaxTimeIntervalInMinute; }
                set { SetProperty(ref _MaxTimeIntervalInMinute, value); }
            }

            private bool _ReUseFileIfExist;
            /// <summary>
            /// Takes effect only when Init first opens a log, not on rotation.
            /// </summary>
            public bool ReUseFileIfExist
            {
                get { return _ReUseFileIfExist; }
                set { SetProperty(ref _ReUseFileIfExist, value); }
            }


            /// <summary>
            /// Copies every setting including Name and Enable, so applying a setting also
            /// overwrites an Enable flag the sequence may have cleared.
            /// </summary>
            public void Copy (LogItem setting)
            {
                this.Enable = setting.Enable;
                this.Name = setting.Name;
                this.LogDir = setting.LogDir;
                this.Prefix = setting.Prefix;
                this.Postfix = setting.Postfix;
                this.MaxFileSizeInMB = setting.MaxFileSizeInMB;
                this.MaxLogCount = setting.MaxLogCount;
                this.MaxTimeIntervalInMinute = setting.MaxTimeIntervalInMinute;
                this.ReUseFileIfExist = setting.ReUseFileIfExist;
            }
        }

    }

}
