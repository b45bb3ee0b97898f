/*
 * Number entry control with a key label and a value text box. Typed text is parsed into Value when
 * the box loses focus, and a button opens a number keypad on the same box. The base class calls
 * back to reformat the text or to collapse the key area.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCKeyValue.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCKeyValue : KeyValueBase.UCKeyValueNumber
    {
        public UCKeyValue()
        {
            InitializeComponent();
            // Typed text reaches Value only through this handler, so it is committed when focus
            // leaves the box and not on each keystroke.
            TextValue.LostFocus += TextBoxOnLostFocus;
        }

        private void TextBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            Value = ParseString2Decimal(TextValue.Text);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ShowNumberKeypad(TextValue);
        }

        /// <summary>
        /// "N" formats with group separators and "F" without, both using the culture's default
        /// decimal digits; under an en-US culture, 1234.5 becomes "1,234.50" or "1234.50".
        /// </summary>
        protected override void ChangeThousandSeparator(decimal value)
        {
            if (ThousandSeparator)
            {
                if (TextValue.Text != null) TextValue.Text = value.ToString("N", Culture);
            }
            else
            {
                if (TextValue.Text != null) TextValue.Text = value.ToString("F", Culture);
            }
        }
        protected override void KeyTextChanged(string newValue)
        {
            // An empty key shrinks the first column and row to zero, so the value fills the
            // control; a key given again brings them back to Auto.
            if (string.IsNullOrEmpty(newValue))
            {
                // The count checks keep this from throwing on a grid that has no column or row
                // definitions.
                if (GridParent.ColumnDefinitions.Count > 0)
                    GridParent.ColumnDefinitions[0].Width = new GridLength(0);
                if (GridParent.RowDefinitions.Count > 0)
                    GridParent.RowDefinitions[0].Height = new GridLength(0);
            }
            else
            {
                if (GridParent.ColumnDefinitions.Count > 0)
                    GridParent.ColumnDefinitions[0].Width = GridLength.Auto;
                if (GridParent.RowDefinitions.Count > 0)
                    GridParent.RowDefinitions[0].Height = GridLength.Auto;
            }
        }
    }
}
