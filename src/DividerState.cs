/// <summary>
/// State of a room divider.
/// </summary>
public class DividerState : MapObjectState
{
	public DividerState(int profileId) : base(profileId)
	{
	}
}
