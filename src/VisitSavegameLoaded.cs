/// <summary>
/// Published after a visited friend's save has been loaded, right after SavegameLoaded. It
/// carries no data, so publishers reuse the one instance.
/// </summary>
public class VisitSavegameLoaded : BaseGameEvent
{
    public static readonly VisitSavegameLoaded Instance = new VisitSavegameLoaded();
}
