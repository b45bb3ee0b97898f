/*
 * Hosts one of four editor controls (int, double, string and check box) in cpValue and swaps them
 * according to DataType, so a single control can edit a value of any of those types. The
 * constructor builds all four editors up front and binds their shared caption, layout, colour and
 * behaviour properties back to this control, so they stay in step whichever one is shown. The int
 * and double editors share the numeric Value binding, the string editor follows ValueText, and the
 * check box follows ValueBool. Only the double editor's text box writes back into Value, on
 * LostFocus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AuroraUIComponent.UserControls
{
	/// <summary>
	/// UCKeyValueAuto.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class UCKeyValueAuto
	{
		/// <summary>
		/// Int and double both use UCKeyValue; they differ only in DecimalPlaces, which is bound to
		/// the double editor alone.
		/// </summary>
		protected UCKeyValue UCKeyValueInt;
		protected UCKeyValue UCKeyValueDouble;
		protected UCKeyValueString UCKeyValueString;
		protected UCKeyValueCheckBox UCKeyValueBool;

		public static readonly
          DependencyProperty DataTypeProperty = DependencyProperty.Register("DataType", typeof(Type),
				  typeof(UCKeyValueAuto),
				  new PropertyMetadata(null, OnDataTypeChanged));

		public Type DataType
		{
			get { return (Type)GetValue(DataTypeProperty); }
			set { SetValue(DataTypeProperty, value); }
		}

		/// <summary>
		/// WPF calls this only when the stored value changes, so assigning the same Type again does
		/// not swap the editor.
		/// </summary>
		private static void OnDataTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is UCKeyValueAuto ctrl)
                ctrl.UpdateFromDataType((Type)e.NewValue);
		}

		public static readonly
			DependencyProperty ValueTextProperty = DependencyProperty.Register("ValueText", typeof(string),
			 typeof(UCKeyValueAuto),
			 new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public string ValueText
		{
			get { return (string)GetValue(ValueTextProperty); }
			set { SetValue(ValueTextProperty, value); }
		}


		public static readonly
			DependencyProperty ValueBoolProperty = DependencyProperty.Register("ValueBool", typeof(bool),
				typeof(UCKeyValueAuto),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public bool ValueBool
		{
			get { return (bool)GetValue(ValueBoolProperty); }
			set { SetValue(ValueBoolProperty, value); }
		}

		/// <summary>
		/// A null Type or one other than double, int, string or bool matches no branch and leaves
		/// the current editor in place.
		/// </summary>
		public void UpdateFromDataType(Type newValue)
		{
			if (newValue == typeof(double))
			{
				cpValue.Content = UCKeyValueDouble;
				return;
			}

			if (newValue == typeof(int))
			{
				cpValue.Content = UCKeyValueInt;
				return;
			}

			if (newValue == typeof(string))
			{
				cpValue.Content = UCKeyValueString;
				return;
			}

			if (newValue == typeof(bool))
			{
				cpValue.Content = UCKeyValueBool;
			}
		}

		private void RegisterBindings(DependencyProperty prop)
		{
			// DependencyProperty.ToString returns the registered name, so the binding path is the
			// property of the same name on this control.
			var binding = new Binding(prop.ToString())
			{
				Source = this
			};

			// DecimalPlaces reaches only the double editor; the int editor keeps its own setting.
			UCKeyValueDouble.SetBinding(prop, binding);
			if (prop != DecimalPlacesProperty)
			{
				UCKeyValueInt.SetBinding(prop, binding);
				UCKeyValueString.SetBinding(prop, binding);
				UCKeyValueBool.SetBinding(prop, binding);
			}
		}

		public UCKeyValueAuto()
		{
			InitializeComponent();

			UCKeyValueInt = new UCKeyValue();
			UCKeyValueDouble = new UCKeyValue();
			UCKeyValueString = new UCKeyValueString();
			UCKeyValueBool = new UCKeyValueCheckBox();

			RegisterBindings(KeyTextProperty);
			RegisterBindings(KeyHorizontalAlignmentProperty);
			RegisterBindings(ValueHorizontalAlignmentProperty);
			RegisterBindings(KeyTextSizeProperty);
			RegisterBindings(ValueTextSizeProperty);
			RegisterBindings(KeyTextWidthProperty);
			RegisterBindings(ValueTextWidthProperty);
			RegisterBindings(KeyTextFgColorProperty);
			RegisterBindings(ValueTextFgColorProperty);
			RegisterBindings(KeyTextBgColorProperty);
			RegisterBindings(ValueTextBgColorProperty);
			RegisterBindings(IsReadOnlyProperty);
			RegisterBindings(DecimalPlacesProperty);
			RegisterBindings(UnitProperty);
			RegisterBindings(ShowKeypadProperty);

			//DoubleProperties
			var bindingInt = new Binding(ValueProperty.ToString())
			{
				Source = this
			};
			// One Binding object serves both numeric editors, because only one of them is visible
			// at a time.
			UCKeyValueInt.SetBinding(ValueProperty, bindingInt);
			UCKeyValueDouble.SetBinding(ValueProperty, bindingInt);

			var bindingValue = new Binding(ValueTextProperty.ToString())
			{
				Source = this
			};
			UCKeyValueString.SetBinding(UCKeyValueString.ValueTextProperty, bindingValue);

			var bindingValueBool = new Binding(ValueBoolProperty.ToString())
			{
				Source = this
			};
			UCKeyValueBool.SetBinding(UCKeyValueCheckBox.ValueBoolProperty, bindingValueBool);

			UCKeyValueDouble.TextValue.LostFocus += TextBoxOnLostFocus;

			// DataType defaults to null and its change callback never runs until a value is set,
			// so without this line cpValue would start empty.
			cpValue.Content = UCKeyValueInt;
		}

		private void TextBoxOnLostFocus(object sender, RoutedEventArgs e)
		{
			// The double editor's typed text is parsed back into Value when it loses focus; the
			// other editors go through their own bindings.
			Value = ParseString2Decimal(UCKeyValueDouble.TextValue.Text);
		}

		/// <summary>
		/// With a culture whose decimal digits are 2 and whose group separator is a comma, 1234.5
		/// shows as "1,234.50" under "N" and "1234.50" under "F".
		/// </summary>
		protected override void ChangeThousandSeparator(decimal value)
		{
			if (ThousandSeparator == true)
			{
				if (UCKeyValueDouble.TextValue.Text != null)
                    UCKeyValueDouble.TextValue.Text = value.ToString("N", Culture);
				return;
			}

			if (UCKeyValueDouble.TextValue.Text != null)
                UCKeyValueDouble.TextValue.Text = value.ToString("F", Culture);
		}

		private void SetTextHidden(Grid grid)
		{
			// The count checks let this work on grids with only rows or only columns.
			if (grid.ColumnDefinitions.Count > 0)
				grid.ColumnDefinitions[0].Width = new GridLength(0);

			if (grid.RowDefinitions.Count > 0)
                grid.RowDefinitions[0].Height = new GridLength(0);
		}

		/// <summary>
		/// Only the string and check-box editors are collapsed here, and only for a null or empty
		/// caption.
		/// </summary>
		protected override void KeyTextChanged(string newValue)
		{
			if (string.IsNullOrEmpty(newValue))
			{
				SetTextHidden(UCKeyValueString.GridParent);
				SetTextHidden(UCKeyValueBool.GridParent);
			}
		}
	}
}
