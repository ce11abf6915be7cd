/// <summary>
/// The quest log. It hides the lower HUD while open.
/// </summary>
[PrefabLocation("QuestMenu")]
public class QuestMenu : BaseMenu
{
    public static QuestMenu Create()
    {
        return MenuController.Instance.GetMenuObject<QuestMenu>(GetPrefabPath<QuestMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf);
    }
}
