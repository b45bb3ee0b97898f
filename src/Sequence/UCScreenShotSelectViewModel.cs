/*
 * View model for the menu selection dialog. It exposes the caller's work-item list and commands
 * that tick or untick items all at once, by main menu, or by main and sub-menu together. It edits
 * the items it is given, so the caller sees every change in its own list after the dialog closes.
 */
using Aurora.View;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace AuroraUIComponent.Sequence
{
    // MenuList가 아닌 MenuDict 형태라면 Checkbox 클릭시마다 속에 ListBox.Item 이 재생성되면서 List.ScrollIntoView가 올바르지 않게됨
    class UCScreenShotSelectViewModel : NotifyPropertyChangedBase
    {
        private List<ScreenShotSequence.ScreenShotWorkItem> _MenuList;
        public List<ScreenShotSequence.ScreenShotWorkItem> MenuList
        {
            get => _MenuList;
            set { SetProperty(ref _MenuList, value); }
        }
        /// <summary>
        /// Computed on each read. The constructor raises its change once, and later ExtMenu changes
        /// raise no notification for it.
        /// </summary>
        public bool IsExtMenuExist
        {
            get => MenuList?.Any(x => !string.IsNullOrEmpty(x.ExtMenu)) ?? false;
        }

        public ICommand CMD_AllOn { get; }
        public ICommand CMD_AllOff { get; }
        public ICommand CMD_MainOn { get; }
        public ICommand CMD_MainOff { get; }
        public ICommand CMD_SubOn { get; }
        public ICommand CMD_SubOff { get; }
        /// <summary>
        /// The list is kept by reference, not copied.
        /// </summary>
        public UCScreenShotSelectViewModel(List<ScreenShotSequence.ScreenShotWorkItem> list)
        {
            MenuList = list;
            NotifyPropertyChanged(nameof(IsExtMenuExist));
            CMD_AllOn = new DelegateCommand(DoAllOn);
            CMD_AllOff = new DelegateCommand(DoAllOff);
            CMD_MainOn = new DelegateCommand(DoMainOn);
            CMD_MainOff = new DelegateCommand(DoMainOff);
            CMD_SubOn = new DelegateCommand(DoSubOn);
            CMD_SubOff = new DelegateCommand(DoSubOff);
        }
        /// <summary>
        /// A null list makes every command here a no-op.
        /// </summary>
        private void DoAllOff(object obj)
        {
            if (MenuList == null)
            {
                return;
            }
            MenuList.ForEach(x =>
            {
                x.IsSelected = false;
            });
        }
        private void DoAllOn(object obj)
        {
            if (MenuList == null)
            {
                return;
            }
            MenuList.ForEach(x =>
            {
                x.IsSelected = true;
            });
        }
        /// <summary>
        /// The command parameter must be a ScreenShotWorkItem; every item with the same MainMenu
        /// and SubMenu changes, which covers all tabs of that sub-menu. Any other parameter does
        /// nothing.
        /// </summary>
        private void DoSubOff(object obj)
        {
            if (MenuList == null)
            {
                return;
            }
            ScreenShotSequence.ScreenShotWorkItem curItem = obj as ScreenShotSequence.ScreenShotWorkItem;
            if (curItem != null)
            {
                MenuList.ForEach(x =>
                {
                    if (x.MainMenu == curItem.MainMenu && x.SubMenu == curItem.SubMenu)
                    {
                        x.IsSelected = false;
                    }
                });
            }
        }
        private void DoSubOn(object obj)
        {
            if (MenuList == null)
            {
                return;
            }
            ScreenShotSequence.ScreenShotWorkItem curItem = obj as ScreenShotSequence.ScreenShotWorkItem;
            if (curItem != null)
            {
                MenuList.ForEach(x =>
                {
                    if (x.MainMenu == curItem.MainMenu && x.SubMenu == curItem.SubMenu)
                    {
                        x.IsSelected = true;
                    }
                });
            }
        }
        /// <summary>
        /// Matches on MainMenu alone, so every sub-menu and tab under it changes; clicking A/2
        /// unticks A/1/t1, A/1/t2 and A/2.
        /// </summary>
        private void DoMainOff(object obj)
        {
            if (MenuList == null)
            {
                return;
            }
            ScreenShotSequence.ScreenShotWorkItem curItem = obj as ScreenShotSequence.ScreenShotWorkItem;
            if (curItem != null)
            {
                MenuList.ForEach(x =>
                {
                    if (x.MainMenu == curItem.MainMenu)
                    {
                        x.IsSelected = false;
                    }
                });
            }
        }
        private void DoMainOn(object obj)
        {
            if (MenuList == null)
            {
                return;
            }
            ScreenShotSequence.ScreenShotWorkItem curItem = obj as ScreenShotSequence.ScreenShotWorkItem;
            if (curItem != null)
            {
                MenuList.ForEach(x =>
                {
                    if (x.MainMenu == curItem.MainMenu)
                    {
                        x.IsSelected = true;
                    }
                });
            }
        }
    }
}
