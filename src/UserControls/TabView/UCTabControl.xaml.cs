/*
 * Hosts a WPF TabControl built from a list of TabItemEx descriptors and vets every tab switch. The
 * constructor creates one TabItem per descriptor in list order, so an index into TabList and one
 * into tabParent.Items name the same tab. Switches come from user clicks and from ChangeMenu,
 * which the "AURORA_REQ_MENU_CHANGE_EXT" event also calls. tabParent_SelectionChanged can undo a
 * switch when the UI lock is on or when the outgoing content's ITabContent.CanClose returns false.
 * Two flags tell that handler which changes the control made itself.
 */
using Aurora;
using Aurora.Api;
using Aurora.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AuroraUIComponent.UserControls.TabView
{
    /// <summary>
    /// UCTabControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCTabControl : UserControl
    {
        private readonly Logger Log = new Logger(nameof(UCTabControl));

        private IAuroraEnvironment _AuroraEnv;
        private List<TabItemEx> TabList;
        private int _TabIndex;
        private bool _EnableMenuChangebyUI;
        private ICommand _OnSelectionChanged;
        /// <summary>
        /// True while this control itself resets the selection or calls CanClose. The nested
        /// SelectionChanged or IsVisibleChanged events raised meanwhile are then ignored instead of
        /// re-running the checks.
        /// </summary>
        private bool _IsChangingTab;
        /// <summary>
        /// True only during the SelectedIndex assignment in ChangeMenuInternal. SelectionChanged
        /// runs synchronously inside that assignment and reads this flag to let programmatic
        /// changes past the UI lock.
        /// </summary>
        private bool _IsChangingByMenu;

        /// <summary>
        /// With enableMenuChangebyUI false, user clicks are reverted; only ChangeMenu and the first
        /// automatic selection switch tabs. onSelectionChanged receives the new index as an int.
        /// </summary>
        public UCTabControl(IAuroraEnvironment aurora, List<TabItemEx> tabList, bool enableMenuChangebyUI = true, ICommand onSelectionChanged = null)
        {
            InitializeComponent();

            _AuroraEnv = aurora;
            TabList = tabList;
            _TabIndex = 0;
            _EnableMenuChangebyUI = enableMenuChangebyUI;
            _OnSelectionChanged = onSelectionChanged;

            LangTokens tokens = Application.Current.Resources["langTokens"] as LangTokens;
            foreach (TabItemEx item in TabList)
            {
                TabItem tabItem = new TabItem();
                // The header binds to the langTokens indexer with the title as key, e.g. path
                // "[Settings]", so headers follow the current language. The path is fixed here, so
                // a later Title change does not change the header.
                Binding headerBinding = new Binding($"[{item.Title}]")
                {
                    Source = tokens,
                    Mode = BindingMode.OneWay
                };

                tabItem.SetBinding(TabItem.HeaderProperty, headerBinding);
                // Visibility, IsEnabled and Content are one-way bindings to the descriptor, so
                // changing those TabItemEx properties updates the tab.
                Binding visiblelBinding = new Binding("TabVisible")
                {
                    Source = item,
                    Mode = BindingMode.OneWay
                };
                tabItem.SetBinding(TabItem.VisibilityProperty, visiblelBinding);

                Binding enableBinding = new Binding("IsEnabled")
                {
                    Source = item,
                    Mode = BindingMode.OneWay
                };
                tabItem.SetBinding(TabItem.IsEnabledProperty, enableBinding);

                Binding contentBinding = new Binding("Content")
                {
                    Source = item,
                    Mode = BindingMode.OneWay
                };
                tabItem.SetBinding(TabItem.ContentProperty, contentBinding);

                tabParent.Items.Add(tabItem);
            }

            // An external menu request carries the tab title in Param. A non-string Param becomes
            // null, which matches no title and is ignored.
            _AuroraEnv.EventObservable.AsObservable("AURORA_REQ_MENU_CHANGE_EXT").Select((e) => e.Param as string)
                .Subscribe((title) =>
                {
                    ChangeMenu(title);
                });
        }

        /// <summary>
        /// Unknown titles are ignored. If several descriptors share a title, the index of the first
        /// one is used.
        /// </summary>
        public void ChangeMenu(string title)
        {
            if (TabList.Any((x) => x.Title == title))
            {
                Log.D($"ChangeMenu : AURORA_REQ_MENU_CHANGE_EXT / {title}", "ChangeMenu");
                TabItemEx tab = TabList.FirstOrDefault((x) => x.Title == title);
                ChangeMenuInternal(TabList.IndexOf(tab));
            }
        }

        public void ChangeMenu(int tabIndex)
        {
            ChangeMenuInternal(tabIndex);
        }

        private void ChangeMenuInternal(int tabIndex)
        {
            // Invoke runs the change synchronously on the UI thread, so callers on other threads,
            // such as the event subscription, can use it. An out-of-range index, or the tab that
            // is already selected, changes nothing.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (tabIndex >= 0 && TabList.Count > tabIndex && tabParent.SelectedIndex != tabIndex)
                {
                    _IsChangingByMenu = true;
                    tabParent.SelectedIndex = tabIndex;
                    _IsChangingByMenu = false;
                }
            });
        }

        /// <summary>
        /// Sets the TabItem's Visibility as a local value, which replaces its binding to
        /// TabVisible, so later title-based visibility changes no longer reach that tab.
        /// </summary>
        public void ChangeMenuVisibility(int tabIndex, Visibility visibility)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (tabParent.Items.Count > tabIndex)
                {
                    TabItem tabItem = tabParent.Items[tabIndex] as TabItem;
                    tabItem.Visibility = visibility;
                }
            });
        }

        /// <summary>
        /// Goes through the descriptor's TabVisible so the binding updates the tab. Hidden tabs are
        /// Collapsed, and every descriptor with that title is changed.
        /// </summary>
        public void ChangeMenuVisibility(string title, bool isVisible)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (TabItemEx tabItem in TabList)
                {
                    if (tabItem.Title == title)
                    {
                        tabItem.TabVisible = isVisible ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            });
        }

        public void ChangeMenuEnable(string title, bool isEnabled)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (TabItemEx tabItem in TabList)
                {
                    if (tabItem.Title == title)
                    {
                        tabItem.IsEnabled = isEnabled;
                    }
                }
            });
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_IsChangingTab) return;

            if (!this.IsVisible) //화면 위치 바뀔때 visible false 체크하여 tab내의 user control단의 canclose 실행
            {
                if (tabParent.SelectedIndex >= 0 && tabParent.SelectedIndex < TabList.Count)
                {
                    // The answer of CanClose is not used here, so hiding cannot be vetoed. The
                    // content is taken from TabList by SelectedIndex, which relies on TabList and
                    // the tab items sharing one order.
                    ITabContent tabContent = TabList[tabParent.SelectedIndex].Content.DataContext as ITabContent;
                    if (tabContent != null)
                    {
                        _IsChangingTab = true;
                        tabContent.CanClose();
                        _IsChangingTab = false;
                    }
                }
            }
        }

        private void tabParent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A SelectionChanged bubbled up from a list or combo box inside a tab's content is not
            // a tab change.
            if (_IsChangingTab || e.Source != sender) return;

            TabControl tabControl = e.Source as TabControl;

            if (tabControl != null)
            {
                // RemovedItems is empty on the first automatic selection, so prevTabItem is null
                // and that change passes both checks below.
                TabItem prevTabItem = (e.RemovedItems.Count > 0) ? e.RemovedItems[0] as TabItem : null;

                // Tab 바꾸기 금지모드면 사용자 클릭만 이전 TabItem으로 돌림 (ChangeMenu와 첫 자동 선택은 통과)
                if (!_EnableMenuChangebyUI && !_IsChangingByMenu && prevTabItem != null)
                { 
                    // Setting SelectedItem back raises SelectionChanged again while _IsChangingTab
                    // is true, so the reverted change skips the checks and never reaches
                    // _OnSelectionChanged.
                    _IsChangingTab = true;
                    tabControl.SelectedItem = prevTabItem;
                    _IsChangingTab = false;
                    return;
                }

                // 이전 TabItem에 대한 canClose() 를 실행하여 확인
                UserControl usercontrol = prevTabItem?.Content as UserControl;
                if (usercontrol != null)
                {
                    ITabContent tabContent = usercontrol.DataContext as ITabContent;
                    if (tabContent != null)
                    {
                        // CanClose also runs for changes made through ChangeMenu, so content can
                        // veto those too. A false result restores the previous tab in the same way
                        // as the lock above.
                        if (tabContent.CanClose() == false)
                        {
                            _IsChangingTab = true;
                            tabControl.SelectedItem = prevTabItem;
                            _IsChangingTab = false;
                            return;
                        }
                    }
                }
            }

            // Only changes that pass both checks reach this point. The command receives the new
            // index boxed as an int, e.g. clicking the third tab executes it with 2.
            _TabIndex = (sender as TabControl).SelectedIndex;
            
            if (_OnSelectionChanged != null)
            {
                _OnSelectionChanged.Execute(_TabIndex);
            }
        }

        /// <summary>
        /// Describes one tab. The TabItem built for it binds to these properties, so their change
        /// notifications are what update the tab. Title serves as the language token key for the
        /// header and as the key that ChangeMenu and the title overloads search by.
        /// </summary>
        public class TabItemEx : NotifyPropertyChangedBase
        {
            private string _Title = "(Unknown)";
            public string Title
            {
                get => _Title;
                set => SetProperty(ref _Title, value, nameof(Title));
            }

            private FrameworkElement _Content;
            public FrameworkElement Content
            {
                get => _Content;
                set => SetProperty(ref _Content, value, nameof(Content));
            }

            private Visibility _TabVisible;
            public Visibility TabVisible
            {
                get => _TabVisible;
                set => SetProperty(ref _TabVisible, value, nameof(TabVisible));
            }

            private bool _IsEnabled = true;
            public bool IsEnabled
            {
                get => _IsEnabled;
                set => SetProperty(ref _IsEnabled, value, nameof(IsEnabled));
            }

            public TabItemEx(string title, FrameworkElement content, bool isVisible = true, bool isEnabled = true)
            {
                Title = title;
                Content = content;
                TabVisible = isVisible ? Visibility.Visible : Visibility.Collapsed;
                IsEnabled = isEnabled;
            }
        }

    }
}
