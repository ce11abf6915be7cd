/// <summary>
/// Published when a map object goes into storage (Amount 1) or leaves it (Amount -1); ProfileId
/// and Uid are the object's.
/// </summary>
public class StorageItemAmountChanged : BaseGameEvent
{
    public readonly MapObjectState MapObjectState;

    public StorageItemAmountChanged(MapObjectState mapObjectState, int change)
        : base(mapObjectState.Profile.ProfileId, null, change, mapObjectState.Uid)
    {
        MapObjectState = mapObjectState;
    }
}
