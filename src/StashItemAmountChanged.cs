/// <summary>
/// Published when the stash's count of one item changes: ProfileId is the item and Amount the
/// count now held.
/// </summary>
public class StashItemAmountChanged : BaseGameEvent
{
    public StashItemAmountChanged(int profileId, int amount) : base(profileId, null, amount)
    {
    }
}
