/// <summary>
/// Published when the player taps a map object.
/// ProfileId is the profile concerned, InfoDict may carry a targetInfo, and Amount and Uid
/// are as in BaseGameEvent.
/// </summary>
public class MapObjectTapped : BaseGameEvent
{
    public MapObjectTapped(int profileId, InfoDictionary infoDict = null, int amount = 1, string uid = null)
        : base(profileId, infoDict, amount, uid)
    {
    }
}
