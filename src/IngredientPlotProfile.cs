using System;

/// <summary>
/// A plot where ingredients are planted and collected.
/// </summary>
[Serializable]
public class IngredientPlotProfile : ApplianceProfile
{
}
