/*
 * The shop, one page per category. OpenWithCategory opens it on a category; each category has a
 * toggle "Tab{name}" in the ObjectMap.
 */
using UnityEngine.UI;

[PrefabLocation("ShopMenu")]
public class ShopMenu : BaseMenu
{
    private const string OMK_TAB_FORMAT = "Tab{0}";

    public enum Category
    {
        TableSets,
        Tables,
        Chairs,
        Appliances,
        Factories,
        FloorDecorations,
        SpecialDecorations,
        Wallpapers
    }

    public Category CurrentCategory { get; private set; }

    public static ShopMenu Create()
    {
        return MenuController.Instance.GetMenuObject<ShopMenu>(GetPrefabPath<ShopMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf, HudElement.LeftSide, HudElement.RightSide);
    }

    public void OpenWithCategory(Category category)
    {
        Open();
        SelectCategory(category);
    }

    public void SelectCategory(Category category)
    {
        CurrentCategory = category;

        foreach (Category each in System.Enum.GetValues(typeof(Category)))
        {
            Toggle toggle = _objectMap != null ? _objectMap.Get<Toggle>(string.Format(OMK_TAB_FORMAT, each)) : null;
            if (toggle != null)
            {
                toggle.SetIsOnWithoutNotify(each == category);
            }
        }
    }
}
