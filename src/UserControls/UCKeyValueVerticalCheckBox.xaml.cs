using System.Windows;

namespace AuroraUIComponent.UserControls
{
	/// <summary>
	/// UCKeyValueVerticalCheckBox.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class UCKeyValueVerticalCheckBox
	{
		public static readonly
			DependencyProperty ValueBoolProperty = DependencyProperty.Register("ValueBool", typeof(object),
				typeof(UCKeyValueVerticalCheckBox),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public bool ValueBool
		{
			get { return (bool)GetValue(ValueBoolProperty); }
			set { SetValue(ValueBoolProperty, value); }
		}

		public UCKeyValueVerticalCheckBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A null or empty caption collapses the caption column to zero width, so the check box
		/// takes the whole row; a caption given again brings it back to its Auto width.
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
