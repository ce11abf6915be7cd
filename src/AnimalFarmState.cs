/// <summary>
/// State of an animal farm.
/// </summary>
public class AnimalFarmState : IngredientProductionBuildingState
{
	public AnimalFarmState(int profileId) : base(profileId)
	{
	}
}
