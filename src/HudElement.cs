/// <summary>
/// The parts of the HUD a menu can hide while it is open. Each value but All names the part in the
/// HUD view's ObjectMap; All stands for every part.
/// </summary>
public enum HudElement
{
    All,
    LowerHalf,
    LeftSide,
    RightSide,
    Settings,
    LevelStar
}
