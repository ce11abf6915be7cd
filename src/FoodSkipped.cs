/// <summary>
/// Published when a dish's cooking is finished instantly: as FoodCollected, plus whether the skip
/// cost nothing.
/// </summary>
public class FoodSkipped : BaseGameEvent
{
    public readonly int Index;
    public readonly bool Free;

    public FoodSkipped(string applianceUid, int index, int foodProfileId, bool free, InfoDictionary infoDict)
        : base(foodProfileId, infoDict, 1, applianceUid)
    {
        Index = index;
        Free = free;
    }
}
