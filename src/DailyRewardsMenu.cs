/// <summary>
/// The daily rewards calendar. It hides the lower HUD while open.
/// </summary>
[PrefabLocation("DailyRewardsMenu")]
public class DailyRewardsMenu : BaseMenu
{
    public static DailyRewardsMenu Create()
    {
        return MenuController.Instance.GetMenuObject<DailyRewardsMenu>(GetPrefabPath<DailyRewardsMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf);
    }
}
