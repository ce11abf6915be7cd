using System;

/// <summary>
/// An obstacle the player clears from the map.
/// </summary>
[Serializable]
public class ObstacleProfile : MapObjectProfile
{
}
