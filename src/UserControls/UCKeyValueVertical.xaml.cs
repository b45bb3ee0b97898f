using System.Windows;

namespace AuroraUIComponent.UserControls
{
	/// <summary>
	/// \~korean UCKeyValueVertical.xaml에 대한 상호 작용 논리
	/// \~english Interaction logic for UCKeyValueVertical.xaml
	/// </summary>
	public partial class UCKeyValueVertical
	{
		public UCKeyValueVertical()
        {
			InitializeComponent();
			// Typed text becomes Value only when focus leaves, not on each keystroke.
			TextValue.LostFocus += TextBoxOnLostFocus;
		}

		private void TextBoxOnLostFocus(object sender, RoutedEventArgs e)
		{
			Value = ParseString2Decimal(TextValue.Text);
		}

		/// <summary>
		/// Opens the number keypad for this text box. The button is visible only while ShowKeypad
		/// is true.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			ShowNumberKeypad(TextValue);
		}

		protected override void ChangeThousandSeparator(decimal value)
		{
			if (ThousandSeparator == true)
			{
				if (TextValue.Text != null)
					TextValue.Text = value.ToString("N", Culture);
				return;
			}

			if (TextValue.Text != null)
				TextValue.Text = value.ToString("F", Culture);
		}

		/// <summary>
		/// The caption sits in the first row here. The column check also covers layouts that use
		/// columns. A caption given again brings both back to Auto.
		/// </summary>
		protected override void KeyTextChanged(string newValue)
		{
			if (string.IsNullOrEmpty(newValue))
			{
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
