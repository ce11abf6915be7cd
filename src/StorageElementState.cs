/// <summary>
/// State of an object that shows a stash's fill level.
/// </summary>
public class StorageElementState : MapObjectState
{
	public StorageElementState(int profileId) : base(profileId)
	{
	}
}
