/// <summary>
/// Published when an ingredient is collected.
/// ProfileId is the profile concerned, InfoDict may carry a targetInfo, and Amount and Uid
/// are as in BaseGameEvent.
/// </summary>
public class IngredientCollected : BaseGameEvent
{
    public IngredientCollected(int profileId, InfoDictionary infoDict = null, int amount = 1, string uid = null)
        : base(profileId, infoDict, amount, uid)
    {
    }
}
