/// <summary>
/// Something that fills itself from a JSON node, as profiles and InterpolatedPoints do.
/// </summary>
public interface IJSONLoadable
{
    /// <summary>
    /// Reads the object's fields from rootNode; returns whether loading succeeded.
    /// </summary>
    bool LoadFromJson(JSONObject rootNode);
}
