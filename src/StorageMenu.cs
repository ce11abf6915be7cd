/// <summary>
/// The storage stash list, opened after a free gift has been collected. It hides the lower HUD while open.
/// </summary>
[PrefabLocation("StorageMenu")]
public class StorageMenu : BaseMenu
{
    public static StorageMenu Create()
    {
        return MenuController.Instance.GetMenuObject<StorageMenu>(GetPrefabPath<StorageMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf);
    }
}
