/// <summary>
/// Published when a visit to a friend's restaurant begins, before its save is loaded; listeners
/// drop what belongs to the player's own restaurant.
/// </summary>
public class VisitStarting : BaseGameEvent
{
}
