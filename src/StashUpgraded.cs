/// <summary>
/// Published after a stash's capacity has been raised.
/// </summary>
public class StashUpgraded : BaseGameEvent
{
    public readonly BaseStashController Stash;

    public StashUpgraded(BaseStashController stash)
    {
        Stash = stash;
    }
}
