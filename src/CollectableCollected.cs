/// <summary>
/// Published when a collectable (ingredient) is collected from a map object.
/// ProfileId is the profile concerned, InfoDict may carry a targetInfo, and Amount and Uid
/// are as in BaseGameEvent.
/// </summary>
public class CollectableCollected : BaseGameEvent
{
    public CollectableCollected(int profileId, InfoDictionary infoDict = null, int amount = 1, string uid = null)
        : base(profileId, infoDict, amount, uid)
    {
    }
}
