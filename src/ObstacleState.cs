/// <summary>
/// State of an obstacle on the map.
/// </summary>
public class ObstacleState : MapObjectState
{
	public ObstacleState(int profileId) : base(profileId)
	{
	}
}
