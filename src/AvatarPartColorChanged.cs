/// <summary>
/// Published when a dye is picked for one avatar part type in the avatar menu.
/// </summary>
public class AvatarPartColorChanged : BaseGameEvent
{
    public readonly AvatarPartType PartType;
    public readonly DyeProductProfile Dye;

    public AvatarPartColorChanged(AvatarPartType partType, DyeProductProfile dye) : base(dye.ProfileId)
    {
        PartType = partType;
        Dye = dye;
    }
}
