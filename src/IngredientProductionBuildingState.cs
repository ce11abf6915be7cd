/// <summary>
/// State of a building that produces ingredients: factory, production tree, animal farm or plot.
/// </summary>
public class IngredientProductionBuildingState : ProductionBuildingState
{
	public IngredientProductionBuildingState(int profileId) : base(profileId)
	{
	}
}
