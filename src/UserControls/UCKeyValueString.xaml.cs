using System.Windows;

namespace AuroraUIComponent.UserControls
{
	/// <summary>
	/// \~korean UCKeyValueString.xaml에 대한 상호 작용 논리
	/// \~english Interaction logic for UCKeyValueString.xaml
	/// </summary>
	public partial class UCKeyValueString
	{
		public static readonly DependencyProperty ValueTextProperty = DependencyProperty.Register("ValueText", typeof(string),
			 typeof(UCKeyValueString),
			 new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public string ValueText
		{
			get { return (string)GetValue(ValueTextProperty); }
			set { SetValue(ValueTextProperty, value); }
		}

		public UCKeyValueString()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A null or empty caption collapses the caption column, so the text box spans the full
		/// width; a caption given again brings it back to its Auto width.
		/// </summary>
		protected override void KeyTextChanged(string newValue)
		{
			if (string.IsNullOrEmpty(newValue))
                GridParent.ColumnDefinitions[0].Width = new GridLength(0);
			else
                GridParent.ColumnDefinitions[0].Width = GridLength.Auto;
		}
	}
}
