/*
 * The player's own data: level and statistics, resources, avatar, nickname and the game version
 * the save was written with. GameState owns the one instance.
 */
public class PlayerState
{
	public PlayerState()
	{
		Stats = new PlayerStats();
		Resources = new PlayerResources(Stats);
		Manager = new PlayerResourceManager(Resources);
		Avatar = new AvatarState();
		Nickname = string.Empty;
		Version = string.Empty;
	}

	/// <summary>
	/// The player state of the current GameState.
	/// </summary>
	public static PlayerState Instance
	{
		get { return GameState.Instance.PlayerState; }
	}

	public PlayerStats Stats { get; private set; }

	public PlayerResources Resources { get; private set; }

	public PlayerResourceManager Manager { get; private set; }

	/// <summary>
	/// Starts empty (not valid) until the save's avatar is loaded.
	/// </summary>
	public AvatarState Avatar { get; set; }

	public string Nickname { get; set; }

	public string Version { get; set; }
}
