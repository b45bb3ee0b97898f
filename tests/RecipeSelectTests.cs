/*
 * Checks UCRecipeSelectViewModel against a RecipeManager from a new environment that holds recipes
 * 1 and 2. The view model is built once after an activation and once before one, so both the
 * initial pick and the change through the event observable are tested.
 */
using System.Collections.Generic;
using Aurora;
using Aurora.Api.Manager;
using AuroraUIComponent.UserControls;
using Xunit;

namespace AuroraUIComponent.Tests
{
    public class RecipeSelectTests
    {
        private readonly AuroraEnvironment _Env = new AuroraEnvironment();
        private readonly RecipeManager _Manager;

        public RecipeSelectTests()
        {
            // The cast gives access to the manager's Items list, so the two recipes can be added
            // directly.
            _Manager = (RecipeManager)_Env.RecipeManager;
            _Manager.Items.AddRange(new[] { new RecipeInfo { Id = 1, Name = "a" }, new RecipeInfo { Id = 2, Name = "b" } });
        }

        [Fact]
        public void ListsRecipesAndSelectsTheActiveOne()
        {
            _Manager.ActivateRecipe(2, "test");

            var vm = new UCRecipeSelectViewModel(_Manager, _Env.EventObservable);

            Assert.Equal(_Manager.Items, vm.Recipes);
            Assert.Same(_Manager.Items[1], vm.SelectedRecipe);
            Assert.Same(_Manager.Items[1], vm.ActivatedRecipe);
        }

        [Fact]
        public void SelectionFollowsActivationEvent()
        {
            var vm = new UCRecipeSelectViewModel(_Manager, _Env.EventObservable);

            _Manager.ActivateRecipe(1, "elsewhere");

            // Activating after construction moves the selection, which reaches the view model
            // through the event observable passed to it.
            Assert.Same(_Manager.Items[0], vm.SelectedRecipe);
        }
    }
}
