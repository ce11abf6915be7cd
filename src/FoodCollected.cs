/// <summary>
/// Published when a finished dish is collected from an appliance: ProfileId is the dish, Uid the
/// appliance, Index the dish's slot and InfoDict's targetInfo the appliance profile id.
/// </summary>
public class FoodCollected : BaseGameEvent
{
    public readonly int Index;

    public FoodCollected(string applianceUid, int index, int foodProfileId, InfoDictionary infoDict)
        : base(foodProfileId, infoDict, 1, applianceUid)
    {
        Index = index;
    }
}
