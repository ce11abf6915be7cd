/*
 * Event with the closed board's id, or 0 when no board was chosen.
 */


public class NoticeBoardClosed : BaseGameEvent 
{
	public NoticeBoardClosed (int profileId = 0) : base(profileId)
	{

	}
}
