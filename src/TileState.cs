/// <summary>
/// State of a floor tile.
/// </summary>
public class TileState : MapObjectState
{
	public TileState(int profileId) : base(profileId)
	{
	}
}
