/// <summary>
/// The planting menu of an ingredient plot. It hides the lower HUD while open.
/// </summary>
[PrefabLocation("PlotProductionMenu")]
public class PlotProductionMenu : BaseMenu
{
    public static PlotProductionMenu Create()
    {
        return MenuController.Instance.GetMenuObject<PlotProductionMenu>(GetPrefabPath<PlotProductionMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf);
    }
}
