/*
 * Takes screenshots of the application's main window as a step sequence. A run is one manual
 * capture, a batch that walks through chosen menus, or a request to reopen the last output folder.
 * Start reads the request and prepares the folder. CheckNext picks the next node from the mode and
 * a running capture count, MoveMenu switches the view and names the file, ScreenShot renders and
 * saves a PNG, and End opens the folder. The nodes share state through instance fields (mode, work
 * list, folder, count), so Start must run first and one instance drives one run at a time.
 */
using Aurora;
using Aurora.Api;
using Aurora.Api.Control;
using Aurora.View;
using System.Windows;
using AuroraUIComponent.Util.WindowAPI;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Media;
using System.Collections;

namespace AuroraUIComponent.Sequence
{
    public class ScreenShotSequence
    {
        #region Static
        /// <summary>
        /// Event key that NodeMoveMenu publishes, with the item's ExtMenu string as the payload.
        /// </summary>
        public const string SYS_REQ_MENU_CHANGE_EXT = "AURORA_REQ_MENU_CHANGE_EXT"; // Param Type == string

        private static readonly Aurora.Api.Logger Log = new Aurora.Api.Logger("MainSequence");
        #endregion Static

        #region Member
        /// <summary>
        /// Folder name for single captures; it has no timestamp, so every manual capture lands in
        /// the same folder.
        /// </summary>
        private string ManualSaveFolder = "ScreenShot_Manual";
        /// <summary>
        /// Folder of the current or last run. It stays empty until Start handles a capture request,
        /// so End rejects an open-folder request made before any capture.
        /// </summary>
        private string SaveFolder = "";
        /// <summary>
        /// Static, so it is shared by all instances. Keyed by (MainMenu, SubMenu) with a list of
        /// tab names per key, the same shape DoStartScreenShotAll in ScreenShotSequenceInit accepts
        /// as its command parameter.
        /// </summary>
        public static Dictionary<(string MainMenu, string SubMenu), List<string>> MenuList = new Dictionary<(string MainMenu, string SubMenu), List<string>>();
        #endregion Member

        #region Sequence

        /// <summary>
        /// Set only by a batch request and null in single mode, where CheckNext and MoveMenu do not
        /// read it.
        /// </summary>
        private IList<ScreenShotSequence.ScreenShotWorkItem> WorkList = null;
        /// <summary>
        /// Captures taken in this run. In batch mode it is also the index into the selected items,
        /// and only NodeScreenShot raises it.
        /// </summary>
        private int ScreenShotCount = 0;
        #region NodeName
        private const string SEQ_Start = "Start";
        private const string SEQ_CheckNext = "CheckNext";
        private const string SEQ_MoveMenu = "MoveMenu";
        private const string SEQ_ScreenShot = "ScreenShot";
        private const string SEQ_End = "End";
        #endregion NodeName
        /// <summary>
        /// Request kind chosen by NodeStart; every later node branches on it.
        /// </summary>
        private eReqType _Mode = eReqType.NONE;

        /// <summary>
        /// CheckNext may go to MoveMenu (whose only flow is to ScreenShot), straight to ScreenShot,
        /// or to End. ScreenShot always returns to CheckNext, so the loop ends only when CheckNext
        /// picks End.
        /// </summary>
        public SequenceBuilder Builder()
        {
            var builder = new SequenceBuilder(1000, true, LogLevel.Verbose);
            builder.AddAction(SEQ_Start, NodeStart);
            builder.AddDecision(SEQ_CheckNext, NodeCheckNext);
            builder.AddAction(SEQ_MoveMenu, NodeMoveMenu);
            builder.AddAction(SEQ_ScreenShot, NodeScreenShot);
            builder.AddAction(SEQ_End, NodeEnd);

            builder.Flows(builder.Init > builder[SEQ_Start] > builder[SEQ_CheckNext]);
            builder.Flows(builder[SEQ_CheckNext] > builder[SEQ_MoveMenu] > builder[SEQ_ScreenShot]);
            builder.Flows(builder[SEQ_CheckNext] > builder[SEQ_ScreenShot] > builder[SEQ_CheckNext]);
            builder.Flows(builder[SEQ_CheckNext] > builder[SEQ_End]); // Finish
            builder.Flows(builder[SEQ_End] > builder.Final);

            // A forced error shows a toast; a stop runs OnStopped, which does nothing.
            builder.OnStopped(OnStopped);
            builder.OnForceError(OnForceError);

            return builder;
        }

        /// <summary>
        /// Empty until a capture run starts; an open-folder request leaves it unchanged.
        /// </summary>
        public string GetLastSaveFolder()
        {
            return SaveFolder;
        }

        public enum eReqType
        {
            NONE = 0,
            REQ_SCREENSHOT_MULTI = 1,
            REQ_SCREENSHOT_SINGLE = 2,
            REQ_OPEN_FOLDER = 3
        }

        /// <summary>
        /// Accepts either an eReqType or a list of ScreenShotWorkItem as the start parameter, the
        /// two shapes ScreenShotSequenceInit.StartScreenShot passes; any other value fails with -1.
        /// The counter is reset first so every run starts from zero.
        /// </summary>
        private SequenceActionResult NodeStart(SequenceContext context, string id, SequenceActionResult param)
        {
            ScreenShotCount = 0;

            if (param.Param is eReqType _eReqType)
            {
                // Open-folder requests keep the previous SaveFolder and skip the folder checks;
                // End then reports -1 if no earlier run created one.
                if (_eReqType == eReqType.REQ_OPEN_FOLDER)
                {
                    _Mode = _eReqType;
                    Log.I("Open Last ScreenShot Folder : " + SaveFolder, nameof(NodeStart));
                    return SequenceAction.Ok();
                }
                WorkList = null;
                // With DataPath D:\Data the folder becomes D:\Data\ScreenShot\ScreenShot_Manual;
                // with no DataPath it stays the relative name.
                SaveFolder = ManualSaveFolder;
                if (!String.IsNullOrEmpty(ApplicationExt.DataPath))
                {
                    SaveFolder = System.IO.Path.Combine(ApplicationExt.DataPath, "ScreenShot", SaveFolder);
                }
                _Mode = _eReqType;
                Log.I("ScreenShot Start : Single", nameof(NodeStart));
            }
            else if (param.Param is System.Collections.Generic.IList<ScreenShotWorkItem> _ScreenShotWorkItem)
            {
                WorkList = _ScreenShotWorkItem;
                // Batch folders carry the start time to the second (yyMMdd-HHmmss), so two batches
                // started within the same second share one folder.
                SaveFolder = $"ScreenShot_{DateTime.Now.ToString("yyMMdd-HHmmss")}";
                if (!String.IsNullOrEmpty(ApplicationExt.DataPath))
                {
                    SaveFolder = System.IO.Path.Combine(ApplicationExt.DataPath, "ScreenShot", SaveFolder);
                }
                _Mode = eReqType.REQ_SCREENSHOT_MULTI;
                Log.I($"ScreenShot Start : Total[{WorkList.Count(x => x.IsSelected)}] at [{SaveFolder}]", nameof(NodeStart));
            }
            else
            {
                return new SequenceActionResult(-1, "Invalid Request");
            }
            if (String.IsNullOrEmpty(SaveFolder))
            {
                return new SequenceActionResult(-1, "Invalid Folder");
            }
            // CreateDirectory also creates missing parents such as the ScreenShot level. The
            // second Exists check turns a folder that is still absent into a -1 result.
            if (!Directory.Exists(SaveFolder))
            {
                Directory.CreateDirectory(SaveFolder);
            }
            if (!Directory.Exists(SaveFolder))
            {
                return new SequenceActionResult(-1, "Something Wrong :: Cannot Create Directory");
            }
            return SequenceAction.Ok();
        }
        /// <summary>
        /// Returns the name of the next node. Single mode: count 0 gives ScreenShot, then count 1
        /// gives End. Batch with 3 selected items: counts 0, 1 and 2 go to MoveMenu and count 3
        /// ends; an empty list ends at once. Open-folder and other modes go straight to End.
        /// </summary>
        private string NodeCheckNext(SequenceContext context, string id, System.Collections.Generic.ICollection<string> branches, SequenceActionResult param)
        {
            switch (_Mode)
            {
                case eReqType.REQ_SCREENSHOT_SINGLE:
                    {
                        if (ScreenShotCount > 0)
                        {
                            return SEQ_End;
                        }
                        else
                        {
                            return SEQ_ScreenShot;
                        }
                    }
                case eReqType.REQ_SCREENSHOT_MULTI:
                    {
                        // Selection is recounted on every pass, so it reflects IsSelected at the
                        // time of each check.
                        if (WorkList.Count > 0)
                        {
                            if (WorkList.Count(x => x.IsSelected) > ScreenShotCount)
                            {
                                return SEQ_MoveMenu;
                            }
                        }
                        return SEQ_End;
                    }
                case eReqType.REQ_OPEN_FOLDER:
                default:
                    {
                        return SEQ_End;
                    }
            }
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars reports with an underscore; on
        /// Windows "Screen_A/B_C.png" becomes "Screen_A_B_C.png". The regex is rebuilt on every
        /// call.
        /// </summary>
        public string CheckValidFilename(string testName)
        {
            Regex containsABadCharacter = new Regex("[" + Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars())) + "]");
            if (containsABadCharacter.IsMatch(testName))
            {
                testName = containsABadCharacter.Replace(testName, "_");
            };
            return testName;
        }

        /// <summary>
        /// Switches the view to the next selected work item and returns the PNG name for it as the
        /// result param, which NodeScreenShot reads. Every skip path returns an empty name, which
        /// NodeScreenShot turns into an Unknown_ file.
        /// </summary>
        private SequenceActionResult NodeMoveMenu(SequenceContext context, string id, SequenceActionResult param)
        {
            Log.FuncV(String.Empty, nameof(NodeMoveMenu));
            if (_Mode != eReqType.REQ_SCREENSHOT_MULTI)
            {
                return new SequenceActionResult(0, string.Empty);
            }
            if (WorkList == null)
            {
                return new SequenceActionResult(0, string.Empty);
            }
            if (WorkList.Count(x => x.IsSelected) <= ScreenShotCount)
            {
                return new SequenceActionResult(0, string.Empty);
            }
            // ScreenShotCount indexes the selected items only: with items A, B, C and B
            // unselected, count 1 picks C.
            var item = WorkList.Where(x => x.IsSelected).ElementAt(ScreenShotCount);
            if (item == null)
            {
                return new SequenceActionResult(0, string.Empty);
            }
            Application.Current.AuroraEnv().ViewManager.ChangeMenu(item.MainMenu, item.SubMenu);
            // Blocks this thread for one second, giving the changed view that long before the
            // capture step runs.
            Thread.Sleep(1000);
            string filename = "";
            if (!string.IsNullOrEmpty(item.ExtMenu))
            {
                // The tab switch goes out as an event, not a direct call. For the first tab of a
                // sub-menu (IsFirstSub) no wait is added beyond the one after ChangeMenu; each
                // later tab waits one more second.
                context.EventPublisher.Publish(new Aurora.Api.EventMessage(SEQ_ScreenShot, SYS_REQ_MENU_CHANGE_EXT, item.ExtMenu));
                if (!item.IsFirstSub)
                {
                    Thread.Sleep(1000);
                }
                // Names come only from the menu strings, so two items with the same menus and tab
                // share one file name and the later capture overwrites the earlier.
                filename = $"Screen_{item.MainMenu}_{item.SubMenu}_{item.ExtMenu}.png";
            }
            else
            {
                filename = $"Screen_{item.MainMenu}_{item.SubMenu}.png";
            }
            filename = CheckValidFilename(filename);
            return new SequenceActionResult(0, filename);
        }
        /// <summary>
        /// Builds the target path from the mode, renders the main window on the UI thread and
        /// writes it as PNG; in single mode the image also goes to the clipboard. The count rises
        /// after every call, even when no path was built, and that is what moves CheckNext on.
        /// </summary>
        private SequenceActionResult NodeScreenShot(SequenceContext context, string id, SequenceActionResult param)
        {
            string fileName = null;
            if (_Mode == eReqType.REQ_SCREENSHOT_SINGLE)
            {
                fileName = $@"{SaveFolder}\Manual_{DateTime.Now.ToString("yyMMdd-HHmmss")}.png";
                Log.FuncV("Process Single ScreehShot", nameof(NodeScreenShot));
            }
            else if (_Mode == eReqType.REQ_SCREENSHOT_MULTI)
            {
                // A missing or empty name from NodeMoveMenu gives a timestamped Unknown_ file
                // instead of a failure.
                if (param == null || string.IsNullOrEmpty(param.Param as string))
                {
                    fileName = $@"{SaveFolder}\Unknown_{DateTime.Now.ToString("yyMMdd-HHmmss")}.png";
                }
                else
                {
                    fileName = $@"{SaveFolder}\{param.Param.ToString()}";
                }
                Log.FuncV($"Process {ScreenShotCount} / {WorkList.Count(x => x.IsSelected)} : {fileName}", nameof(NodeScreenShot));
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                // WPF rendering and the clipboard need the UI thread, so the work goes through the
                // Dispatcher, and Invoke waits until it finishes.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var size = Application.Current.MainWindow.RenderSize;
                    // Captured at 96 DPI from RenderSize, with fractions of a pixel truncated;
                    // File.Create replaces any existing file of that name.
                    RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);
                    renderTargetBitmap.Render(Application.Current.MainWindow);
                    PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                    pngEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                    using (var fileStream = File.Create(fileName))
                    {
                        pngEncoder.Save(fileStream);
                    }
                    if (_Mode == eReqType.REQ_SCREENSHOT_SINGLE)
                    {
                        Clipboard.SetImage(renderTargetBitmap);
                    }
                });
            }
            ScreenShotCount++;
            return SequenceAction.Ok();
        }
        /// <summary>
        /// Opens or brings forward the last run's folder in every mode; a missing or empty folder
        /// yields -1 "Invalid Folder".
        /// </summary>
        private SequenceActionResult NodeEnd(SequenceContext context, string id, SequenceActionResult param)
        {
            Log.FuncV("Open Folder :: " + SaveFolder, nameof(NodeEnd));
            if (!String.IsNullOrEmpty(SaveFolder) && Directory.Exists(SaveFolder))
            {
                WindowUtil.OpenOrActivateFolder(SaveFolder);
            }
            else
            {
                return new SequenceActionResult(-1, "Invalid Folder");
            }
            return SequenceAction.Ok();
        }


        private void OnStopped(SequenceContext obj)
        {
        }

        /// <summary>
        /// Every forced error ends in the same generic toast; the text in the second argument is
        /// not shown.
        /// </summary>
        private void OnForceError(SequenceContext arg1, string arg2)
        {
            Aurora.View.MessageUtil.ShowErrorToast("Sequence Failed", null);
        }

        /// <summary>
        /// One menu, with an optional tab, to capture. Each setter goes through SetProperty so
        /// dialog checkboxes get change notices. ScreenShotSequenceInit sets IsFirstMain and
        /// IsFirstSub; NodeMoveMenu reads IsFirstSub.
        /// </summary>
        public class ScreenShotWorkItem : NotifyPropertyChangedBase
        {
            private string _MainMenu;
            public string MainMenu
            {
                get => _MainMenu;
                set { SetProperty(ref _MainMenu, value); }
            }
            private string _SubMenu;
            public string SubMenu
            {
                get => _SubMenu;
                set { SetProperty(ref _SubMenu, value); }
            }
            private string _ExtMenu;
            /// <summary>
            /// Null or empty means no tab: NodeMoveMenu then publishes no event and leaves the tab
            /// out of the file name.
            /// </summary>
            public string ExtMenu
            {
                get => _ExtMenu;
                set { SetProperty(ref _ExtMenu, value); }
            }

            private bool _IsSelected;
            public bool IsSelected
            {
                get => _IsSelected;
                set { SetProperty(ref _IsSelected, value); }
            }
            private bool _IsFirstMain;
            public bool IsFirstMain
            {
                get => _IsFirstMain;
                set { SetProperty(ref _IsFirstMain, value); }
            }
            private bool _IsFirstSub;
            public bool IsFirstSub
            {
                get => _IsFirstSub;
                set { SetProperty(ref _IsFirstSub, value); }
            }


            public ScreenShotWorkItem(string mainName, string subName, string tabName = null, bool isSelected = true)
            {
                MainMenu = mainName;
                SubMenu = subName;
                ExtMenu = tabName;
                IsSelected = isSelected;
            }

        }

        #endregion Sequence
    }
}
