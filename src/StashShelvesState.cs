/// <summary>
/// State of the stash shelves, which show the ingredient stash.
/// </summary>
public class StashShelvesState : StorageElementState
{
	public StashShelvesState(int profileId) : base(profileId)
	{
	}
}
