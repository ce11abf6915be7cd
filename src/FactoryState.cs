/// <summary>
/// State of a factory or production tree.
/// </summary>
public class FactoryState : IngredientProductionBuildingState
{
	public FactoryState(int profileId) : base(profileId)
	{
	}
}
