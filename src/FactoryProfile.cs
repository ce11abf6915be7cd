using System;

/// <summary>
/// A building that turns ingredients into other ingredients; it may have to be activated first.
/// </summary>
[Serializable]
public class FactoryProfile : ApplianceProfile
{
}
