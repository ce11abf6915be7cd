/// <summary>
/// The installed app's version string (Application.version), against which notice boards and
/// other versioned content are matched.
/// </summary>
public static class CurrentBundleVersion
{
    public static string version
    {
        get { return UnityEngine.Application.version; }
    }
}
