using System;

/// <summary>
/// A tree or bush that grows an ingredient again and again.
/// </summary>
[Serializable]
public class ProductionTreeProfile : ApplianceProfile
{
}
