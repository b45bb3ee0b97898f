using AuroraUIComponent.UserControls.KeyValueBase;
using System.Windows;
using System.Windows.Controls;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCKeyComboBoxOnOff.xaml の相互作用ロジック
    /// </summary>
    public partial class UCKeyComboBoxOnOff : UCKeyValueBase
    {
        #region DependencyProperties

        /// <summary>
        /// 値(ComboBoxの選択値)
        /// </summary>
        public object ValueText
        {
            get { return GetValue(ValueTextProperty); }
            set { SetValue(ValueTextProperty, value);
            }
        }
        /// <summary>
        /// Holds the selected index, following the item order in XAML: 0 is OFF and 1 is ON.
        /// </summary>
        public static readonly DependencyProperty ValueTextProperty =
                DependencyProperty.Register(
                    nameof(ValueText),
                    typeof(int),
                    typeof(UCKeyComboBoxOnOff),
                    new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        public UCKeyComboBoxOnOff()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null or empty key collapses the label column to zero width so the ComboBox fills the
        /// row; a key given again brings the column back to its Auto width.
        /// </summary>
        protected override void KeyTextChanged(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                this.GridParent.ColumnDefinitions[0].Width = new GridLength(0);
            }
            else
            {
                this.GridParent.ColumnDefinitions[0].Width = GridLength.Auto;
            }
        }
    }
}
