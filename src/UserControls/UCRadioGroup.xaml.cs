/*
 * Shows a list of strings as a group of radio buttons and keeps the string property SelectedItem
 * in step with the checked button in both directions. Each generated item holds a RadioButton
 * whose Click and Loaded handlers write SelectedItem. A change to SelectedItem made from outside
 * comes back through OnSelectedItemChange, which checks the matching button. PanelType switches
 * the item panel at run time, and most properties bind two-way by default so a bound view model
 * receives the selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCRadioGroup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCRadioGroup : UserControl
    {
        public List<string> ItemList
        {
            get
            {
                return (List<string>)GetValue(ItemListProperty);
            }
            set
            {
                SetValue(ItemListProperty, value);
            }
        }
        public static readonly DependencyProperty ItemListProperty =
            DependencyProperty.Register("ItemList", typeof(List<string>), typeof(UCRadioGroup),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public Thickness GroupMargin
        {
            get
            {
                return (Thickness)GetValue(GroupMarginProperty);
            }
            set
            {
                SetValue(GroupMarginProperty, value);
            }
        }
        public static readonly DependencyProperty GroupMarginProperty =
            DependencyProperty.Register("GroupMargin", typeof(Thickness), typeof(UCRadioGroup),
                new FrameworkPropertyMetadata(new Thickness(30, 0, 30, 0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public Thickness RadioButtonMargin
        {
            get
            {
                return (Thickness)GetValue(RadioButtonMarginProperty);
            }
            set
            {
                SetValue(RadioButtonMarginProperty, value);
            }
        }
        public static readonly DependencyProperty RadioButtonMarginProperty =
            DependencyProperty.Register("RadioButtonMargin", typeof(Thickness), typeof(UCRadioGroup),
                new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string SelectedItem
        {
            get
            {
                return (string)GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }
        /// <summary>
        /// Two-way by default, so a click or the default selection on load is pushed to a bound
        /// source.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(string), typeof(UCRadioGroup),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnSelectedItemChange)));

        public string GroupBoxName
        {
            get
            {
                return (string)GetValue(GroupBoxNameProperty);
            }

            set
            {
                SetValue(GroupBoxNameProperty, value);
            }
        }
        public static readonly DependencyProperty GroupBoxNameProperty =
            DependencyProperty.Register("GroupBoxName", typeof(string), typeof(UCRadioGroup),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int DefaultChecked
        {
            get
            {
                return (int)GetValue(DefaultCheckedProperty);
            }

            set
            {
                SetValue(DefaultCheckedProperty, value);
            }
        }
        /// <summary>
        /// Index into ItemList of the button checked on load, and it must be a valid index when the
        /// buttons load. E.g. ItemList {"A","B","C"} with DefaultChecked 1 checks "B".
        /// </summary>
        public static readonly DependencyProperty DefaultCheckedProperty =
            DependencyProperty.Register("DefaultChecked", typeof(int), typeof(UCRadioGroup),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public enum ePanelType
        {
            Uniform,
            StackVertical,
            StackHorizontal,
        }
        public ePanelType PanelType
        {
            get
            {
                return (ePanelType)GetValue(PanelTypeProperty);
            }

            set
            {
                SetValue(PanelTypeProperty, value);
            }
        }
        /// <summary>
        /// Changing this swaps the ItemsPanel. The callback does not run for the default
        /// StackHorizontal, so the panel is only replaced once a different value is set.
        /// </summary>
        public static readonly DependencyProperty PanelTypeProperty =
            DependencyProperty.Register("PanelType", typeof(ePanelType), typeof(UCRadioGroup),
            new PropertyMetadata(ePanelType.StackHorizontal, new PropertyChangedCallback(OnPanelTypeChange)));

        public UCRadioGroup()
        {
            InitializeComponent();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The sender is a generated RadioButton, and its content string becomes the selection.
            SelectedItem = (sender as RadioButton).Content.ToString();
        }

        private void UCRadioGroup_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs as each button loads, with the button as sender. Every button whose content
            // equals ItemList[DefaultChecked] is checked and published as SelectedItem, so
            // duplicate strings in ItemList all match.
            string contect = (sender as RadioButton).Content as string;
            if (contect != null && contect == ItemList[DefaultChecked])
            {
                (sender as RadioButton).IsChecked = true;
                SelectedItem = (sender as RadioButton).Content.ToString();
            }
        }

        private static void OnSelectedItemChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 컨트롤이 IsVisible Property True인 경우
            if ((bool)d.GetValue(IsVisibleProperty) == true)
            {
                // Skips the first assignment from null, such as the one made on load, and skips
                // values not among the items. While the control is hidden, the buttons are not
                // updated.
                if (e.OldValue != null && (d as UCRadioGroup).RadioButtonsGroup.Items.Contains(e.NewValue) == true)
                {
                    // Containers exist only after the generator has finished, so an earlier change
                    // is not shown. The RadioButton is found by the name "rBtn" inside the
                    // container's template.
                    if ((d as UCRadioGroup).RadioButtonsGroup.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        ContentPresenter c = (d as UCRadioGroup).RadioButtonsGroup.ItemContainerGenerator
                            .ContainerFromItem(e.NewValue) as ContentPresenter;
                        (c.ContentTemplate.FindName("rBtn", c) as RadioButton).IsChecked = true;
                    }
                }
            }
        }

        private static void OnPanelTypeChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Enum.IsDefined drops integers cast to ePanelType that name no member. The resource
            // key is the member name, e.g. StackVertical looks up "StackVertical" in
            // RadioButtonsGroup's resources.
            if (Enum.IsDefined(typeof(ePanelType), e.NewValue))
                (d as UCRadioGroup).RadioButtonsGroup.ItemsPanel
                = (d as UCRadioGroup).RadioButtonsGroup.FindResource(e.NewValue.ToString()) as ItemsPanelTemplate;
        }
    }
}
