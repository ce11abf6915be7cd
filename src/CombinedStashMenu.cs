/*
 * The stash screen with one tab each for storage items, food and ingredients. OpenWithTab opens it
 * on a tab; each tab has a toggle "Tab{name}" and a page "Page{name}" in the ObjectMap, and only the
 * selected tab's page is shown; the storage page lists the stored objects to take out, the
 * ingredients page the ingredients to sell.
 */
using System.Collections.Generic;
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

        if (tab == Tabs.Storage)
        {
            FillPage(tab, StorageController.Instance);
        }
        else if (tab == Tabs.Ingredients)
        {
            FillPage(tab, StashController.Instance);
        }
    }

    /// <summary>
    /// One copy of the page's first (hidden) cell per profile in the stash, named after it and
    /// showing the count. Tapping a storage cell closes the menu and takes one out onto the map;
    /// tapping an ingredient cell sells one.
    /// </summary>
    private void FillPage(Tabs tab, BaseStashController stash)
    {
        UnityEngine.GameObject page = _objectMap != null ? _objectMap.Get(string.Format(OMK_PAGE_FORMAT, tab)) : null;
        if (page == null || page.transform.childCount == 0)
        {
            return;
        }

        UnityEngine.Transform template = page.transform.GetChild(0);
        for (int i = page.transform.childCount - 1; i > 0; i--)
        {
            Destroy(page.transform.GetChild(i).gameObject);
        }
        foreach (KeyValuePair<int, int> item in new List<KeyValuePair<int, int>>(stash.GetEnumerable()))
        {
            UnityEngine.GameObject cell = Instantiate(template.gameObject, page.transform);
            cell.name = item.Key.ToString();
            cell.SetActive(true);
            cell.GetComponentInChildren<Text>().text = item.Value.ToString();
            int profileId = item.Key;
            cell.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (tab == Tabs.Storage)
                {
                    Close();
                    stash.OpenItem(profileId);
                }
                else
                {
                    stash.Sell(profileId);
                    FillPage(tab, stash);
                }
            });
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
