/*
 * Plain data record that pairs a recipe's id and name with a layer number and a description text.
 */
namespace AuroraUIComponent.Sequence
{
	public class GlassInLogItem
	{
		public int RecipeId { get; set; }
		public string RecipeName { get; set; }
		public int LayerNum {get; set; }
		public string Desc {get; set; }
		public GlassInLogItem(int recipeId, string recipeName, int layerNum, string desc)
		{
			RecipeId = recipeId;
			RecipeName = recipeName;
			LayerNum = layerNum;
			Desc = desc;
		}
	}
}
