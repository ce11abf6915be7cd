/// <summary>
/// Published when a skin is picked in the avatar menu.
/// </summary>
public class AvatarSkinColorChanged : BaseGameEvent
{
    public readonly AvatarSkinProfile Skin;

    public AvatarSkinColorChanged(AvatarSkinProfile skin) : base(skin.ProfileId)
    {
        Skin = skin;
    }
}
