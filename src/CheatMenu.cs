/*
 * The developer cheat panel. Its buttons are wired in the view to CheatMenuController; the menu
 * itself only opens and closes above the other menus.
 */
[PrefabLocation("CheatMenu")]
public class CheatMenu : BaseMenu
{
    public static CheatMenu Create()
    {
        return MenuController.Instance.GetMenuObject<CheatMenu>(GetPrefabPath<CheatMenu>(), true);
    }
}
