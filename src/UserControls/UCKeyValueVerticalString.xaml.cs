/*
 * A string key/value editor with a two-way ValueText whose caption layout does not react to
 * caption changes.
 */
using System.Windows;

namespace AuroraUIComponent.UserControls
{
	/// <summary>
	/// \~korean UCKeyValueVerticalString.xaml에 대한 상호 작용 논리
	/// \~english Interaction logic for UCKeyValueVerticalString.xaml
	/// </summary>
	public partial class UCKeyValueVerticalString
	{
		public static readonly
			DependencyProperty ValueTextProperty = DependencyProperty.Register("ValueText", typeof(string),
				typeof(UCKeyValueVerticalString),
				new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public string ValueText
		{
			get { return (string)GetValue(ValueTextProperty); }
			set { SetValue(ValueTextProperty, value); }
		}
		public UCKeyValueVerticalString()
		{
			InitializeComponent();		
		}

		/// <summary>
		/// Left empty, so a null or empty caption collapses nothing in this layout.
		/// </summary>
		protected override void KeyTextChanged(string newValue)
		{
		}
	}
}
