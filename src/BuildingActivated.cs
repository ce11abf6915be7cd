/// <summary>
/// Published when a production building is opened for use; Uid is the building's.
/// </summary>
public class BuildingActivated : BaseGameEvent
{
    public BuildingActivated(string uid) : base(0, null, 1, uid)
    {
    }
}
