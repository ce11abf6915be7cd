/// <summary>
/// Published when an avatar part (hair, eyes, outfit, ...) is picked in the avatar menu.
/// </summary>
public class AvatarPartChanged : BaseGameEvent
{
    public readonly AvatarPartProfile Part;

    public AvatarPartChanged(AvatarPartProfile part) : base(part.ProfileId)
    {
        Part = part;
    }
}
