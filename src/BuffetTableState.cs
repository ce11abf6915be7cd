/// <summary>
/// State of a buffet table, which shows the food stash.
/// </summary>
public class BuffetTableState : StorageElementState
{
	public BuffetTableState(int profileId) : base(profileId)
	{
	}
}
