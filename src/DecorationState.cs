/// <summary>
/// State of a floor or wall decoration.
/// </summary>
public class DecorationState : MapObjectState
{
	public DecorationState(int profileId) : base(profileId)
	{
	}
}
