using Aurora.Api;
using Aurora.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static AuroraUIComponent.UserControls.UCSetAllButtonsViewModel;

namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// UCSetAllButtonsViewModel 모델을 사용하는 경우 modelView에 사용할 수 있는 공용 템플릿 클래스
    /// Usage: 
    /// 1.UCSetAllButtonTemplate를 ViewModel에서 member 변수로 지정
    /// 2.생성자에서
    ///     nodeList = new List<(string,string,bool)> {
    ///         ("Label1", "Value1", false),
    ///         ("Label2", "Value2", false)
    ///     }
    ///     nodePropertyList = new UCSetAllButtonsTemplate<MultiScanNodeRecipeModel>(recipe.ScanNodeList, nodeList);
    /// </summary>
    public class UCSetAllButtonsTemplate<T> : NotifyPropertyChangedBase
    {
        private UCSetAllButtonsViewModel _SetAllDataVM;
        public UCSetAllButtonsViewModel SetAllDataVM
        {
            get => _SetAllDataVM;
            set => SetProperty(ref _SetAllDataVM, value, nameof(SetAllDataVM));
        }

        private List<(string, string, bool)> _ShowPropertyList;
        public List<(string, string, bool)> ShowPropertyList
        {
            get => _ShowPropertyList;
            set => SetProperty(ref _ShowPropertyList, value, nameof(ShowPropertyList));
        }

        private IList<T> _DataList;
        /// <summary>
        /// 리시피 셋팅을 위한 데이터 리스트
        /// ScanNodeList 또는 RoiConfigList ...
        /// </summary>
        public IList<T> DataList
        {
            get => _DataList;
            set => SetProperty(ref _DataList, value, nameof(DataList));
        }

        /// <summary>
        /// Each tuple is (label, property name of T, hidden). A null or empty list means every
        /// public property of T. Names that match no property are skipped, and AddItem drops
        /// unsupported property types.
        /// </summary>
        public UCSetAllButtonsTemplate(IList<T> dataList, List<(string, string, bool)> propList)
        {
            DataList = dataList;

            if (propList == null || propList.Count <= 0)
            {
                AddAllProperties();
            }
            else
            {
                ShowPropertyList = propList;
            }

            SetAllDataVM = new UCSetAllButtonsViewModel();

            var props = typeof(T).GetProperties();
            foreach (var item in ShowPropertyList)
            {
                var prop = props.FirstOrDefault(x => x.Name == item.Item2);
                if (prop != null)
                {
                    SetAllDataVM.AddItem(item.Item1, item.Item2, item.Item3, prop.PropertyType);
                }
            }

            // Set last, so clicks only run once all items exist.
            SetAllDataVM.DelegateSetAllCommand = new DelegateCommand(ProcessSetAllData);
        }

        /// <summary>
        /// Only the target list changes; the existing items and their edited values are kept.
        /// </summary>
        public void UpdateRecipe(IList<T> dataList)
        {
            DataList = dataList;
        }

        /// <summary>
        /// ShowPropertyList(UC에서 표시할 property 정보)를 모두 추가
        /// </summary>
        private void AddAllProperties()
        {
            ShowPropertyList = new List<(string, string, bool)>();

            var props = typeof(T).GetProperties();
            foreach (var item in props)
            {
                ShowPropertyList.Add((item.Name, item.Name, false));
            }
        }

        /// <summary>
        /// 주어진 리시피의 property 값을 SetAllDataVM의 각 항목 기본값으로 복사하는 함수
        /// </summary>
        public void CopyDefaultSetting(T recipe)
        {
            foreach (var editItem in SetAllDataVM.ItemList)
            {
                foreach (var prop in typeof(T).GetProperties())
                {
                    if (editItem.Key == prop.Name)
                    {
                        editItem.DefaultValue = prop.GetValue(recipe);
                    }
                }
            }
        }

        /// <summary>
        /// 맴버변수 DataList의 모든 항목에서 key 이름의 Property에 value를 복사하는 함수
        /// DataList = `ScanNodes`, `ZStageOffsets`, `WorkspaceList` ...
        /// </summary>
        private void CopyProperty(string key, object value)
        {
            foreach (T node in DataList)
            {
                PropertyInfo prop = typeof(T).GetProperty(key);
                if (prop != null)
                {
                    prop.SetValue(node, value);
                }
            }
        }

        /// <summary>
        /// 버튼 이벤트: SetAllDataVM에서 선택된 항목의 값을 맴버변수 DataList의 모든 데이터에 복사합니다.
        /// SetAll 버튼 클릭시 호출 됨
        /// </summary>
        private void ProcessSetAllData(object obj)
        {
            EditItem item = obj as EditItem;
            if (item != null)
            {
                if (item.ValueType == typeof(double))
                {
                    CopyProperty(item.Key, item.DoubleValue);
                }
                else if (item.ValueType == typeof(int))
                {
                    CopyProperty(item.Key, item.IntValue);
                }
                else if (item.ValueType == typeof(string))
                {
                    CopyProperty(item.Key, item.StringValue);
                }
                else if (item.ValueType == typeof(bool))
                    CopyProperty(item.Key, item.BoolValue);
            }
        }
    }
}
