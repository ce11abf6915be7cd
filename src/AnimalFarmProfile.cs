using System;

/// <summary>
/// An animal farm that produces an ingredient.
/// </summary>
[Serializable]
public class AnimalFarmProfile : ApplianceProfile
{
}
