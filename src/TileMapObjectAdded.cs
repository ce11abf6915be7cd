/// <summary>
/// Published when a map object is placed on the tile map; ProfileId and Uid are the object's.
/// </summary>
public class TileMapObjectAdded : BaseGameEvent
{
    public readonly MapObjectState MapObjectState;

    public TileMapObjectAdded(MapObjectState mapObjectState)
        : base(mapObjectState.Profile.ProfileId, null, 1, mapObjectState.Uid)
    {
        MapObjectState = mapObjectState;
    }
}
