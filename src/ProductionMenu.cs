/*
 * The recipe menu of one appliance. Open(appliance) shows it for that appliance, and GetAppliance
 * tells which appliance it shows.
 */
[PrefabLocation("ProductionMenu")]
public class ProductionMenu : BaseMenu
{
    private ProductionBuildingController _appliance;

    public static ProductionMenu Create()
    {
        return MenuController.Instance.GetMenuObject<ProductionMenu>(GetPrefabPath<ProductionMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf);
    }

    public void Open(ProductionBuildingController appliance)
    {
        _appliance = appliance;
        Open();
    }

    /// <summary>
    /// The appliance the menu was last opened for; null before that.
    /// </summary>
    public ProductionBuildingController GetAppliance()
    {
        return _appliance;
    }

    public override void CloseFinished()
    {
        base.CloseFinished();
        _appliance = null;
    }
}
