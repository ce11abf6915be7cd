using System.Collections.Generic;

/// <summary>
/// Extra string data a game event carries (BaseGameEvent.InfoDict). Objective and guide filters
/// compare their targetInfo with the value under TARGET_INFO.
/// </summary>
public class InfoDictionary : Dictionary<string, string>
{
    public const string TARGET_INFO = "targetInfo";

    /// <summary>
    /// An info dictionary whose targetInfo is the appliance id, so a food event can be matched
    /// against the appliance it came from.
    /// </summary>
    public static InfoDictionary InfoDictionaryWithApplianceId(int applianceId)
    {
        var info = new InfoDictionary();
        info[TARGET_INFO] = applianceId.ToString();
        return info;
    }
}
