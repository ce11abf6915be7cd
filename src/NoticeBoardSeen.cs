/*
 * Event carrying the accepted board's id, StartVersion and start timestamp.
 */


public class NoticeBoardSeen : BaseGameEvent 
{
	public readonly string Version;
	public readonly double Date;

	/// <summary>
	/// profileId is passed to the base event.
	/// </summary>
	public NoticeBoardSeen (int profileId, string version, double date) : base(profileId)
	{
		Version = version;
		Date = date;
	}
	
	public override string ToString ()
	{
		return string.Format("[<b>{0}</b> Version:{1} Date:{2}]", GetType(), Version, Date);
	}
}
