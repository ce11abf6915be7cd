/// <summary>
/// Published when a collectable's production is finished instantly.
/// ProfileId is the profile concerned, InfoDict may carry a targetInfo, and Amount and Uid
/// are as in BaseGameEvent.
/// </summary>
public class CollectableSkipped : BaseGameEvent
{
    public CollectableSkipped(int profileId, InfoDictionary infoDict = null, int amount = 1, string uid = null)
        : base(profileId, infoDict, amount, uid)
    {
    }
}
