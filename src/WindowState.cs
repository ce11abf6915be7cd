/// <summary>
/// State of a window on a wall.
/// </summary>
public class WindowState : MapObjectState
{
	public WindowState(int profileId) : base(profileId)
	{
	}
}
