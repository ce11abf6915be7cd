/*
 * The stash screen with one tab each for storage items, food and ingredients. OpenWithTab opens it
 * on a tab; each tab has a toggle "Tab{name}" and a page "Page{name}" in the ObjectMap, and only the
 * selected tab's page is shown; the storage page lists the stored objects to take out or sell,
 * the food page the meals, the ingredients page the ingredients to sell and the stash upgrade.
 */
using System.Collections.Generic;
using UnityEngine.UI;

[PrefabLocation("CombinedStashMenu")]
public class CombinedStashMenu : BaseMenu
{
    private const string OMK_TAB_FORMAT = "Tab{0}";
    private const string OMK_PAGE_FORMAT = "Page{0}";
    private const string OMK_CAPACITY = "Capacity";
    private const string OMK_CAPACITY_AFTER_UPGRADE = "CapacityAfterUpgrade";
    private const string OMK_UPGRADE_COST = "UpgradeCost";
    private const string OMK_UPGRADE_BUTTON = "UpgradeButton";
    private const string SELL_BUTTON = "Sell";
    private const string ICON = "Icon";

    private readonly List<UnityEngine.GameObject> _cells = new List<UnityEngine.GameObject>();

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

        FillPage(tab, tab == Tabs.Storage ? StorageController.Instance
            : tab == Tabs.Food ? FoodStashController.Instance : (BaseStashController)StashController.Instance);
        if (tab == Tabs.Ingredients)
        {
            ShowStashUpgrade();
        }
    }

    /// <summary>
    /// The ingredient stash's capacity, the next level's capacity and cost by ingredient name (none at the last level),
    /// and the upgrade button, interactable when the next level is unlocked and its cost is met.
    /// </summary>
    private void ShowStashUpgrade()
    {
        StashController stash = StashController.Instance;
        int next = stash.CapacityAfterUpgrade;
        ResourceDictionary cost = next < 0 ? new ResourceDictionary() : stash.GetUpgradeRequirements();
        _objectMap.Get<Text>(OMK_CAPACITY).text = stash.Capacity.ToString();
        _objectMap.Get<Text>(OMK_CAPACITY_AFTER_UPGRADE).text = next < 0 ? string.Empty : next.ToString();
        _objectMap.Get<Text>(OMK_UPGRADE_COST).text = ProductionMenu.IngredientsText(cost.GetCollectibles());
        _objectMap.Get<Button>(OMK_UPGRADE_BUTTON).interactable = stash.CanUpgrade() && stash.UpgradeRequirementsMet();
    }

    /// <summary>
    /// The upgrade button's handler: upgrades the ingredient stash and shows the page anew.
    /// </summary>
    public void UpgradeStash()
    {
        StashController.Instance.Upgrade();
        SelectTab(Tabs.Ingredients);
    }

    /// <summary>
    /// One copy of the page's first (hidden) cell per profile in the stash, named after it and
    /// showing its icon and the count, in place of the cells made before. Tapping a storage cell closes the menu
    /// and takes one out onto the map, its Sell button sells one; tapping an ingredient cell sells
    /// one; a food cell does nothing. After a sale the tab is shown anew, the upgrade figures too.
    /// </summary>
    private void FillPage(Tabs tab, BaseStashController stash)
    {
        UnityEngine.GameObject page = _objectMap != null ? _objectMap.Get(string.Format(OMK_PAGE_FORMAT, tab)) : null;
        if (page == null || page.transform.childCount == 0)
        {
            return;
        }

        UnityEngine.Transform template = page.transform.GetChild(0);
        _cells.ForEach(Destroy);
        _cells.Clear();
        foreach (KeyValuePair<int, int> item in new List<KeyValuePair<int, int>>(stash.GetEnumerable()))
        {
            UnityEngine.GameObject cell = Instantiate(template.gameObject, page.transform);
            _cells.Add(cell);
            cell.name = item.Key.ToString();
            cell.SetActive(true);
            cell.GetComponentInChildren<Text>().text = item.Value.ToString();
            cell.transform.Find(ICON).GetComponent<Image>().sprite = IconMap.Instance.GetProfileIcon(GameProfile.Instance.GetProfile<Profile>(item.Key));
            int profileId = item.Key;
            UnityEngine.Events.UnityAction sellOne = () =>
            {
                stash.Sell(profileId);
                SelectTab(tab);
            };
            if (tab == Tabs.Storage)
            {
                cell.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Close();
                    stash.OpenItem(profileId);
                });
                cell.transform.Find(SELL_BUTTON).GetComponent<Button>().onClick.AddListener(sellOne);
            }
            else if (tab == Tabs.Ingredients)
            {
                cell.GetComponent<Button>().onClick.AddListener(sellOne);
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
