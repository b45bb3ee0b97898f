/*
 * Status grid with group headers. StatusItem holds a name, a group and an integer status, and
 * GroupTitle holds a header caption and the number of columns it spans. UCGroupStatus rebuilds a
 * row of header buttons whenever its StatusList is replaced or raises a collection change. It
 * makes one button per run of consecutive items sharing a group name, star-sized by the length of
 * that run. Each button sends its group name to ButtonEventHandler and is enabled only while a
 * handler is set. ThreeColorConverter maps status 0, 1 or 2 to one of three configured colors and
 * any other value to black.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Aurora.Api;
using System.Collections.Specialized;
using Aurora.View;
using System.Globalization;

using System.Windows.Automation;

namespace AuroraUIComponent.UserControls
{
    public class StatusItem : NotifyPropertyChangedBase
    {
        public string GroupName { get; set; }
        public string Name { get; set; }
        public string Extra { get;set; }
        int _Status;
        /// <summary>
        /// Only Status raises change notification; GroupName, Name and Extra are plain properties,
        /// so later changes to them are not announced to bindings.
        /// </summary>
        public int Status { get => _Status;
            set => SetProperty(ref _Status, value);
        }

        public StatusItem(string name, string groupName = "", string extra = "")
        {
            GroupName = groupName;
            Name = name;
            Status = 0;
            Extra = extra;
        }
    }

    public class GroupTitle : NotifyPropertyChangedBase
    {
        public string Title { get; set; }
        int _Columns;
        /// <summary>
        /// Columns notifies because UpdateTitles raises it step by step while counting a run.
        /// </summary>
        public int Columns { get => _Columns;
            set => SetProperty(ref _Columns, value);
        }

        public GroupTitle(string title, int columns = 1)
        {
            Title = title;
            Columns = columns;
        }
    }
    /// <summary>
    /// UCGroupStatus.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCGroupStatus : UserControl
    {
        public static readonly DependencyProperty StatusListProperty =
        DependencyProperty.Register("StatusList", typeof(ObservableCollection<StatusItem>), typeof(UCGroupStatus), new PropertyMetadata(null, OnStatusChanged));

        public static readonly DependencyProperty ButtonEventHandlerProperty =
        DependencyProperty.Register("ButtonEventHandler", typeof(ICommand), typeof(UCGroupStatus), new PropertyMetadata(null, OnButtonEventHandlerChanged));

        /// <summary>
        /// Rebuilt from scratch on every UpdateTitles and used only there to label and size the
        /// header buttons.
        /// </summary>
        ObservableCollection<GroupTitle> Titles = new ObservableCollection<GroupTitle>();
        /// <summary>
        /// Holds the current header buttons so OnButtonEventHandlerChanged can update them in
        /// place; UpdateTitles clears and refills it.
        /// </summary>
        public List<Button> TitleButtonList = new List<Button>();

        public UCGroupStatus()
        {
            InitializeComponent();
        }

        private static void OnStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Adding or removing items rebuilds the headers; only the current list is watched.
            if (e.OldValue is ObservableCollection<StatusItem> oldList) oldList.CollectionChanged -= (d as UCGroupStatus).StatusList_CollectionChanged;
            if (e.NewValue is ObservableCollection<StatusItem> newList) newList.CollectionChanged += (d as UCGroupStatus).StatusList_CollectionChanged;
            (d as UCGroupStatus).UpdateTitles();
        }
        /// <summary>
        /// The getter stores an empty collection when none is set, so reading StatusList does not
        /// return null; storing it runs OnStatusChanged, which hooks the new list.
        /// </summary>
        public ObservableCollection<StatusItem> StatusList
        {
            get
            {
                if (GetValue(StatusListProperty) == null)
                    SetValue(StatusListProperty, new ObservableCollection<StatusItem>());
                return (ObservableCollection<StatusItem>)GetValue(StatusListProperty);
            }
            set
            {
                // When the value differs, OnStatusChanged has already rebuilt the titles, so this
                // call rebuilds them a second time; when the same list is set again, only this
                // call runs.
                SetValue(StatusListProperty, value);
                UpdateTitles();
            }
        }

        private void StatusList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateTitles();
        }

        /// <summary>
        /// A new handler is pushed onto the existing buttons; buttons created later take it up in
        /// UpdateTitles.
        /// </summary>
        private static void OnButtonEventHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UCGroupStatus uc = d as UCGroupStatus;
            if (uc != null)
                uc.TitleButtonList.ForEach(x => {
                    x.Command = uc.ButtonEventHandler;
                    x.IsEnabled = uc.ButtonEventHandler != null;
                });
        }
        public ICommand ButtonEventHandler
        {
            get { return (ICommand)GetValue(ButtonEventHandlerProperty); }
            set { SetValue(ButtonEventHandlerProperty, value); }
        }

        public void UpdateTitles()
        {
            Titles.Clear(); TitleButtonList.Clear();
            string group = null; int titleCount = 0;

            // The header row is hidden when the list is empty or every group name is null or
            // empty.
            if (StatusList == null || StatusList.Count == 0 || !StatusList.Any(x => string.IsNullOrEmpty(x.GroupName) == false))
            {
                gridTitle.Visibility = Visibility.Collapsed;
                return;
            }
            else gridTitle.Visibility = Visibility.Visible;


            // Headers follow runs, not distinct groups: group names A, A, B, A give titles A
            // spanning 2, B spanning 1 and A spanning 1, so one name can appear twice.
            for (int i= 0; i < StatusList?.Count; i++)
            {
                // The first item always opens a header, even when its group name is null.
                if (i == 0 || StatusList[i].GroupName != group)
                {
                    group = StatusList[i].GroupName;
                    titleCount = 1;
                
                    Titles.Add(new GroupTitle(StatusList[i].GroupName, titleCount));
                }
                else
                {
                    titleCount++;
                    // Titles is not empty here, since index 0 always takes the branch above and
                    // adds a title first.
                    Titles.LastOrDefault().Columns = titleCount;
                }
            }

            gridTitle.ColumnDefinitions.Clear();
            gridTitle.Children.Clear();

            for (int i=0; i<Titles.Count; i++)
            {
                gridTitle.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(Titles[i].Columns, GridUnitType.Star) });
                // CommandParameter is the group name so the handler can tell which header was
                // pressed; FindResource throws if the style key cannot be found.
                Button bt = new Button() { Content = Titles[i].Title, Command = ButtonEventHandler, CommandParameter = Titles[i].Title,  Style = (Style)FindResource("StButtonAccentGray"), IsEnabled = ButtonEventHandler != null };
                TitleButtonList.Add(bt);
                Border brd = new Border() { Child = bt };
                // Each button is wrapped in a Border placed in column i, matching the star-sized
                // column added for that title.
                Grid.SetColumn(brd, i); gridTitle.Children.Add(brd);
            }
        }
    }

    public class ThreeColorConverter : IValueConverter
    {
        public string Color0 { get;set;}
        public string Color1 { get; set; }
        public string Color2 { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The colors are parsed on every call, so any of the three strings that is missing or
            // not a valid color makes Convert throw.
            SolidColorBrush[] sb = new SolidColorBrush[3];
            sb[0] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color0));
            sb[1] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color1));
            sb[2] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color2));

            Color backColor = (Color)ColorConverter.ConvertFromString("#000000");

            SolidColorBrush backBrush = new SolidColorBrush(backColor);

            // Value must be a boxed int; status 1 gives the Color1 brush, while -1 or 3 gives
            // black.
            int status = (int)value;

            if (status >= 0 && status < 3) return sb[status];

            return backBrush;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way; binding back from a brush is not supported.
            throw new NotSupportedException();
        }
    }
}
