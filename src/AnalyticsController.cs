/// <summary>
/// Reports player milestones to analytics. Here the report is a log line (tag ANALYTICS).
/// </summary>
public static class AnalyticsController
{
    private static readonly Log log = Log.GetLogger("ANALYTICS");

    public static void LevelUp(int level)
    {
        log.D("LevelUp level:{0}", level);
    }

    public static void FacebookConnected(string facebookId)
    {
        log.D("FacebookConnected id:{0}", facebookId);
    }
}
