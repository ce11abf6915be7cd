/// <summary>
/// The friends and invites screen, opened after a Facebook connect. It hides the lower HUD while open.
/// </summary>
[PrefabLocation("SocialMenu")]
public class SocialMenu : BaseMenu
{
    public static SocialMenu Create()
    {
        return MenuController.Instance.GetMenuObject<SocialMenu>(GetPrefabPath<SocialMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf);
    }
}
