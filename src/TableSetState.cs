/// <summary>
/// State of a table set (a table with its chairs).
/// </summary>
public class TableSetState : MapObjectState
{
	public TableSetState(int profileId) : base(profileId)
	{
	}
}
