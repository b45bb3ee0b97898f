// Stand-in for the Aurora host program's view helpers (namespace Aurora.View): the members the
// library calls, written here because the host program can't be had.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Aurora.Api;

namespace Aurora.View
{
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs; returns whether it did.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            NotifyPropertyChanged(name);
            return true;
        }

        protected void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;

        public DelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }

    public static class MessageUtil
    {
        private static readonly Logger Log = new Logger("Toast");

        /// <summary>
        /// The host shows a passing notice; this stand-in writes it to the log, as it is also
        /// reached from sequence threads.
        /// </summary>
        public static void ShowErrorToast(string message, object arg = null)
        {
            Log.E(message, arg?.ToString());
        }
    }

    /// <summary>
    /// Turns a bool into TrueValue or FalseValue, and back.
    /// </summary>
    public class BoolConverter : IValueConverter
    {
        public object TrueValue { get; set; } = true;
        public object FalseValue { get; set; } = false;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, TrueValue);
        }
    }

    /// <summary>
    /// Shows the RecipeInfo of its DataContext: its public properties, one line each.
    /// </summary>
    public class EditRecipeView : ContentControl
    {
        public EditRecipeView()
        {
            DataContextChanged += (s, e) => Content = new PropertyTools.Wpf.PropertyGrid { SelectedObject = e.NewValue };
        }
    }
}
