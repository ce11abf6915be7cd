/*
 * Drives the avatar customisation screen by editing a working copy of the player's saved avatar
 * and committing it only on purchase. Init builds fixed pools of item and dye cells once, and each
 * tab switch deactivates them all and refills them frame by frame from the game's profile data.
 * Changes arrive through event-bus messages, which update the working copy, refresh the live
 * preview and recompute the two-currency cost and the confirm button. Buying checks hard currency,
 * then soft currency, and deducts both before saving the avatar. The nickname field and a tinted
 * thumbnail cache sit alongside this flow.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UniRx;

public class AvatarMenu : BaseMenu
{
    private Log _logger = Log.GetLogger("AvMenu", Color.magenta);

    #region Prefabs

    [SerializeField]
    private GameObject _itemCellPrefab;

    [SerializeField]
    private GameObject _dyeCellPrefab;

    [SerializeField]
    private GameObject _purchaseGlowPrefab;

    #endregion
    #region ObjectMap Keys

    /// <summary>
    /// Keys into the menu's object map; each must name an object registered there, or the matching
    /// Get call fails to find its target.
    /// </summary>
    private const string OMK_ITEM_CONTAINER              = "ItemContainer";
    private const string OMK_DYE_CONTAINER               = "DyeContainer";
    private const string OMK_DYE_BAR                     = "DyeBar";
    private const string OMK_LABEL_COST_SOFT             = "LabelCostSoft";
    private const string OMK_LABEL_COST_HARD             = "LabelCostHard";
    private const string OMK_COST_LOCK                   = "CostLock";
    private const string OMK_BUTTON_CONFIRM              = "ButtonConfirm";
    private const string OMK_ITEM_CELL_SCROLL_RECT       = "ItemCellScrollRect";
    /// <summary>
    /// Formatted with a tab enum value, so Body yields "TabBody", Outfit "TabOutfit", and so on.
    /// </summary>
    private const string OMK_TAB_FORMAT                  = "Tab{0}";
    private const string OMK_TAB_ACTIVE                  = "Selected";
    private const string OMK_TOOLTIP_LOCKED              = "TooltipLocked";
    private const string OMK_GLOW_ANCHOR                 = "GlowAnchor";
    private const string OMK_PURCHASE_GLOW               = "PurchaseGlow";
    private const string OMK_NICKNAME_INPUT              = "InputNickname";

    #endregion
    #region Enums

    public enum AvatarMenuTab
    {
        /// <summary>
        /// Starting value of _currentTab, so the first assignment of Body counts as a change and
        /// triggers SwitchTab.
        /// </summary>
        Invalid = -1,
        Body = 0,
        Outfit,
        Hair,
        Eyes
    }

    #endregion
    #region Config

    /// <summary>
    /// With more dyes than this, the dye row is anchored to its left edge instead of centred; see
    /// AdjustDyeContainer.
    /// </summary>
    private const int MAX_DYES_BEFORE_ADJUST = 6;

    #endregion

    protected AvatarMenu.AvatarMenuTab _currentTab = AvatarMenu.AvatarMenuTab.Invalid;
    public AvatarMenu.AvatarMenuTab CurrentTab
    {
        get
        {
            return _currentTab;
        }

        // Rebuilds the cells only when the value actually changes, so setting the same tab again
        // does nothing.
        protected set
        {
            var previousTab = _currentTab;
            _currentTab = value;
            if (previousTab != _currentTab)
            {
                SwitchTab();
            }
        }
    }

    /// <summary>
    /// Working copy of the player's avatar that every selection edits and the preview shows; the
    /// saved avatar in PlayerState changes only in Buy.
    /// </summary>
    private AvatarState _temporaryAvatarData;

    private List<AVM_ItemCell> _itemCells;
    private List<AVM_DyeCell> _dyeCells;

    private Dictionary<string, Sprite> _thumbnailCache;

    /// <summary>
    /// Maps each tab to the index of its selected item cell, and _selectedDyes does the same for
    /// dye cells; both are emptied on Close.
    /// </summary>
    public Dictionary<AvatarMenu.AvatarMenuTab, int> _selectedItems;
    public Dictionary<AvatarMenu.AvatarMenuTab, int> _selectedDyes;

    private string _oldNickname;
    private bool _hasNicknameChanged;
    private bool _hasAvatarChanged;
    /// <summary>
    /// Fetches this menu's instance from MenuController using the prefab path that BaseMenu derives
    /// for the type.
    /// </summary>
    public static AvatarMenu Create()
    {
        return MenuController.Instance.GetMenuObject<AvatarMenu>(
            BaseMenu.GetPrefabPath<AvatarMenu>(),
            true
        );
    }

    protected override void Init()
    {
        // Order matters: the cell lists must exist before InstantiateCells, because CreateItemCell
        // and CreateDyeCell append to them and use the list count as each cell's index.
        base.Init();
        SetHudElementsToHide(
            HudElement.LowerHalf,
            HudElement.RightSide,
            HudElement.LeftSide,
            HudElement.Settings,
            HudElement.LevelStar
        );

        _thumbnailCache = new Dictionary<string, Sprite>();
        _itemCells = new List<AVM_ItemCell>();
        _dyeCells = new List<AVM_DyeCell>();
        CreateTemporaryAvatarData();

        _selectedDyes = new Dictionary<AvatarMenu.AvatarMenuTab, int>(); 
        _selectedItems = new Dictionary<AvatarMenu.AvatarMenuTab, int>();

        InstantiateCells();
        InstantiatePurchaseGlow();
    }

    /// <summary>
    /// Places one glow object at the anchor's origin, registers it under OMK_PURCHASE_GLOW for
    /// ShowPurchaseGlow to find, and leaves it inactive until a purchase.
    /// </summary>
    private void InstantiatePurchaseGlow()
    {
        var glow = Instantiate(_purchaseGlowPrefab);
        var anchor = _objectMap.Get<Transform>(OMK_GLOW_ANCHOR);

        glow.transform.SetParent(anchor, false);
        glow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        _objectMap.SetObject(OMK_PURCHASE_GLOW, glow);

        glow.SetActive(false);
    }

    /// <summary>
    /// Builds the cell pools once, so tab switches only reuse cells. The item pool is the largest
    /// category plus 10: with 12 skins, 20 outfits, 24 hairs and 8 eyes it holds 34 cells. The dye
    /// pool is sized the same way from the hair and eye dye sets.
    /// </summary>
    private void InstantiateCells()
    {
        var skinProfiles = this.LoadSkinProfiles();
        var outfitProfiles = this.LoadOutfitProfiles();
        var hairProfiles = this.LoadHairProfiles();
        var eyeProfiles = this.LoadEyeProfiles();

        int itemCellsRequired = Mathf.Max(
            skinProfiles.Length,
            outfitProfiles.Length,
            hairProfiles.Length,
            eyeProfiles.Length
        );
        itemCellsRequired += 10;

        for (int i = 0; i < itemCellsRequired; i++)
        {
            var cell = this.CreateItemCell();
            cell.Deactivate();
        }

        var hairDyes = this.LoadDyeProfiles(DyeUsageLocation.Hair);
        var eyeDyes = this.LoadDyeProfiles(DyeUsageLocation.Eyes);
        itemCellsRequired = Mathf.Max(
            hairDyes.Length,
            eyeDyes.Length
        );
        itemCellsRequired += 10; // extra cells

        for (int i = 0; i < itemCellsRequired; i++)
        {
            var cell = this.CreateDyeCell();
            cell.Deactivate();
        }
    }

    /// <summary>
    /// Clones the saved avatar into a fresh working copy and shows it in the preview, dropping any
    /// unsaved choices from before.
    /// </summary>
    private void CreateTemporaryAvatarData()
    {
        _temporaryAvatarData = new AvatarState();
        _temporaryAvatarData.Clone(PlayerState.Instance.Avatar);
        AvatarManager.Instance.SetAvatarMenuAppearance(_temporaryAvatarData);
    }

    #region EventListeners

    /// <summary>
    /// Appearance changes reach the menu only through these bus messages; the cell selection
    /// callbacks just record indices. Ending an edit in the nickname field sends its text to
    /// ConfirmNicknameChange.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        subscribe<AvatarPartChanged>(
            EventManager.EventBus.Receive<AvatarPartChanged>(),
            apc =>
            {
                HandleAvatarPartChanged(apc);
            }
        );

        subscribe<AvatarPartColorChanged>(
            EventManager.EventBus.Receive<AvatarPartColorChanged>(),
            apcc =>
            {
                HandleAvatarPartColorChanged(apcc);
            }
        );

        subscribe<AvatarSkinColorChanged>(
            EventManager.EventBus.Receive<AvatarSkinColorChanged>(),
            ascc =>
            {
                HandleAvatarSkinColorChanged(ascc);
            }
        );

        subscribe<string>(
            _objectMap.Get<InputField>(OMK_NICKNAME_INPUT).OnEndEditAsObservable(),
            ConfirmNicknameChange
        );
    }
    #endregion

    public override void Open()
    {
        base.Open();

        // Each opening starts again from the saved avatar and nickname, so previews not bought in
        // an earlier visit are lost.
        CreateTemporaryAvatarData();

        _oldNickname = PlayerState.Instance.Nickname;
        _hasAvatarChanged = false;
        _hasNicknameChanged = false;
        _objectMap.Get<InputField>(OMK_NICKNAME_INPUT).text = _oldNickname;
        HideTooltip(true);
        // If the tab was already Body, the setter does not rebuild, so SwitchTab is called
        // directly to make sure the cells are filled.
        CurrentTab = AvatarMenu.AvatarMenuTab.Body;
        SwitchTab();
        RefreshCost();
    }

    public override void Close()
    {
        HideTooltip(true);
        _selectedDyes.Clear();
        _selectedItems.Clear();

        base.Close();
    }

    #region Toggles

    /// <summary>
    /// Toggle handlers react only to the toggle turning on; the off event of the tab being left is
    /// ignored.
    /// </summary>
    public void ToggleBodyTab(bool isOn)
    {
        if (isOn)
        {
            CurrentTab = AvatarMenu.AvatarMenuTab.Body;
        }
    }

    public void ToggleOutfitTab(bool isOn)
    {
        if (isOn)
        {
            CurrentTab = AvatarMenu.AvatarMenuTab.Outfit;
        }
    }

    public void ToggleHairTab(bool isOn)
    {
        if (isOn)
        {
            CurrentTab = AvatarMenu.AvatarMenuTab.Hair;
        }
    }

    public void ToggleEyesTab(bool isOn)
    {
        if (isOn)
        {
            CurrentTab = AvatarMenu.AvatarMenuTab.Eyes;
        }
    }

    #endregion

    private void RefreshCurrentTab()
    {
        SwitchTab();
    }

    /// <summary>
    /// Scrolls the list to the top (1 is the top for a vertical normalized position), drops locked
    /// choices from the working copy, hides every cell and starts the loader for the current tab.
    /// The loaders run as UniRx micro coroutines on the MainThreadDispatcher, so each one checks
    /// CurrentTab itself and stops once another tab is chosen. For Invalid, no loader starts and
    /// only the tab graphics update.
    /// </summary>
    public void SwitchTab()
    {
        var scrollRect = _objectMap.Get<ScrollRect>(OMK_ITEM_CELL_SCROLL_RECT);
        scrollRect.verticalNormalizedPosition = 1.0f;

        this.ResetSelectedPartsIfLocked();
        this.ClearAllItemCells();
        this.ClearAllDyeCells();
        _logger.D("Setting {0} tab.", CurrentTab);

        switch(CurrentTab)
        {
            case AvatarMenu.AvatarMenuTab.Body:
                MainThreadDispatcher.StartUpdateMicroCoroutine(
                    this.LoadBodyTab()
                );
                break;
            case AvatarMenu.AvatarMenuTab.Outfit:
                MainThreadDispatcher.StartUpdateMicroCoroutine(
                    this.LoadOutfitTab()
                );
                break;
            case AvatarMenu.AvatarMenuTab.Hair:
                MainThreadDispatcher.StartUpdateMicroCoroutine(
                    this.LoadHairTab()
                );
                break;
            case AvatarMenu.AvatarMenuTab.Eyes:
                MainThreadDispatcher.StartUpdateMicroCoroutine(
                    this.LoadEyesTab()
                );
                break;
        }

        this.RefreshTabGraphics();
    }

    /// <summary>
    /// Turns on the "Selected" image only inside the current tab's object map, found under keys
    /// such as "TabHair".
    /// </summary>
    private void RefreshTabGraphics()
    {
        var tabMap = _objectMap.Get<ObjectMap>(
            string.Format(OMK_TAB_FORMAT, AvatarMenu.AvatarMenuTab.Body)
        );
        tabMap.Get<Image>(OMK_TAB_ACTIVE).enabled = CurrentTab == AvatarMenu.AvatarMenuTab.Body;

        tabMap = _objectMap.Get<ObjectMap>(
            string.Format(OMK_TAB_FORMAT, AvatarMenu.AvatarMenuTab.Outfit)
        );
        tabMap.Get<Image>(OMK_TAB_ACTIVE).enabled = CurrentTab == AvatarMenu.AvatarMenuTab.Outfit;

        tabMap = _objectMap.Get<ObjectMap>(
            string.Format(OMK_TAB_FORMAT, AvatarMenu.AvatarMenuTab.Hair)
        );
        tabMap.Get<Image>(OMK_TAB_ACTIVE).enabled = CurrentTab == AvatarMenu.AvatarMenuTab.Hair;

        tabMap = _objectMap.Get<ObjectMap>(
            string.Format(OMK_TAB_FORMAT, AvatarMenu.AvatarMenuTab.Eyes)
        );
        tabMap.Get<Image>(OMK_TAB_ACTIVE).enabled = CurrentTab == AvatarMenu.AvatarMenuTab.Eyes;
    }

    /// <summary>
    /// Orders skins by unlock level, then by the last three digits of the profile id: level 2 with
    /// id 5003 gives key 2003 and sorts after level 1 with id 1999 (key 1999). The key stops
    /// separating levels if those digits reach 1000 or more.
    /// </summary>
    private IEnumerator LoadBodyTab()
    {
        var skinColors = this.LoadSkinProfiles();
        
        var sorted = skinColors.ToList();
        sorted.Sort(
            (AvatarSkinProfile a, AvatarSkinProfile b) => {
                return (a.LevelUnlock * 1000 + a.ProfileId % 1000).CompareTo(b.LevelUnlock * 1000 + b.ProfileId % 1000);
            }
        );
        skinColors = sorted.ToArray();

        // Skins have no colours, so the dye bar is hidden on this tab.
        _objectMap.Get(OMK_DYE_BAR).SetActive(false);
        for (int i = 0; i < skinColors.Length; i++)
        {
            // Stops filling if the player has moved to another tab during an earlier frame of this
            // loader.
            if (CurrentTab != AvatarMenu.AvatarMenuTab.Body)
            {
                yield break;
            }

            // The modulo leaves i unchanged, since i is always below the array length.
            var part = skinColors[i % skinColors.Length];
            var cell = this.LoadItemCell(i);

            cell.Activate();
            cell.SetSkin(part);
            // The cell matching the working copy's skin is recorded as selected, marked with
            // MuteOnce and switched on, and the cost is refreshed.
            if (_temporaryAvatarData.Skin.ProfileId == part.ProfileId)
            {
                _selectedItems[CurrentTab] = i;
                cell.MuteOnce();
                cell.GetComponent<Toggle>().isOn = true;
                this.RefreshCost();
            }

            // i % 1 is always 0, so the loader yields after every cell and fills one cell per
            // frame.
            if (i % 1 == 0 || i == skinColors.Length - 1)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Same pattern as the body tab, but outfits are sorted only by unlock level; List.Sort is not
    /// stable, so the order of equal levels is not fixed.
    /// </summary>
    private IEnumerator LoadOutfitTab()
    {
        var profiles = this.LoadOutfitProfiles();
        var sorted = profiles.ToList();
        sorted.Sort(
            (AvatarPartProfile a, AvatarPartProfile b) => {
                return a.LevelUnlock.CompareTo(b.LevelUnlock);
            }
        );
        profiles = sorted.ToArray();

        _objectMap.Get(OMK_DYE_BAR).SetActive(false);
        int count = profiles.Length;
        for (int i = 0; i < count; i++)
        {
            if (CurrentTab != AvatarMenu.AvatarMenuTab.Outfit)
            {
                yield break;
            }

            var profile = profiles[i % profiles.Length];
            var cell = this.LoadItemCell(i);

            cell.Activate();
            cell.SetProfile(profile);
            if (_temporaryAvatarData.Outfit.ProfileId == profile.ProfileId)
            {
                _selectedItems[CurrentTab] = i;
                cell.MuteOnce();
                cell.GetComponent<Toggle>().isOn = true;
                this.RefreshCost();
            }

            if (i % 1 == 0 || i == profiles.Length - 1)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Fills every dye cell in the first step without yielding, and only then the item cells, one
    /// per frame. Item thumbnails are tinted with the working copy's hair colour so they preview
    /// the chosen dye.
    /// </summary>
    private IEnumerator LoadHairTab()
    {
        var itemProfiles = this.LoadHairProfiles();
        var sorted = itemProfiles.ToList();
        sorted.Sort(
            (AvatarPartProfile a, AvatarPartProfile b) => {
                return a.LevelUnlock.CompareTo(b.LevelUnlock);
            }
        );
        itemProfiles = sorted.ToArray();

        var dyeProfiles = this.LoadDyeProfiles(DyeUsageLocation.Hair);
        _objectMap.Get(OMK_DYE_BAR).SetActive(true);
        // Anchors the dye row for this count before its cells are shown.
        this.AdjustDyeContainer(dyeProfiles.Length);

        for (int i = 0; i < dyeProfiles.Length; i++)
        {
            var profile = dyeProfiles[i % dyeProfiles.Length];
            var cell = this.LoadDyeCell(i);

            cell.Activate();
            cell.SetProfile(AvatarPartType.Hair, profile);
            if (_temporaryAvatarData.HairColor.ProfileId == profile.ProfileId)
            {
                _selectedDyes[CurrentTab] = i;
                cell.MuteOnce();
                cell.GetComponent<Toggle>().isOn = true;
                RefreshCost();
            }
        }

        int count = itemProfiles.Length;
        for (int i = 0; i < count; i++)
        {
            if (CurrentTab != AvatarMenu.AvatarMenuTab.Hair)
            {
                yield break;
            }

            var profile = itemProfiles[i % itemProfiles.Length];
            var cell = this.LoadItemCell(i);

            cell.Activate();

            cell.SetTint(_temporaryAvatarData.HairColor.Color);

            cell.SetProfile(profile);
            if (_temporaryAvatarData.Hair.ProfileId == profile.ProfileId)
            {
                _selectedItems[CurrentTab] = i;
                cell.MuteOnce();
                cell.GetComponent<Toggle>().isOn = true;
                this.RefreshCost();
            }

            if (i % 1 == 0 || i == itemProfiles.Length - 1)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Mirrors the hair tab using eye dyes and the eye colour; here each cell is tinted and given
    /// its profile before it is activated.
    /// </summary>
    private IEnumerator LoadEyesTab()
    {
        var itemProfiles = this.LoadEyeProfiles();
        var sorted = itemProfiles.ToList();
        sorted.Sort(
            (AvatarPartProfile a, AvatarPartProfile b) => {
                return a.LevelUnlock.CompareTo(b.LevelUnlock);
            }
        );
        itemProfiles = sorted.ToArray();

        var dyeProfiles = this.LoadDyeProfiles(DyeUsageLocation.Eyes);
        _objectMap.Get(OMK_DYE_BAR).SetActive(true);
        this.AdjustDyeContainer(dyeProfiles.Length);

        for (int i = 0; i < dyeProfiles.Length; i++)
        {
            var profile = dyeProfiles[i % dyeProfiles.Length];
            var cell = this.LoadDyeCell(i);

            cell.Activate();
            cell.SetProfile(AvatarPartType.Eyes, profile);
            if (_temporaryAvatarData.EyeColor.ProfileId == profile.ProfileId)
            {
                _selectedDyes[CurrentTab] = i;
                cell.MuteOnce();
                cell.GetComponent<Toggle>().isOn = true;
                this.RefreshCost();
            }
        }

        int count = itemProfiles.Length;
        for (int i = 0; i < count; i++)
        {
            if (CurrentTab != AvatarMenu.AvatarMenuTab.Eyes)
            {
                yield break;
            }

            var profile = itemProfiles[i % itemProfiles.Length];
            var cell = this.LoadItemCell(i);

            cell.SetTint(_temporaryAvatarData.EyeColor.Color);
            cell.SetProfile(profile);
            cell.Activate();

            if (_temporaryAvatarData.Eyes.ProfileId == profile.ProfileId)
            {
                _selectedItems[CurrentTab] = i;
                cell.MuteOnce();
                cell.GetComponent<Toggle>().isOn = true;
                this.RefreshCost();
            }

            if (i % 1 == 0 || i == itemProfiles.Length - 1)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// More than MAX_DYES_BEFORE_ADJUST dyes (for example 8) pins the container's left edge to the
    /// middle-left of its parent, so the row extends to the right; 6 or fewer keeps it centred on
    /// its parent.
    /// </summary>
    private void AdjustDyeContainer(int amount)
    {
        var container = _objectMap.Get<RectTransform>(OMK_DYE_CONTAINER);

        if (amount > MAX_DYES_BEFORE_ADJUST)
        {
            container.anchorMax = new Vector2(0f, 0.5f);
            container.anchorMin = new Vector2(0f, 0.5f);
            container.pivot = new Vector2(0f, 0.5f);
            container.anchoredPosition = new Vector2(0f, 0f);
        }
        else
        {
            container.anchorMax = new Vector2(0.5f, 0.5f);
            container.anchorMin = new Vector2(0.5f, 0.5f);
            container.pivot = new Vector2(0.5f, 0.5f);
            container.anchoredPosition = new Vector2(0f, 0f);
        }
    }

    /// <summary>
    /// Each loader filters all part profiles by type on every call, with no caching, and returns
    /// them in GameProfile's order; the tab loaders sort them afterwards.
    /// </summary>
    private AvatarPartProfile[] LoadHairProfiles()
    {
        return ApplicationController
            .Instance
            .GameProfile
            .GetAllProfiles<AvatarPartProfile>()
            .Where(x => x.Type == AvatarPartType.Hair)
            .ToArray();
    }

    private AvatarPartProfile[] LoadOutfitProfiles()
    {
        return ApplicationController
            .Instance
            .GameProfile
            .GetAllProfiles<AvatarPartProfile>()
            .Where(x => x.Type == AvatarPartType.Outfit)
            .ToArray();
    }

    private AvatarPartProfile[] LoadEyeProfiles()
    {
        return ApplicationController
            .Instance
            .GameProfile
            .GetAllProfiles<AvatarPartProfile>()
            .Where(x => x.Type == AvatarPartType.Eyes)
            .ToArray();
    }

    private AvatarSkinProfile[] LoadSkinProfiles()
    {
        return ApplicationController
            .Instance
            .GameProfile
            .GetAllProfiles<AvatarSkinProfile>()
            .ToArray();
    }

    /// <summary>
    /// Keeps every dye whose UsedIn list contains the given location, so one dye can appear on both
    /// the hair and eye tabs.
    /// </summary>
    private DyeProductProfile[] LoadDyeProfiles(DyeUsageLocation usageFilter)
    {
        return ApplicationController
            .Instance
            .GameProfile
            .GetAllProfiles<DyeProductProfile>()
            .Where(x => x.UsedIn.Contains(usageFilter))
            .ToArray();
    }

    /// <summary>
    /// A cell's index is its position in _itemCells, which is the value HandleItemSelected
    /// receives. All item cells share the container's ToggleGroup, so switching one on switches the
    /// others off. Long taps show the locked tooltip, and cancelling one hides it.
    /// </summary>
    private AVM_ItemCell CreateItemCell()
    {
        var go = GameObject.Instantiate(_itemCellPrefab);
        var cell = go.GetComponent<AVM_ItemCell>();
        int cellIndex = _itemCells.Count;
        _itemCells.Add(cell);

        var container = _objectMap.Get<Transform>(OMK_ITEM_CONTAINER);
        cell.transform.SetParent(container, false);
        cell.ParentMenu = this;

        cell.SetToggleGroup(
            _objectMap.Get<ToggleGroup>(OMK_ITEM_CONTAINER)
        );
        cell.SetIndex(cellIndex);
        cell.SetSelectedCallback(HandleItemSelected);
        cell.SetLongTapCallback(ShowTooltip);
        cell.SetCancelLongTapCallback(HideTooltip);

        return cell;
    }

    /// <summary>
    /// Like CreateItemCell, but dye cells have no parent-menu link or tooltip callbacks.
    /// </summary>
    private AVM_DyeCell CreateDyeCell()
    {
        var go = GameObject.Instantiate(_dyeCellPrefab);
        var cell = go.GetComponent<AVM_DyeCell>();
        int cellIndex = _dyeCells.Count;
        _dyeCells.Add(cell);

        var container = _objectMap.Get<Transform>(OMK_DYE_CONTAINER);
        cell.transform.SetParent(container, false);

        cell.SetToggleGroup(_objectMap.Get<ToggleGroup>(OMK_DYE_CONTAINER));
        cell.SetIndex(cellIndex);
        cell.SetSelectedCallback(HandleDyeSelected);

        return cell;
    }

    /// <summary>
    /// Returns null when the index is past the pool; callers rely on the pool being larger than any
    /// category.
    /// </summary>
    private AVM_ItemCell LoadItemCell(int i)
    {
        if (i >= _itemCells.Count)
        {
            return null;
        }
        
        return _itemCells[i];
    }

    private AVM_DyeCell LoadDyeCell(int i)
    {
        if (i >= _dyeCells.Count)
        {
            return null;
        }

        return _dyeCells[i];
    }

    private void ClearAllItemCells()
    {
        _itemCells.ForEach(x => {
            x.Deactivate();
        });
    }

    private void ClearAllDyeCells()
    {
        _dyeCells.ForEach(x => {
            x.Deactivate();
        });
    }

    /// <summary>
    /// Tints every pooled item cell, active or not. Cells 0 to 11 are tinted in the first step,
    /// since the yield starts only when i exceeds 10, and each later cell takes one more frame.
    /// </summary>
    private IEnumerator ChangeItemsTint(Color tint)
    {
        for (int i = 0; i < _itemCells.Count; i++)
        {
            var item = _itemCells[i];
            item.SetTint(tint);
            if (i > 10)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Body parts are ignored because skin changes arrive as AvatarSkinColorChanged; the other part
    /// types replace the matching slot in the working copy before the preview and cost are
    /// refreshed.
    /// </summary>
    private void HandleAvatarPartChanged(AvatarPartChanged @event)
    {
        switch(@event.Part.Type)
        {
            case AvatarPartType.Body: break;
            case AvatarPartType.Outfit: 
                _temporaryAvatarData.Outfit = @event.Part;
                break;
            case AvatarPartType.Hair: 
                _temporaryAvatarData.Hair = @event.Part;
                break;
            case AvatarPartType.Eyes: 
                _temporaryAvatarData.Eyes = @event.Part;
                break;
        }

        AvatarManager.Instance.SetAvatarMenuAppearance(_temporaryAvatarData);

        this.RefreshCost();
    }

    private void HandleAvatarPartColorChanged(AvatarPartColorChanged @event)
    {
        switch(@event.PartType)
        {
            case AvatarPartType.Body: break;
            case AvatarPartType.Outfit: break;
            // Hair and eye dyes also retint all item cells, so thumbnails on the open tab follow
            // the chosen colour.
            case AvatarPartType.Hair: 
                _temporaryAvatarData.HairColor = @event.Dye;

                MainThreadDispatcher.StartUpdateMicroCoroutine(
                    ChangeItemsTint(@event.Dye.Color)
                );
                break;
            case AvatarPartType.Eyes: 
                _temporaryAvatarData.EyeColor = @event.Dye;

                MainThreadDispatcher.StartUpdateMicroCoroutine(
                    ChangeItemsTint(@event.Dye.Color)
                );
                break;
        }

        // Body and outfit colour events change no data, but the preview and cost are still
        // refreshed.
        AvatarManager.Instance.SetAvatarMenuAppearance(_temporaryAvatarData);

        this.RefreshCost();
    }

    private void HandleAvatarSkinColorChanged(AvatarSkinColorChanged @event)
    {
        _temporaryAvatarData.Skin = @event.Skin;
        AvatarManager.Instance.SetAvatarMenuAppearance(_temporaryAvatarData);

        this.RefreshCost();
    }

    /// <summary>
    /// Both selection handlers only store the cell index under the current tab; the actual
    /// appearance change comes through the bus events.
    /// </summary>
    private void HandleDyeSelected(int index)
    {
        _selectedDyes[CurrentTab] = index;
    }

    private void HandleItemSelected(int index)
    {
        _selectedItems[CurrentTab] = index;
    }

    /// <summary>
    /// Sums both currencies over CombinedCost, counting null entries as 0; for example entries of
    /// (soft 100, hard 0), null and (soft 50, hard 5) show 150 soft and 5 hard.
    /// </summary>
    private void RefreshCost()
    {
        // refresh price
        var softCost = _temporaryAvatarData.CombinedCost().Sum(x => x == null ? 0 : x.soft);
        var hardCost = _temporaryAvatarData.CombinedCost().Sum(x => x == null ? 0 : x.hard);
        _objectMap.Get<Text>(OMK_LABEL_COST_SOFT).text = softCost.ToString();
        _objectMap.Get<Text>(OMK_LABEL_COST_HARD).text = hardCost.ToString();

        // check if locked
        _objectMap.Get<Button>(OMK_BUTTON_CONFIRM).interactable = !_temporaryAvatarData.IsLocked;

        // While the working copy is locked, the lock marker shows and the confirm button cannot be
        // pressed.
        _objectMap.Get(OMK_COST_LOCK).SetActive(
            _temporaryAvatarData.IsLocked
        );

        // The confirm button is shown only when nothing is locked and AvatarManager reports at
        // least one difference from the saved avatar.
        var avatarChanges = AvatarManager.Instance.GetAvatarChanges(_temporaryAvatarData);

        _hasAvatarChanged = avatarChanges.Count > 0;

        _objectMap.Get(OMK_BUTTON_CONFIRM).SetActive(
            (!_temporaryAvatarData.IsLocked) &&
            (_hasAvatarChanged)
        );
    }

    private bool ValidateNickname(string nickname)
    {
        // Lengths 3 through 29 pass; "ab" and a 30-character name both fail.
        return nickname.Length >= 3 && nickname.Length < 30;
    }

    /// <summary>
    /// An invalid name puts the last accepted name back into the field and saves nothing; a valid
    /// one is sent to AvatarManager and becomes the value to restore next time.
    /// </summary>
    public void ConfirmNicknameChange(string newNickname)
    {
        bool validated = ValidateNickname(newNickname);
        if (!validated)
        {
            _objectMap.Get<InputField>(OMK_NICKNAME_INPUT).text = _oldNickname;
            return;
        }

        AvatarManager.Instance.SetPlayerNickname(newNickname);
        _oldNickname = newNickname;
    }

    /// <summary>
    /// Replaces every skin, part or dye that PlayerState reports as locked with the one from the
    /// saved avatar. Because SwitchTab calls this, a locked item previewed on one tab is dropped
    /// when the player changes tab.
    /// </summary>
    private void ResetSelectedPartsIfLocked()
    {
        var avatar = PlayerState.Instance.Avatar;

        // skin
        if (PlayerState.Instance.Resources.IsAvatarSkinLocked(_temporaryAvatarData.Skin.ProfileId))
        {
            _temporaryAvatarData.Skin = avatar.Skin;
        }

        // outfit
        if (PlayerState.Instance.Resources.IsAvatarPartLocked(_temporaryAvatarData.Outfit.ProfileId))
        {
            _temporaryAvatarData.Outfit = avatar.Outfit;
        }

        // hair
        if (PlayerState.Instance.Resources.IsAvatarPartLocked(_temporaryAvatarData.Hair.ProfileId))
        {
            _temporaryAvatarData.Hair = avatar.Hair;
        }

        //  eyes
        if (PlayerState.Instance.Resources.IsAvatarPartLocked(_temporaryAvatarData.Eyes.ProfileId))
        {
            _temporaryAvatarData.Eyes = avatar.Eyes;
        }

        // hair color
        if (PlayerState.Instance.Resources.IsDyeLocked(_temporaryAvatarData.HairColor.ProfileId))
        {
            _temporaryAvatarData.HairColor = avatar.HairColor;
        }

        // eye color
        if (PlayerState.Instance.Resources.IsDyeLocked(_temporaryAvatarData.EyeColor.ProfileId))
        {
            _temporaryAvatarData.EyeColor = avatar.EyeColor;
        }

        AvatarManager.Instance.SetAvatarMenuAppearance(_temporaryAvatarData);
        RefreshCost();
    }

    public void Confirm()
    {
        this.TryBuy();
    }

    /// <summary>
    /// Hard currency is checked first; a shortage opens the in-app purchase menu and ends the
    /// attempt. A soft shortage opens the cash-flow menu, whose callback runs TryBuy again, so both
    /// checks repeat after the player converts currency.
    /// </summary>
    private void TryBuy()
    {
        int hardCost = _temporaryAvatarData.CombinedCost().Sum(x => x == null ? 0 : x.hard);
        var hardResult = CashFlowController.Instance.CheckIfEnoughHardCurrency(hardCost);
        if (!hardResult.HasEnough)
        {
            CashFlowController.Instance.OpenIAPMenu(hardResult);
            return;
        }

        int softCost = _temporaryAvatarData.CombinedCost().Sum(x => x == null ? 0 : x.soft);
        var softResult = CashFlowController.Instance.CheckIfEnoughSoftCurrency(
            softCost,
            ConversionReason.AvatarAppearanceChange
        );

        if (!softResult.HasEnough)
        {
            CashFlowController.Instance.OpenGenericCashFlowMenu(
                softResult,
                GenericCashFlowMenuStringData.SoftCurrency,
                null,
                () => {
                    this.TryBuy();
                }
            );

            return;
        }

        Buy();
    }

    private void Buy()
    {
        // Costs are summed again here rather than passed in, so they match the working copy at the
        // moment of purchase.
        int hardCost = _temporaryAvatarData.CombinedCost().Sum(x => x == null ? 0 : x.hard);
        int softCost = _temporaryAvatarData.CombinedCost().Sum(x => x == null ? 0 : x.soft);

        var finalCost = new ResourceDictionary(
            soft: softCost,
            hard: hardCost
        );

        // TakeIfPossible returning false leaves the avatar unsaved; the cost display is refreshed
        // so the player can change the selection.
        var paid = PlayerState.Instance.Manager.TakeIfPossible(finalCost);
        // let them correct themselves if they have less then the current cost
        if (!paid)
        {
            RefreshCost();
            return;
        }

        // After saving, the tab is rebuilt and the cost refreshed against the new saved avatar
        // before the sound and glow play.
        AvatarManager.Instance.SetPlayerAvatar(_temporaryAvatarData);
        RefreshCurrentTab();
        RefreshCost();

        SoundController.Instance.PlayGlobalSFX("LevelObjectBoughtSoft");
        ShowPurchaseGlow();
    }

    private void ShowPurchaseGlow()
    {
        // Activates the glow on first use; resetting the trigger first clears any trigger still
        // pending from an earlier purchase before it is set again.
        var animator = _objectMap.Get<Animator>(OMK_PURCHASE_GLOW);
        if(!animator.gameObject.activeInHierarchy)
        {
            animator.gameObject.SetActive(true);
        }

        animator.ResetTrigger("explode");
        animator.SetTrigger("explode");
    }
    #region Tooltip

    /// <summary>
    /// A part profile takes priority over a skin profile; a cell with neither shows no tooltip.
    /// </summary>
    public void ShowTooltip(AVM_ItemCell cell)
    {
        if (cell.Profile != null)
        {
            _objectMap.Get<AVM_TooltipLocked>(OMK_TOOLTIP_LOCKED).Show(
                cell.Profile,
                cell.transform
            );
        }
        else if (cell.SkinProfile != null)
        {
            _objectMap.Get<AVM_TooltipLocked>(OMK_TOOLTIP_LOCKED).Show(
                cell.SkinProfile,
                cell.transform
            );
        }
    }

    /// <summary>
    /// Parameterless form matching the cancel-long-tap callback; it hides the tooltip without
    /// disabling it.
    /// </summary>
    public void HideTooltip()
    {
        this.HideTooltip(false);
    }

    /// <summary>
    /// True calls Disable on the tooltip, which Open and Close use; false calls Hide.
    /// </summary>
    public void HideTooltip(bool disable)
    {
        if (disable)
        {
            _objectMap.Get<AVM_TooltipLocked>(OMK_TOOLTIP_LOCKED).Disable();
        }
        else
        {
            _objectMap.Get<AVM_TooltipLocked>(OMK_TOOLTIP_LOCKED).Hide();
        }
    }
    #endregion

    #region Thumbnail Cache

    /// <summary>
    /// Builds a key from the profile id and the tint's RGBA hex, for example "42-FFFFFFFF" for id
    /// 42 in opaque white. It returns true only on an in-memory hit, and false otherwise even when
    /// cachedSprite is filled from disk or freshly generated.
    /// </summary>
    public bool CheckThumbnailCache(int profileId, Color tint, out Sprite cachedSprite)
    {
        bool keepInMemory = true;

        var cacheKey = string.Format(
            "{0}-{1}",
            profileId,
            ColorUtility.ToHtmlStringRGBA(tint)
        );

        // check in memory
        if (_thumbnailCache.ContainsKey(cacheKey))
        {
            cachedSprite = _thumbnailCache[cacheKey];
            return true;
        }

        // The id is looked up as an AvatarPartProfile, and its type decides which source is used
        // below.
        var profile = ApplicationController.Instance.GameProfile.GetProfile<AvatarPartProfile>(
            profileId
        );

        // check disk:
        if (profile.Type == AvatarPartType.Outfit)
        {
            // Outfit icons come straight from IconMap every time and are kept neither on disk nor
            // in the memory cache.
            cachedSprite = IconMap.Instance.GetAvatarPartIcon(profile, tint);
            keepInMemory = false;
        }
        else if (AvatarThumbnailGenerator.ThumbnailExistsOnDisk(cacheKey))
        {
            Texture2D tex = AvatarThumbnailGenerator.LoadThumbnailFromDisk(cacheKey);
            // Wraps the stored texture in a sprite covering the whole texture, with a centred
            // pivot and 100 pixels per unit.
            cachedSprite = Sprite.Create(
                tex,
                new Rect(0.0f, 0.0f, tex.width, tex.height),
                new Vector2(0.5f, 0.5f),
                100.0f
            );
        }
        else
        {
            // With no file on disk, the icon is generated and its texture saved under the same
            // key, so later calls can load it from disk.
            cachedSprite = IconMap.Instance.GetAvatarPartIcon(profile, tint);
            AvatarThumbnailGenerator.SaveThumbnailToDisk(cacheKey, cachedSprite.texture);
        }

        // Disk-loaded and generated sprites are stored in memory so the next call with the same
        // key returns true.
        if (cachedSprite != null && keepInMemory)
        {
            _thumbnailCache[cacheKey] = cachedSprite;
        }
        return false;
    }
    #endregion
}
