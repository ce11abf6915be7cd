/// <summary>
/// Published when the player reaches a new level; ProfileId is the level reached.
/// </summary>
public class PlayerLevelUp : BaseGameEvent
{
    public PlayerLevelUp(int level) : base(level)
    {
    }
}
