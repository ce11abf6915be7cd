namespace Cheftown2
{
    /// <summary>
    /// Published when the application comes back from the background.
    /// </summary>
    public class GameResume : BaseGameEvent
    {
    }
}
