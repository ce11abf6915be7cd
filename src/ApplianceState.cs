/// <summary>
/// State of an appliance cooking meals.
/// </summary>
public class ApplianceState : ProductionBuildingState
{
	public ApplianceState(int profileId) : base(profileId)
	{
	}
}
