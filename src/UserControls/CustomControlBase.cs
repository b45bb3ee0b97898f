/*
 * Serves as the base for templated controls that pass their own type as TSubClass. The static
 * constructor runs once per closed generic type: it points the default style at the subclass and
 * merges that subclass's resource dictionary into the application resources. OnApplyTemplate then
 * has the subclass fetch its template parts and only afterwards configure them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AuroraUIComponent.UserControls
{
    public abstract class CustomControlBase<TSubClass> : Control
    {
        static CustomControlBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TSubClass),
                new FrameworkPropertyMetadata(typeof(TSubClass)));

            LoadResourceDictionary();
        }

        private static void LoadResourceDictionary()
        {
            // For UCNumericTextBox this builds ".../Input/UCNumericTextBoxResources.xaml";
            // Application.Current must already exist.
            var relativePath =
                $"/AuroraUIComponent;component/UserControls/Input/{typeof(TSubClass).Name}Resources.xaml";
            var resourceLocater = new Uri(relativePath, UriKind.Relative);
            var resource = new ResourceDictionary {Source = resourceLocater};
            Application.Current.Resources.MergedDictionaries.Add(resource);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            InitializeControlReferences();
            InitializeControls();
        }

        protected TType GetChild<TType>(string xamlElementName)
        {
            return (TType)(object)GetTemplateChild(xamlElementName);
        }

        protected abstract void InitializeControlReferences();
        protected abstract void InitializeControls();
    }
}
