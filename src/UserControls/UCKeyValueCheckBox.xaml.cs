/*
 * A key/value row that shows a check box whose caption text depends on its state. ValueBool,
 * TrueValueStr and FalseValueStr are two-way dependency properties. CheckBoxContentConverter turns
 * the bool into one of the two strings, either by reading them from the control passed as
 * parameter or from a multi-binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AuroraUIComponent.UserControls
{
	/// <summary>
	/// \~korean UCKeyValueCheckBox.xaml에 대한 상호 작용 논리
	/// \~english Interaction logic for UCKeyValueCheckBox.xaml
	/// </summary>
	public partial class UCKeyValueCheckBox
	{
		public static readonly
			DependencyProperty ValueBoolProperty = DependencyProperty.Register("ValueBool", typeof(bool),
				typeof(UCKeyValueCheckBox),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public bool ValueBool
		{
			get { return (bool)GetValue(ValueBoolProperty); }
			set { SetValue(ValueBoolProperty, value); }
		}


		public static readonly
			DependencyProperty TrueValueStrProperty = DependencyProperty.Register("TrueValueStr", typeof(string),
				typeof(UCKeyValueCheckBox),
				new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public string TrueValueStr
		{
			get { return (string)GetValue(TrueValueStrProperty); }
			set { SetValue(TrueValueStrProperty, value); }
		}

		public static readonly
			DependencyProperty FalseValueStrProperty = DependencyProperty.Register("FalseValueStr", typeof(string),
				typeof(UCKeyValueCheckBox),
				new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public string FalseValueStr
		{
			get { return (string)GetValue(FalseValueStrProperty); }
			set { SetValue(FalseValueStrProperty, value); }
		}

		public UCKeyValueCheckBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// An empty caption collapses the first column to zero width; a non-empty one restores Auto
		/// width.
		/// </summary>
		protected override void KeyTextChanged(string newValue)
		{
			if (string.IsNullOrEmpty(newValue))
                GridParent.ColumnDefinitions[0].Width = new GridLength(0);
			else
                GridParent.ColumnDefinitions[0].Width = GridLength.Auto;
		}
	}

	/// <summary>
	/// Converts one way only; both ConvertBack forms throw NotSupportedException.
	/// </summary>
	public class CheckBoxContentConverter : IValueConverter, IMultiValueConverter
	{
		/// <summary>
		/// Returns FalseValueStr or TrueValueStr from the control given as parameter; a non-bool
		/// value or another kind of parameter yields "".
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool check)
			{
				if (parameter is UCKeyValueCheckBox ctrl)
					return check == false ? ctrl.FalseValueStr : ctrl.TrueValueStr;
			}
			return "";
		}

		/// <summary>
		/// Expects [state, true text, false text]; {true, "On", "Off"} gives "On", while fewer than
		/// three values or a non-bool first value gives "".
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
			if (values != null && values.Length >= 3)
			{
				if (values[0] is bool check)
					return check == false ? values[2] : values[1];
			}
			return "";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
