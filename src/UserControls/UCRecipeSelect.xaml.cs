/*
 * Recipe picker. The view model loads the recipe list from the recipe manager and marks the
 * manager's activated recipe as both activated and selected. It reloads or reselects when the
 * event stream reports a change to the recipe entries or an activation. The activate command shows
 * the selected recipe read-only in a confirm dialog, then asks the manager to activate it. The
 * control only builds the view model from the environment and keeps the selected item scrolled
 * into view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Aurora;
using Aurora.Api;
using Aurora.Api.Control;
using Aurora.Api.Manager;
using Aurora.View;

namespace AuroraUIComponent.UserControls
{
    public partial class UCRecipeSelect : UserControl
    {
        public UCRecipeSelect(IAuroraEnvironment auroraEnv)
        {
            InitializeComponent();

            // The view model makes its event subscriptions in its constructor, so each control
            // instance adds its own.
            DataContext = new UCRecipeSelectViewModel(auroraEnv.RecipeManager, auroraEnv.EventObservable);
        }
        /// <summary>
        /// Scrolling on resize as well as on selection keeps the selected recipe visible after the
        /// list changes size.
        /// </summary>
        private void listbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            listbox.ScrollIntoView(listbox.SelectedItem);
        }
        private void listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listbox.ScrollIntoView(listbox.SelectedItem);
        }
    }
    internal class UCRecipeSelectViewModel : NotifyPropertyChangedBase
    {
        private List<RecipeInfo> _Recipes;
        private RecipeInfo _SelectedRecipe;
        private RecipeInfo _ActivatedRecipe;

        private readonly IEventObservable _EventObservable;
        private readonly IRecipeManager _RecipeManager;

        public ICommand CMD_ActivateRecipe { get; }

        public UCRecipeSelectViewModel(IRecipeManager manager, IEventObservable eventObservable)
        {
            _EventObservable = eventObservable;

            _RecipeManager = manager;
            // Loading here, before the subscriptions, means Recipes is not null when their
            // handlers call SelectRecipe.
            Recipes = _RecipeManager.Recipes().ToList();

            _EventObservable.AsObservable("AURORA_SYS_RECIPE_ENTRY_CHANGED").Subscribe(x =>
            {
                LoadRecipeList();
            });

            // The event parameter is cast to RecipeInfo, so a parameter of any other type throws
            // in the cast.
            _EventObservable
                .AsObservable("AURORA_SYS_RECIPE_ACTIVATED")
                .Select(x => (RecipeInfo)x.Param)
                .Subscribe(x => { SelectRecipe(x); });

            CMD_ActivateRecipe = new DelegateCommand(HandleActivateRecipe);
            
            LoadRecipeList();
        }
        private void LoadRecipeList()
        {
            Recipes = _RecipeManager.Recipes().ToList();
            SelectActivateRecipe();
        }
        private void SelectActivateRecipe()
        {
            SelectRecipe(_RecipeManager.ActivatedRecipe());
        }
        private void SelectRecipe(RecipeInfo recipe)
        {
            // With an empty list nothing changes, so ActivatedRecipe and SelectedRecipe keep their
            // previous values.
            if (Recipes.Count == 0) return;

            // Selection is reset to the activated recipe, so a reload drops any recipe the user
            // had selected but not activated.
            ActivatedRecipe = recipe;
            SelectedRecipe = ActivatedRecipe;
        }
        private void HandleActivateRecipe(object obj)
        {
            if (SelectedRecipe != null)
            {
                 // Passing false shows the recipe with editing disabled; any answer other than
                 // Okay leaves the activation undone.
                 if (GetConfirmFromUser(SelectedRecipe, "ActivateRecipe", false) == false) return;

                // A failed activation is only logged, with no message to the user, and the
                // activated recipe stays as it was.
                if (_RecipeManager.ActivateRecipe(SelectedRecipe.Id, "USER_via_CustomUI") != FuncResult.Success)
                    LOG.FuncE("Activate Fail", nameof(HandleActivateRecipe));
                else
                    ActivatedRecipe = SelectedRecipe;
            }
        }
        #region Helper
        /// <summary>
        /// The title is looked up as a string token by key, with a fallback text when the token is
        /// missing; the recipe is shown as the DataContext of an edit view.
        /// </summary>
        private bool GetConfirmFromUser(RecipeInfo templateVM, string titleTokenKey, bool editEnabled = true)
        {
            var r = MessageDialog.Show(
                Application.Current.MainWindow,
                Application.Current.FindStrToken(titleTokenKey, defaultValue:"뭔가 잘못했어!"),
                new EditRecipeView()
                {
                    DataContext = templateVM,
                    IsEnabled = editEnabled
                },
                MessageDialog.Type.Okay_NoCancel);

            // Only Okay counts as confirmation; No and Cancel both give false.
            return (r == MessageDialog.Result.Okay) ? true : false;
        }
        #endregion

        #region Properties

        private static readonly Logger LOG = new Logger("RecipeSelect");

        public List<RecipeInfo> Recipes
        {
            get => _Recipes;
            set => SetProperty(ref _Recipes, value);
        }

        public RecipeInfo SelectedRecipe
        {
            get => _SelectedRecipe;
            set => SetProperty(ref _SelectedRecipe, value);
        }

        public RecipeInfo ActivatedRecipe
        {
            get => _ActivatedRecipe;
            set => SetProperty(ref _ActivatedRecipe, value);
        }
        #endregion

        
    }
}
