// Stand-in for the Aurora host program's recipe manager (namespaces Aurora.Api.Manager and
// Aurora.Api.Control): the recipes a host holds, and the one activated.
using System.Collections.Generic;
using System.Linq;
using Aurora.Api.Control;

namespace Aurora.Api.Control
{
    public enum FuncResult { Success, Fail }
}

namespace Aurora.Api.Manager
{
    public class RecipeInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public override string ToString() => Name;
    }

    public interface IRecipeManager
    {
        IEnumerable<RecipeInfo> Recipes();
        RecipeInfo ActivatedRecipe();
        FuncResult ActivateRecipe(int id, string requester);
    }

    /// <summary>Activating a recipe publishes AURORA_SYS_RECIPE_ACTIVATED with its RecipeInfo.</summary>
    public class RecipeManager : IRecipeManager
    {
        private readonly IEventPublisher _Publisher;
        private RecipeInfo _Activated;

        public RecipeManager(IEventPublisher publisher)
        {
            _Publisher = publisher;
        }

        public List<RecipeInfo> Items { get; } = new List<RecipeInfo>();

        public IEnumerable<RecipeInfo> Recipes() => Items;

        public RecipeInfo ActivatedRecipe() => _Activated;

        public FuncResult ActivateRecipe(int id, string requester)
        {
            var recipe = Items.FirstOrDefault(x => x.Id == id);
            if (recipe is null)
            {
                return FuncResult.Fail;
            }
            _Activated = recipe;
            _Publisher.Publish(new EventMessage(requester, "AURORA_SYS_RECIPE_ACTIVATED", recipe));
            return FuncResult.Success;
        }
    }
}
