/// <summary>
/// State of a storage building (also the avatar item).
/// </summary>
public class StorageBuildingState : StorageElementState
{
	public StorageBuildingState(int profileId) : base(profileId)
	{
	}
}
