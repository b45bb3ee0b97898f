using AuroraUIComponent.UserControls.KeyValueBase;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCKeyComboBox.xaml の相互作用ロジック
    /// </summary>
    public partial class UCKeyComboBox : UCKeyValueBase
    {

        #region DependencyProperties

        /// <summary>
        /// 値(ComboBoxの選択値)
        /// </summary>
        public object ValueItem
        {
            get { return GetValue(ValueItemProperty); }
            set { SetValue(ValueItemProperty, value); }
        }
        /// <summary>
        /// Bound to the ComboBox's SelectedItem. Only an item found in ItemList shows as selected,
        /// and the selection is written back to any binding by default.
        /// </summary>
        public static readonly DependencyProperty ValueItemProperty =
                DependencyProperty.Register(
                    nameof(ValueItem),
                    typeof(Object),
                    typeof(UCKeyComboBox),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));



        /// <summary>
        /// ComboBoxの選択肢
        /// </summary>
        public IEnumerable ItemList
        {
            get { return (IEnumerable)GetValue(ItemListProperty); }
            set { SetValue(ItemListProperty, value); }
        }
        /// <summary>
        /// Feeds the ComboBox's ItemsSource; a null value leaves the drop-down empty.
        /// </summary>
        public static readonly DependencyProperty ItemListProperty =
                DependencyProperty.Register(
                    nameof(ItemList),
                    typeof(IEnumerable),
                    typeof(UCKeyComboBox),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        #endregion


        public UCKeyComboBox()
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
