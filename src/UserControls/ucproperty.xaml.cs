/*
 * Property panel control exposing dependency properties for the object to show, a title, a save
 * command, a grid font size and a flag that hides the save button. Only Title and HideSave have
 * change callbacks; the other properties just store their values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows.Automation;



namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCProperty.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCProperty : UserControl
    {
        public static readonly DependencyProperty SelectedObjectProperty =
        DependencyProperty.Register("SelectedObject", typeof(object), typeof(UCProperty));

        public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(UCProperty), new PropertyMetadata(string.Empty, OnTitleChange));

        public static readonly DependencyProperty HideSaveProperty =
        DependencyProperty.Register("HideSave", typeof(bool), typeof(UCProperty), new PropertyMetadata(false, OnHideSave));

        public static readonly DependencyProperty GridFontSizeProperty =
        DependencyProperty.Register("GridFontSize", typeof(int), typeof(UCProperty), new UIPropertyMetadata(14));

        public static readonly DependencyProperty CMD_SaveProperty =
        DependencyProperty.Register("CMD_Save", typeof(ICommand), typeof(UCProperty), new UIPropertyMetadata(null));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// The callback writes the new value back to Title; since it already equals the current
        /// value, WPF raises no further change.
        /// </summary>
        private static void OnTitleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UCProperty).Title = (string)e.NewValue;

        }
        public bool HideSave
        {
            get { return (bool)GetValue(HideSaveProperty); }
            set { SetValue(HideSaveProperty, value); }
        }
        /// <summary>
        /// Hidden rather than Collapsed, so the save button keeps its layout space; because the
        /// default is false, this callback first runs only when HideSave is set to true.
        /// </summary>
        private static void OnHideSave(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UCProperty).ButtonSave.Visibility = (bool)e.NewValue ? Visibility.Hidden : Visibility.Visible;
        }

        public int GridFontSize
        {
            get { return (int)GetValue(GridFontSizeProperty); }
            set { SetValue(GridFontSizeProperty, value); }
        }

        public ICommand CMD_Save
        {
            get { return (ICommand)GetValue(CMD_SaveProperty); }
            set { SetValue(CMD_SaveProperty, value); }
        }
        public UCProperty()
        {
            InitializeComponent();
        }
    }
}
