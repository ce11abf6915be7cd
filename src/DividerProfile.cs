using System;

/// <summary>
/// A room divider.
/// </summary>
[Serializable]
public class DividerProfile : MapObjectProfile
{
}
