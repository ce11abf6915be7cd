/// <summary>
/// Analytics events sent alongside the game server's messages. Here each event is a log line
/// (tag ANALYTICS).
/// </summary>
public static class ELVIVEXAnalyticEvent
{
    private static readonly Log log = Log.GetLogger("ANALYTICS");

    /// <summary>
    /// Upgrade tools spent on a stash (e.g. "IngredientStash") reaching the given size.
    /// </summary>
    public static void ToolsSpent(string stashName, int newSize)
    {
        log.D("ToolsSpent stash:{0} size:{1}", stashName, newSize);
    }

    /// <summary>
    /// A stash (e.g. "Food") found full when adding to it, holding amount items.
    /// </summary>
    public static void CapacityFull(int amount, string stashName)
    {
        log.D("CapacityFull stash:{0} amount:{1}", stashName, amount);
    }
}
