/*
 * The stash screen with one tab each for storage items, food and ingredients. OpenWithTab opens it
 * on a tab; each tab has a toggle "Tab{name}" and a page "Page{name}" in the ObjectMap, and only the
 * selected tab's page is shown.
 */
using UnityEngine.UI;

[PrefabLocation("CombinedStashMenu")]
public class CombinedStashMenu : BaseMenu
{
    private const string OMK_TAB_FORMAT = "Tab{0}";
    private const string OMK_PAGE_FORMAT = "Page{0}";

    public enum Tabs
    {
        Storage,
        Food,
        Ingredients
    }

    public Tabs CurrentTab { get; private set; }

    public static CombinedStashMenu Create()
    {
        return MenuController.Instance.GetMenuObject<CombinedStashMenu>(GetPrefabPath<CombinedStashMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf, HudElement.LeftSide, HudElement.RightSide);
    }

    public void OpenWithTab(Tabs tab)
    {
        Open();
        SelectTab(tab);
    }

    public void SelectTab(Tabs tab)
    {
        CurrentTab = tab;

        foreach (Tabs each in System.Enum.GetValues(typeof(Tabs)))
        {
            bool selected = each == tab;

            Toggle toggle = _objectMap != null ? _objectMap.Get<Toggle>(string.Format(OMK_TAB_FORMAT, each)) : null;
            if (toggle != null)
            {
                toggle.SetIsOnWithoutNotify(selected);
            }

            UnityEngine.GameObject page = _objectMap != null ? _objectMap.Get(string.Format(OMK_PAGE_FORMAT, each)) : null;
            if (page != null)
            {
                page.SetActive(selected);
            }
        }
    }

    /// <summary>
    /// Toggle handlers for the tab buttons; only a toggle turning on switches the tab.
    /// </summary>
    public void ToggleStorageTab(bool isOn)
    {
        if (isOn) SelectTab(Tabs.Storage);
    }

    public void ToggleFoodTab(bool isOn)
    {
        if (isOn) SelectTab(Tabs.Food);
    }

    public void ToggleIngredientsTab(bool isOn)
    {
        if (isOn) SelectTab(Tabs.Ingredients);
    }
}
