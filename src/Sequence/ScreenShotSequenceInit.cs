/*
 * Exposes three commands that drive the screenshot sequence registered under the given id: open
 * the last folder, capture once, or capture a chosen set of menus. Each command first checks the
 * permission level, then hands an eReqType or a work-item list to StartScreenShot. StartScreenShot
 * starts, resumes or refuses the sequence depending on its run state. The batch command builds the
 * work list once, marks where each main and sub-menu begins, and lets the user edit the selection
 * in a dialog before starting.
 */
using Aurora;
using Aurora.Api.Control;
using Aurora.View;
using AuroraUIComponent.Util.WindowAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using static AuroraUIComponent.Sequence.ScreenShotSequence;

namespace AuroraUIComponent.Sequence
{
    public class ScreenShotSequenceInit
    {
        private IAuroraEnvironment _AuroraEnv;
        public ICommand CMD_OpenFolder { get; }
        public ICommand CMD_ScreenShotAll { get; }
        public ICommand CMD_ScreenShotSingle { get; }
        /// <summary>
        /// When permissions are in use, a PermissionLevel numerically above this value blocks every
        /// command here.
        /// </summary>
        public Aurora.Api.PermissionLevel AllowedPermissionLevel = (Aurora.Api.PermissionLevel)65535;
        /// <summary>
        /// Built on the first batch request and kept. Later requests reuse it, so the dialog shows
        /// the previous selection and a different command parameter has no effect.
        /// </summary>
        private List<ScreenShotWorkItem> MenuList = null;

        private string _SeqId;

        public ScreenShotSequenceInit(IAuroraEnvironment aurora, string seqId)
        {
            _AuroraEnv = aurora;
            _SeqId = seqId;
            CMD_OpenFolder = new DelegateCommand(DoOpenLastFolder);
            CMD_ScreenShotAll = new DelegateCommand(DoStartScreenShotAll);
            CMD_ScreenShotSingle = new DelegateCommand(DoScreenShotSingle);
        }

        private void DoOpenLastFolder(object obj)
        {
            if (Aurora.ApplicationExt.UsePermission && Aurora.ApplicationExt.PermissionLevel > (int)AllowedPermissionLevel)
            {
                return;
            }
            StartScreenShot(eReqType.REQ_OPEN_FOLDER);
        }
        private void DoScreenShotSingle(object obj)
        {
            if (Aurora.ApplicationExt.UsePermission && Aurora.ApplicationExt.PermissionLevel > (int)AllowedPermissionLevel)
            {
                return;
            }
            StartScreenShot(eReqType.REQ_SCREENSHOT_SINGLE);
        }
        private void DoStartScreenShotAll(object obj)
        {
            if (Aurora.ApplicationExt.UsePermission && Aurora.ApplicationExt.PermissionLevel > (int)AllowedPermissionLevel)
            {
                return;
            }
            // The optional parameter maps (MainMenu, SubMenu) to tab names. A matching key with
            // tabs yields one item per tab; every other case yields one item with an empty tab.
            // For example, {(A,1):[t1,t2]} with menus A/1 and A/2 gives A/1/t1, A/1/t2, A/2.
            if (MenuList == null)
            {
                MenuList = new List<ScreenShotWorkItem>();
                foreach (var item in _AuroraEnv.ViewManager.GetMenuList())
                {
                    if (obj != null)
                    {
                        if (obj is Dictionary<(string MainMenu, string SubMenu), List<string>> dicMenuList)
                        {
                            if (dicMenuList.Any(x => x.Key.MainMenu == item.MainMenu && x.Key.SubMenu == item.SubMenu))
                            {
                                if (dicMenuList.First(x => x.Key.MainMenu == item.MainMenu && x.Key.SubMenu == item.SubMenu).Value.Count > 0)
                                {
                                    foreach (var tabName in dicMenuList.First(x => x.Key.MainMenu == item.MainMenu && x.Key.SubMenu == item.SubMenu).Value)
                                    {
                                        MenuList.Add(new ScreenShotWorkItem(item.MainMenu, item.SubMenu, tabName, true));
                                    }
                                }
                                else
                                {
                                    MenuList.Add(new ScreenShotWorkItem(item.MainMenu, item.SubMenu, "", true));
                                }
                            }
                            else
                            {
                                MenuList.Add(new ScreenShotWorkItem(item.MainMenu, item.SubMenu, "", true));
                            }
                        }
                        else
                        {
                            MenuList.Add(new ScreenShotWorkItem(item.MainMenu, item.SubMenu, "", true));
                        }
                    }
                    else
                    {
                        MenuList.Add(new ScreenShotWorkItem(item.MainMenu, item.SubMenu, "", true));
                    }
                }
            }
            // Marks where each run of main and sub-menus begins. A/1/t1, A/1/t2, A/2, B/1 gets
            // both flags on the first and last item, only IsFirstSub on A/2, and none on A/1/t2.
            // Flags are only ever set, never cleared, and runs follow list order.
            if (MenuList.Count > 0)
            {
                string _curMain = MenuList[0].MainMenu;
                string _curSub = MenuList[0].SubMenu;
                MenuList[0].IsFirstMain = true;
                MenuList[0].IsFirstSub = true;
                for (int i = 1; i < MenuList.Count; i++)
                {
                    if (_curMain != MenuList[i].MainMenu)
                    {
                        MenuList[i].IsFirstMain = true;
                        MenuList[i].IsFirstSub = true;
                        _curMain = MenuList[i].MainMenu;
                        _curSub = MenuList[i].SubMenu;
                    }
                    else
                    {
                        if (_curSub != MenuList[i].SubMenu)
                        {
                            MenuList[i].IsFirstSub = true;
                            _curSub = MenuList[i].SubMenu;
                        }
                    }
                }
            }
            // Dialog title comes from the "ScreenShot" string token, with a built-in fallback
            // text.
            string strScreenShot = Application.Current.FindStrToken("ScreenShot", true, "뭔가 잘못했어!");
            // The view model wraps this same list, so ticks in the dialog change these items
            // directly and remain even after Cancel.
            if (MessageDialog.Show(Application.Current.MainWindow, strScreenShot, new UCScreenShotSelect { DataContext = new UCScreenShotSelectViewModel(MenuList) }, MessageDialog.Type.OkCancel) == MessageDialog.Result.Ok)
            {
                // OK with nothing selected starts nothing.
                if (!MenuList.Any(x => x.IsSelected))
                {
                    return;
                }
                StartScreenShot(MenuList);
            }
        }

        /// <summary>
        /// Ready or End starts a new run with param; Paused resumes the current run and ignores
        /// param. Running, ForceRunning, Paused2 and None show a toast, and any other state is
        /// ignored.
        /// </summary>
        private void StartScreenShot(object param)
        {
            var curState = _AuroraEnv.SequenceEntry[_SeqId].RunState;
            switch (curState)
            {
                case Aurora.Api.SequenceRunState.Ready:
                case Aurora.Api.SequenceRunState.End:
                    _AuroraEnv.SequenceEntry[_SeqId].Start(param);
                    return;
                case Aurora.Api.SequenceRunState.Paused:
                    _AuroraEnv.SequenceEntry[_SeqId].Resume();
                    return;
                case Aurora.Api.SequenceRunState.Running:
                case Aurora.Api.SequenceRunState.ForceRunning:
                case Aurora.Api.SequenceRunState.Paused2:
                case Aurora.Api.SequenceRunState.None:
                    MessageUtil.ShowErrorToast("ScreenShot Sequence is in state " + _AuroraEnv.SequenceEntry[_SeqId].RunState.ToString() + ". Please Try Again Later", null);
                    return;
                default:
                    return;
            }
        }
    }
}
