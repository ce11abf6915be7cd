/// <summary>
/// Published when the player's own save has been loaded into GameState (also at the start of a
/// visit's load). It carries no data, so publishers reuse the one instance.
/// </summary>
public class SavegameLoaded : BaseGameEvent
{
    public static readonly SavegameLoaded Instance = new SavegameLoaded();
}
