/// <summary>
/// Kind of production building: appliances cook meals, factories make ingredients.
/// </summary>
public enum ProductionBuildingType {
	Appliance,
	Factory
}
