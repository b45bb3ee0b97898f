// Stand-in for PropertyTools and PropertyTools.Wpf, which can't be had here: the display name
// attribute, and a plain grid that shows and edits the public properties of an object.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PropertyTools.DataAnnotations
{
    /// <summary>
    /// Every property is shown in a plain text box, whereas the PropertyTools grid picks an editor
    /// by the property's type, such as a check box for a bool.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameAttribute(string displayName) : base(displayName)
        {
        }
    }
}

namespace PropertyTools.Wpf
{
    /// <summary>One row a public property: its name, and its value, editable where it can be set.</summary>
    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, OnSelectedObjectChanged));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            foreach (var property in e.NewValue?.GetType().GetProperties() ?? Array.Empty<System.Reflection.PropertyInfo>())
            {
                if (property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                var row = grid.RowDefinitions.Count;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Each row is labelled with the property's own name, even where a DisplayName
                // attribute is set, unlike PropertyTools, which shows the display name.
                var name = new TextBlock { Text = property.Name, Margin = new Thickness(2) };
                var value = new TextBox { IsReadOnly = !property.CanWrite, Margin = new Thickness(2) };
                value.SetBinding(TextBox.TextProperty, new Binding(property.Name)
                {
                    Source = e.NewValue,
                    Mode = property.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                });
                Grid.SetRow(name, row);
                Grid.SetRow(value, row);
                Grid.SetColumn(value, 1);
                grid.Children.Add(name);
                grid.Children.Add(value);
            }
            ((PropertyGrid)d).Content = grid;
        }
    }
}
