/*
 * Shows one of four prebuilt vertical key/value views inside cpValue, chosen by DataType: an int
 * view, a double view, a string view and a check-box view. The constructor creates all four once.
 * It binds their shared look-and-behaviour properties to this control's own properties, and binds
 * each view's value to Value, ValueText or ValueBool. Switching type therefore only swaps which
 * view is displayed, and every view keeps its bound state. Parsing and thousand-separator
 * formatting are wired only to the double view's TextValue box.
 */
using AuroraUIComponent.UserControls.KeyValueBase;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCKeyValueAutoVertical.xaml 的交互逻辑
    /// </summary>
    public partial class UCKeyValueAutoVertical : UCKeyValueNumber
    {


        #region DependencyProperty
        public static readonly DependencyProperty DataTypeProperty =
            DependencyProperty.Register(nameof(DataType), typeof(Type), typeof(UCKeyValueAutoVertical),
                new PropertyMetadata(
                    null, OnDataTypeChanged)
                );

        /// <summary>
        /// Both numeric fields use the same UCKeyValueVertical type. They are kept as separate
        /// instances so the DecimalPlaces binding can be applied to one and not the other.
        /// </summary>
        protected UCKeyValueVertical UCKeyValueInt;
        protected UCKeyValueVertical UCKeyValueDouble;
        protected UCKeyValueVerticalString UCKeyValueString;
        protected UCKeyValueVerticalCheckBox UCKeyValueBool;
        public Type DataType
        {
            get => (Type)this.GetValue(DataTypeProperty);
            set => this.SetValue(DataTypeProperty, value);
        }
        private static void OnDataTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UCKeyValueAutoVertical).UpdateFromDataType((Type)e.NewValue);
        }

        public static readonly DependencyProperty ValueTextProperty =
            DependencyProperty.Register(nameof(ValueText), typeof(string), typeof(UCKeyValueAutoVertical),
                new FrameworkPropertyMetadata("",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string ValueText
        {
            get => (string)GetValue(ValueTextProperty);
            set => SetValue(ValueTextProperty, value);
        } 
        
        public static readonly DependencyProperty ValueBoolProperty =
            DependencyProperty.Register(nameof(ValueBool), typeof(bool), typeof(UCKeyValueAutoVertical),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool ValueBool
        {
            get => (bool)GetValue(ValueBoolProperty);
            set => SetValue(ValueBoolProperty, value);
        }

        #endregion


        public void UpdateFromDataType(Type newValue)
        {
            // Any other type, including null, leaves the view already shown. Until DataType is
            // first set, the int view chosen in the constructor stays displayed.
            if (newValue == typeof(double))
            {
                this.cpValue.Content = this.UCKeyValueDouble;
            }
            else if (newValue == typeof(int))
            {
                this.cpValue.Content = this.UCKeyValueInt;
            }
            else if (newValue == typeof(string))
            {
                this.cpValue.Content = this.UCKeyValueString;
            }
            else if (newValue == typeof(bool))
            {
                this.cpValue.Content = this.UCKeyValueBool;
            }
        }

        private void RegisterBindings(DependencyProperty prop)
        {
            // DependencyProperty.ToString returns the property name, so the path names the same
            // property on this control, and with Source set to this each child mirrors it. For
            // example, KeyTextProperty gives the path "KeyText".
            Binding b = new Binding(prop.ToString());
            b.Source = this;
            // Only the double view follows this control's DecimalPlaces; the int view keeps its
            // own decimal places.
            this.UCKeyValueDouble.SetBinding(prop, b);
            if (prop != DecimalPlacesProperty)
            {
                this.UCKeyValueInt.SetBinding(prop, b);
                this.UCKeyValueString.SetBinding(prop, b);
                this.UCKeyValueBool.SetBinding(prop, b);
            }
            
        }

        public UCKeyValueAutoVertical()
        {
            this.InitializeComponent();
            this.UCKeyValueInt = new UCKeyValueVertical();
            this.UCKeyValueDouble = new UCKeyValueVertical();
            this.UCKeyValueString = new UCKeyValueVerticalString();
            this.UCKeyValueBool = new UCKeyValueVerticalCheckBox();
            
            // These calls must follow the creation of the four views above, because
            // RegisterBindings calls SetBinding on each of them.
            this.RegisterBindings(KeyTextProperty);
            this.RegisterBindings(KeyHorizontalAlignmentProperty);
            this.RegisterBindings(ValueHorizontalAlignmentProperty);
            this.RegisterBindings(KeyTextSizeProperty);
            this.RegisterBindings(ValueTextSizeProperty);
            this.RegisterBindings(KeyTextWidthProperty);
            this.RegisterBindings(ValueTextWidthProperty);
            this.RegisterBindings(KeyTextFgColorProperty);
            this.RegisterBindings(ValueTextFgColorProperty);
            this.RegisterBindings(KeyTextBgColorProperty);
            this.RegisterBindings(ValueTextBgColorProperty);
            this.RegisterBindings(IsReadOnlyProperty);
            this.RegisterBindings(DecimalPlacesProperty);
            this.RegisterBindings(UnitProperty);
            this.RegisterBindings(ShowKeypadProperty);

            // Only the int and double views follow Value; the string and check-box views are given
            // their own sources below.
            Binding bValue = new Binding(ValueProperty.ToString());
            bValue.Source = this;
            this.UCKeyValueInt.SetBinding(ValueProperty, bValue);
            this.UCKeyValueDouble.SetBinding(ValueProperty, bValue);

            Binding bValueText = new Binding(ValueTextProperty.ToString());
            bValueText.Source = this;
            this.UCKeyValueString.SetBinding(UCKeyValueVerticalString.ValueTextProperty, bValueText);

            Binding bValueBool = new Binding(ValueBoolProperty.ToString());
            bValueBool.Source = this;
            this.UCKeyValueBool.SetBinding(UCKeyValueVerticalCheckBox.ValueBoolProperty, bValueBool);

            // Focus loss is hooked only on the double view's text box; no such handler is attached
            // to the int view here.
            this.UCKeyValueDouble.TextValue.LostFocus += this.TextBoxOnLostFocus;
            // Starts on the int view, which is what shows while DataType is still null.
            this.cpValue.Content = this.UCKeyValueInt;
        }

        private void TextBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            // Parses whatever text the double view shows using the inherited ParseString2Decimal
            // and writes the result to Value. The Value binding then carries it to both numeric
            // views.
            this.Value = this.ParseString2Decimal(this.UCKeyValueDouble.TextValue.Text);
        }

        protected override void ChangeThousandSeparator(decimal value)
        {
            // "N" adds group separators and "F" does not, both formatted with this.Culture. For
            // example, 1234.5 under the invariant culture becomes "1,234.50" or "1234.50". Only
            // the double view's text is rewritten, and a null Text is left as it is.
            if (ThousandSeparator)
            {
                if (this.UCKeyValueDouble.TextValue.Text != null)
                {
                    this.UCKeyValueDouble.TextValue.Text = value.ToString("N", this.Culture);
                }
            }
            else if (this.UCKeyValueDouble.TextValue.Text != null)
            {
                this.UCKeyValueDouble.TextValue.Text = value.ToString("F", this.Culture);
            }
        }

        /// <summary>
        /// Shrinks the first column and first row to zero, where they exist, so the caption area
        /// takes no space without being removed. A grid with neither is left unchanged.
        /// </summary>
        private void SetTextHidden(Grid grid)
        {
            if (grid.ColumnDefinitions.Count > 0)
            {
                grid.ColumnDefinitions[0].Width = new GridLength(0);
            }
            if (grid.RowDefinitions.Count > 0)
            {
                grid.RowDefinitions[0].Height = new GridLength(0);
            }
        }

        /// <summary>
        /// Only the string and checkbox views are collapsed here when the key is empty or null,
        /// and shown again when a key is given.
        /// </summary>
        protected override void KeyTextChanged(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                this.SetTextHidden(this.UCKeyValueString.GridParent);
                this.SetTextHidden(this.UCKeyValueBool.GridParent);
            }
            else
            {
                // The check box view brings its own column back; the string view leaves its
                // caption row to this control.
                this.UCKeyValueString.GridParent.RowDefinitions[0].Height = GridLength.Auto;
            }
        }
    }
}
