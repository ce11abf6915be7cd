using System;

/// <summary>
/// A floor or wall decoration.
/// </summary>
[Serializable]
public class DecorationProfile : MapObjectProfile
{
}
