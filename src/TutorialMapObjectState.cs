/// <summary>
/// State of a map object that a tutorial save places.
/// </summary>
public class TutorialMapObjectState : MapObjectState
{
	public TutorialMapObjectState(int profileId) : base(profileId)
	{
	}
}
