/// <summary>
/// Unlocking progress of one restaurant area.
/// </summary>
public class AreaState
{
	/// <summary>
	/// Server time the running unlock ends; 0 when no unlock is running.
	/// </summary>
	public double TimeEnd;

	public bool IsUnlocking
	{
		get { return TimeEnd > 0; }
	}
}
