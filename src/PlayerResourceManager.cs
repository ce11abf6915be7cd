/// <summary>
/// Spends the player's resources.
/// </summary>
public class PlayerResourceManager
{
	private readonly PlayerResources _resources;

	public PlayerResourceManager(PlayerResources resources)
	{
		_resources = resources;
	}

	/// <summary>
	/// Takes cost when the player has all of it and returns true; otherwise takes nothing and
	/// returns false.
	/// </summary>
	public bool TakeIfPossible(ResourceDictionary cost)
	{
		if (!_resources.HasEnough(cost))
		{
			return false;
		}
		_resources.Subtract(cost);
		return true;
	}
}
