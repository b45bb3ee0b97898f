/*
 * Holds the editable entries of a set-all panel. Each EditItem pairs a property key with a label
 * and one typed value. The view's CMD_SetAll forwards the chosen EditItem to
 * DelegateSetAllCommand, which the owner assigns; for example, UCSetAllButtonsTemplate copies the
 * value into every record. AddItem fills ItemList once per key and only for double, int, string
 * and bool. A subscription to "AURORA_SYS_LANGUAGE_CHANGED" refreshes each entry's translated
 * label.
 */
using Aurora;
using Aurora.Api;
using Aurora.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;

namespace AuroraUIComponent.UserControls
{
    public class UCSetAllButtonsViewModel : NotifyPropertyChangedBase
    {
        private IList<EditItem> _ItemList = new ObservableCollection<EditItem>();
        public IList<EditItem> ItemList
        {
            get => _ItemList;
            set => SetProperty(ref _ItemList, value, nameof(ItemList));
        }

        public ICommand CMD_SetAll { get; set; }
        public ICommand DelegateSetAllCommand { get; set; }

        public UCSetAllButtonsViewModel()
        {
            CMD_SetAll = new DelegateCommand(SetAllItem);
            Application.Current.AuroraEnv().EventObservable.AsObservable("AURORA_SYS_LANGUAGE_CHANGED")
                .Subscribe((e) =>
                {
                    UpdateTokens();
                });
        }

        private void UpdateTokens()
        {
            foreach (EditItem item in ItemList)
            {
                item.UpdateToken();
            }
        }

        /// <summary>
        /// Only an exact type match counts, so float, long or nullable types are not supported.
        /// </summary>
        public bool IsSupportedType(Type valueType)
        {
            if (valueType == typeof(double)) return true;
            else if (valueType == typeof(int)) return true;
            else if (valueType == typeof(string)) return true;
            else if (valueType == typeof(bool)) return true;
            else return false;
        }
        public bool AddItem(string key, Type valueType)
        {
            return AddItem(key, key, false, valueType);
        }

        /// <summary>
        /// Returns false only for a key already present. An unsupported type adds nothing but still
        /// returns true, so callers cannot tell that it was skipped.
        /// </summary>
        public bool AddItem(string label, string key, bool isHidden, Type valueType)
        {
            if (_ItemList.Count((x) => x.Key == key) > 0) return false;

            if (IsSupportedType(valueType))
                _ItemList.Add(new EditItem(label, key, isHidden, valueType));

            return true;
        }

        /// <summary>
        /// Stores one value per supported type in separate fields. ValueType picks which field
        /// DefaultValue and NumberValue read and write, so the other fields keep their zero or
        /// empty values.
        /// </summary>
        public class EditItem : NotifyPropertyChangedBase
        {
            private string _Key;
            public string Key
            {
                get => _Key;
                set => SetProperty(ref _Key, value, nameof(Key));
            }
            private string _Label;
            public string Label
            {
                get => _Label;
                set => SetProperty(ref _Label, value, nameof(Label));
            }
            private string _LabelToken;
            public string LabelToken
            {
                get => _LabelToken;
                set => SetProperty(ref _LabelToken, value, nameof(LabelToken));
            }

            /// <summary>
            /// Boxes the field chosen by ValueType, or returns null for other types. The setter
            /// unboxes, so the value must be of exactly that type, e.g. a boxed int given to a
            /// double item throws InvalidCastException.
            /// </summary>
            public object DefaultValue
            {
                get
                {
                    if (ValueType == typeof(double)) return DoubleValue;
                    else if (ValueType == typeof(int)) return IntValue;
                    else if (ValueType == typeof(string)) return StringValue;
                    else if (ValueType == typeof(bool)) return BoolValue;
                    else return null;
                }
                set
                {
                    if (ValueType == typeof(double)) DoubleValue = (Double)value;
                    else if (ValueType == typeof(int)) IntValue = (Int32)value;
                    else if (ValueType == typeof(string)) StringValue = (string)value;
                    else if (ValueType == typeof(bool)) BoolValue = (bool)value;
                }
            }

            private Type _ValueType;
            public Type ValueType
            {
                get => _ValueType;
                set => SetProperty(ref _ValueType, value, nameof(ValueType));
            }

            public string StringValue
            {
                get => _StringValue;
                set
                {
                    // DefaultValue is notified only when SetProperty reports a change, so a view
                    // bound to DefaultValue follows the typed setters.
                    if (SetProperty(ref _StringValue, value, nameof(StringValue)))
                    {
                        NotifyPropertyChanged(nameof(DefaultValue));
                    }
                }
            }
            private string _StringValue = "";

            private bool _IsHidden;
            public bool IsHidden
            {
                get => _IsHidden;
                set => SetProperty(ref _IsHidden, value, nameof(IsHidden));
            }

            private bool _BoolValue;
            public bool BoolValue
            {
                get => _BoolValue;
                set
                {
                    if (SetProperty(ref _BoolValue, value, nameof(BoolValue)))
                    {
                        NotifyPropertyChanged(nameof(DefaultValue));
                    }
                }
            }
            private int _IntValue;
            public int IntValue
            {
                get => _IntValue;
                set
                {
                    // Int and double changes also notify NumberValue, the single numeric property
                    // a view can bind for either number type.
                    if (SetProperty(ref _IntValue, value, nameof(IntValue)))
                    {
                        NotifyPropertyChanged(nameof(NumberValue));
                        NotifyPropertyChanged(nameof(DefaultValue));
                    }
                }
            }
            private double _DoubleValue;
            public double DoubleValue
            {
                get => _DoubleValue;
                set
                {
                    if (SetProperty(ref _DoubleValue, value, nameof(DoubleValue)))
                    {
                        NotifyPropertyChanged(nameof(NumberValue));
                        NotifyPropertyChanged(nameof(DefaultValue));
                    }
                }
            }
            public double NumberValue
            {
                get
                {
                    // Reads DoubleValue for double items and IntValue for every other type, so
                    // string and bool items read the int field. Writing to an int item truncates
                    // toward zero, e.g. 2.7 becomes 2, and writes to other types are dropped.
                    return (ValueType == typeof(double)) ? DoubleValue : IntValue;
                }
                set
                {
                    if (ValueType == typeof(double)) DoubleValue = value;
                    else if (ValueType == typeof(int)) IntValue = (int)value;
                }
            }

            public EditItem(string label, string key, bool isHidden, Type valueType)
            {
                Label = label;
                Key = key;
                IsHidden = isHidden;
                ValueType = valueType;
                // Label and ValueType must be set before these calls, because DefaultValue depends
                // on ValueType and UpdateToken looks up Label.
                NotifyPropertyChanged(nameof(DefaultValue));
                UpdateToken();
            }

            public EditItem(string key, bool isHidden, Type valueType) : this(key, key, isHidden, valueType)
            {

            }

            public void UpdateToken()
            {
                // Label is the token key. When FindStrToken returns null, the label itself is
                // shown, so untranslated labels still appear.
                string token = Application.Current.FindStrToken(Label);
                LabelToken = token == null ? Label : token;
            }
        }
        /// <summary>
        /// Bound as CMD_SetAll. A parameter that is not an EditItem is forwarded as null, and
        /// nothing happens until DelegateSetAllCommand is assigned.
        /// </summary>
        private void SetAllItem(object obj)
        {
            if (DelegateSetAllCommand != null)
                DelegateSetAllCommand.Execute(obj as EditItem);
        }
    }
}
