/*
 * Shows a key label beside a ComboBox whose choices are the integers from MinValue to MaxValue
 * inclusive. A change to either bound, and EndInit once XAML initialization finishes, rebuild the
 * list through ResizeComboBox and reselect ValueText. A change to ValueText alone neither rebuilds
 * nor reselects. KeyTextChanged, called from the base class, hides or restores the label column.
 */
using AuroraUIComponent.UserControls.KeyValueBase;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCKeyComboBoxNumber.xaml の相互作用ロジック
    /// </summary>
    public partial class UCKeyComboBoxNumber : UCKeyValueBase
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
        public static readonly DependencyProperty ValueTextProperty =
                DependencyProperty.Register(
                    nameof(ValueText),
                    typeof(int),
                    typeof(UCKeyComboBoxNumber),
                    new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));



        /// <summary>
        /// ComboBoxの選択肢の最小値
        /// </summary>
        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        public static readonly DependencyProperty MinValueProperty =
                DependencyProperty.Register(
                    nameof(MinValue),
                    typeof(int),
                    typeof(UCKeyComboBoxNumber),
                    new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMinMaxValueChanged));



        /// <summary>
        /// ComboBoxの選択肢の最大値
        /// </summary>
        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public static readonly DependencyProperty MaxValueProperty =
                DependencyProperty.Register(
                    nameof(MaxValue),
                    typeof(int),
                    typeof(UCKeyComboBoxNumber),
                    new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMinMaxValueChanged));

        #endregion

        /// <summary>
        /// Static because dependency-property callbacks are; the as-cast yields null for other
        /// types, and the null-conditional call then does nothing.
        /// </summary>
        private static void OnMinMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UCKeyComboBoxNumber uc = d as UCKeyComboBoxNumber;
            uc?.ResizeComboBox();
        }

        public UCKeyComboBoxNumber()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after all XAML-set properties are applied, so the list reflects the final MinValue
        /// and MaxValue and the selection reflects the final ValueText, whatever order they were
        /// set in.
        /// </summary>
        public override void EndInit()
        {
            ResizeComboBox();
            base.EndInit();
        }

        private void ResizeComboBox()
        {
            // Nothing is built before the ComboBox exists; the key text plays no part.
            if (this.TextValue != null)
            {
                List<int> list = new List<int>();

                // Inclusive range: the defaults 0 and 2 give 0, 1, 2; a MinValue greater than
                // MaxValue gives an empty list.
                for (int i = MinValue; i <= MaxValue; i++)
                {
                    list.Add(i);
                }
                // A new list is assigned each time, replacing the old items instead of editing
                // them.
                this.TextValue.ItemsSource = list;
                // Selection works by value equality against the boxed ints; a ValueText outside
                // the range matches no item.
                this.TextValue.SelectedItem = ValueText;
            }
        }

        /// <summary>
        /// A null or empty key collapses the label column to zero width so the ComboBox fills the
        /// row; a key given again brings the column back to its Auto width.
        /// </summary>
        protected override void KeyTextChanged(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                // Column 0 is indexed directly, so the layout must define at least one column.
                this.GridParent.ColumnDefinitions[0].Width = new GridLength(0);
            }
            else
            {
                this.GridParent.ColumnDefinitions[0].Width = GridLength.Auto;
            }
        }

    }
}
