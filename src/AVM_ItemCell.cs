/*
 * Displays one avatar item or skin-colour choice in a toggle group, with its price tag, lock
 * overlay, selected background and thumbnail. A cell holds either a part profile or a skin
 * profile: SetProfile and SetSkin each clear the other, and the refresh and selection code
 * branches on which one is set. Taps arrive through TooltipTriggerEvent, which unmutes the cell
 * and flips the toggle. Selecting publishes AvatarPartChanged or AvatarSkinColorChanged, plays a
 * click sound and passes Index to the callback. Long-press and its cancel are forwarded to
 * callbacks that drive the locked tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Avatar Menu's item cell.
/// </summary>
public class AVM_ItemCell : Cheftown2.SubscribingMonoBehaviour
{
    #region Object Map Keys
    private const string OMK_BG_DEFAULT = "BackgroundDefault";
    private const string OMK_BG_SELECTED = "BackgroundSelected";

    private const string OMK_OVERLAY_LOCKED = "OverlayLocked";

    private const string OMK_PRICE_TAG = "PriceTag";
    private const string OMK_LABEL_PRICE = "LabelPrice";
    private const string OMK_ICON_PRICE = "IconPrice";
    private const string OMK_LABEL_LOCKED = "LabelLocked";
    private const string OMK_ICON_LOCKED = "IconLocked";

    private const string OMK_THUMB_SKIN_CONTAINER = "ThumbSkinContainer";
    private const string OMK_ICON_SKIN = "IconSkin";
    private const string OMK_ICON_ITEM = "IconItem";

    private const string OMK_BAR_COST = "BarCost";
    #endregion

    #region Sprite Map Keys
    private const string SMK_LOCKPAD = "Locked";
    private const string SMK_QUESTREWARD = "Quest";
    #endregion

    public int Index { get; protected set; }
    public AvatarPartProfile Profile { get { return _profile; } }
    public AvatarSkinProfile SkinProfile { get { return _skinProfile; } }
    public bool IsSelected { get { return _toggle.isOn; } }

    private SpriteMap _spriteMap;
    private ObjectMap _objectMap;
    private Toggle _toggle;
    private TooltipTriggerEvent _tooltipTriggerEvent;
    private Action<int> _callback;
    private UnityEngine.Events.UnityAction<AVM_ItemCell> _longtapCallback;
    private UnityEngine.Events.UnityAction _cancelLongtapCallback;
    private AvatarPartProfile _profile;
    private AvatarSkinProfile _skinProfile;
    /// <summary>
    /// Part of the thumbnail cache key together with the profile id; Awake sets it to white.
    /// </summary>
    private Color _tint;
    /// <summary>
    /// Must be assigned before a part profile is shown, because GetItemIcon reads thumbnails from
    /// it.
    /// </summary>
    public AvatarMenu ParentMenu;
    private bool _isLocked;
    private bool _bought;

    private bool _isMuted;
    private int _unmuteCount;
    private int _muteCount;


    void Awake()
    {
        _tint = Color.white;
        _objectMap = GetComponent<ObjectMap>();
        // The sprite map on the lock icon supplies both the padlock and the quest-reward sprites.
        _spriteMap = _objectMap.Get<SpriteMap>(OMK_ICON_LOCKED);

        // Get Toggle component, its static across all avatar item cells.
        _toggle = GetComponent<Toggle>();
        _tooltipTriggerEvent = GetComponent<TooltipTriggerEvent>();
        _tooltipTriggerEvent.onNormalClick.RemoveAllListeners();
        // A tap first clears any pending mute, so a player's tap always sends the event and the
        // callback. It then flips the toggle, which inside a toggle group moves the selection
        // here.
        _tooltipTriggerEvent.onNormalClick.AddListener(() =>
        {
            Unmute();
            _toggle.isOn = !_toggle.isOn;
        });
        Index = -1;
    }

    public void SetToggleGroup(ToggleGroup group)
    {
        _toggle.group = group;
        _toggle.onValueChanged.RemoveAllListeners();
        _toggle.onValueChanged.AddListener(HandleSelected);
    }

    public void SetProfile(AvatarPartProfile profile)
    {
        // With the skin profile cleared, every later check takes the part branch.
        _skinProfile = null;
        _profile = profile;
        RefreshState();
        RefreshUI();
        RefreshThumbnail();
    }

    public void SetSkin(AvatarSkinProfile skinProfile)
    {
        _profile = null;
        _skinProfile = skinProfile;
        RefreshState();
        RefreshUI();
        RefreshThumbnail();
    }

    public void SetTint(Color tint)
    {
        // An unchanged tint returns early and skips a thumbnail lookup. On an inactive object the
        // new tint is stored and used the next time the thumbnail is refreshed.
        if (tint == _tint)
            return;

        _tint = tint;
        if (!gameObject.activeInHierarchy)
            return;
        RefreshThumbnail();
    }

    public void SetIndex(int index)
    {
        Index = index;
    }

    public void SetSelectedCallback(Action<int> callback)
    {
        _callback = callback;
    }

    /// <summary>
    /// One of _profile or _skinProfile must be set. The skin branch runs whenever _profile is null.
    /// </summary>
    public void RefreshState()
    {
        if (_profile != null)
        {
            bool owns = PlayerState.Instance.Resources.HasAvatarPart(_profile.ProfileId);
            _bought = _profile.Cost == null || _profile.Cost.IsFree || owns;
            _isLocked = PlayerState.Instance.Resources.IsAvatarPartLocked(_profile.ProfileId);
        }
        else
        {
            bool owns = PlayerState.Instance.Resources.HasAvatarPart(_skinProfile.ProfileId);
            _bought = _skinProfile.Cost == null || _skinProfile.Cost.IsFree || owns;
            _isLocked = PlayerState.Instance.Resources.IsAvatarSkinLocked(_skinProfile.ProfileId);
        }
    }

    private void RefreshThumbnail()
    {
        Image itemIcon = _objectMap.Get<Image>(OMK_ICON_ITEM);
        Image skinIcon = _objectMap.Get<Image>(OMK_ICON_SKIN);
        bool wasCached = true;

        // Skin cells hide the item icon and colour the swatch in the skin container. Part cells do
        // the reverse and show the cached thumbnail.
        if (_skinProfile != null)
        {
            itemIcon.gameObject.SetActive(false);
            _objectMap.Get(OMK_THUMB_SKIN_CONTAINER).SetActive(true);
            skinIcon.color = _skinProfile.Color;
        }
        else if (_profile != null)
        {
            itemIcon.gameObject.SetActive(true);
            _objectMap.Get(OMK_THUMB_SKIN_CONTAINER).SetActive(false);
            itemIcon.sprite = GetItemIcon(out wasCached);
        }
    }

    private void RefreshUI()
    {
        _objectMap.Get(OMK_OVERLAY_LOCKED).SetActive(_isLocked);
        // For a locked item that is not bought, the overlay and cost bar show but the price tag
        // does not. For an unlocked item that is not bought, the price tag and cost bar show.
        _objectMap.Get(OMK_PRICE_TAG).SetActive(!_bought && !_isLocked);
        _objectMap.Get(OMK_BG_DEFAULT).SetActive(!IsSelected);
        _objectMap.Get(OMK_BG_SELECTED).SetActive(IsSelected);
        _objectMap.Get(OMK_BAR_COST).SetActive(!_bought || _isLocked);

        Sprite lockedSprite = null;
        if (_profile == null)
        {
            // The quest-reward sprite is used when the unlock source is a quest and the cost is
            // free or null, as RefreshState counts it; every other case gets the padlock.
            lockedSprite = _skinProfile.OtherUnlock != null && _skinProfile.OtherUnlock.Source == OtherUnlockSource.Quest && (_skinProfile.Cost == null || _skinProfile.Cost.IsFree)
                ? _spriteMap.Get(SMK_QUESTREWARD)
                : _spriteMap.Get(SMK_LOCKPAD);
        }
        else
        {
            lockedSprite = _profile.OtherUnlock != null && _profile.OtherUnlock.Source == OtherUnlockSource.Quest && (_profile.Cost == null || _profile.Cost.IsFree)
                ? _spriteMap.Get(SMK_QUESTREWARD)
                : _spriteMap.Get(SMK_LOCKPAD);
        }

        if (!_bought)
        {
            // Cost cannot be null here, because RefreshState treats a null cost as bought. The
            // First value of the pair is shown as the price.
            KeyValuePair<ResourceType, Pair<int, int>> costEntry = _profile != null ? _profile.Cost.GetSingleValue() : _skinProfile.Cost.GetSingleValue();
            _objectMap.Get<Text>(OMK_LABEL_PRICE).text = costEntry.Value.First.ToString();

            Sprite icon = null;
            // Any resource other than soft or hard currency leaves the icon null, which clears the
            // price icon.
            switch (costEntry.Key)
            {
                case ResourceType.SoftCurrency:
                    icon = IconMap.Instance.SoftCurrency;
                    break;
                case ResourceType.HardCurrency:
                    icon = IconMap.Instance.HardCurrency;
                    break;
            }
            _objectMap.Get<Image>(OMK_ICON_PRICE).sprite = icon;
        }

        if (_isLocked)
        {
            _objectMap.Get<Image>(OMK_ICON_LOCKED).sprite = lockedSprite;
        }
    }

    private Sprite GetItemIcon(out bool wasCached)
    {
        Sprite icon;
        // The out value reports whether ParentMenu's cache already held a sprite for this profile
        // id and tint.
        wasCached = ParentMenu.CheckThumbnailCache(_profile.ProfileId, _tint, out icon);
        return icon;
    }

    /// <summary>
    /// Handles the selected.
    /// </summary>
    /// <param name="isSelected">If set to <c>true</c> is selected.</param>
    private void HandleSelected(bool isSelected)
    {
        if (isSelected)
        {
            Log.Ds("AVM_ITEM_CELL",
                "SELECTED {2} @ {1}: {0}",
                (_profile != null) ? _profile.ProfileId : _skinProfile.ProfileId,
                Index,
                isSelected);

            // Same one-shot mute as in the dye cell. A muted selection redraws and returns before
            // the event, the sound and the callback.
            if (_isMuted && _muteCount < _unmuteCount) // Muted callback will not send anything. Just update the view.
            {
                Log.Ds("AVM_ITEM_CELL", "Muted {0} ({1}/{2})", _isMuted, _muteCount, _unmuteCount);
                _muteCount++;
                _isMuted = _isMuted && (_muteCount < _unmuteCount);
                RefreshUI();
                return;
            }

            if (_profile == null)
            {
                EventManager.EventBus.Publish(new AvatarSkinColorChanged(_skinProfile));
            }
            else
            {
                EventManager.EventBus.Publish(new AvatarPartChanged(_profile));
            }
            SoundController.Instance.PlayGlobalSFX("UIButtonPressed", false, 0f, true);
        }


        // The callback runs only after the event has been published and the sound played.
        if (isSelected)
        {
            Log.Ds("AVM_ITEM_CELL", "SENDING CALLBACK: {0}({1})", _callback, Index);
            if (_callback != null)
                _callback.Invoke(Index);
        }

        RefreshUI();
    }

    void OnDestroy()
    {
        var iconImage = _objectMap.Get<Image>(OMK_ICON_ITEM);
        DestroySpriteIfNecessary(iconImage.sprite);

        iconImage.sprite = null;
    }

    private void DestroySpriteIfNecessary(Sprite sprite)
    {
        if (null == sprite)
            return;
        if (_profile != null)
        {
            // Only sprites whose name ends in the generated-thumbnail suffix are destroyed,
            // together with their texture. Skin cells and cells whose profile was cleared by
            // Deactivate skip this step.
            if (sprite.name.EndsWith("_[ThumbnailGeneratedTexture]"))
            {
                Log.Ds("AVM_ITEM_CELL", "DESTROY SPRITE({0})", sprite);
                Texture2D tex = sprite.texture;
                DestroyImmediate(sprite, true);
                DestroyImmediate(tex, true);
            }
        }
    }

    public void ClearOldSprites()
    {
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
        _toggle.isOn = false;

        // The state is refreshed while the profile is still known, then both profiles are cleared
        // so the cell holds nothing until SetProfile or SetSkin.
        if (_profile != null || _skinProfile != null)
        {
            RefreshState();
            RefreshUI();
        }

        _profile = null;
        _skinProfile = null;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void MuteOnce()
    {
        _isMuted = true;
        _muteCount = 0;
        _unmuteCount = 1;
    }

    /// <summary>
    /// Zeroing both counters makes the mute check in HandleSelected fail, so the next selection
    /// sends normally.
    /// </summary>
    public void Unmute()
    {
        _isMuted = false;
        _muteCount = 0;
        _unmuteCount = 0;
    }

    public void SetLongTapCallback(UnityEngine.Events.UnityAction<AVM_ItemCell> callback)
    {
        _longtapCallback = callback;
        _tooltipTriggerEvent.onTooltipOpenTriggered.RemoveAllListeners();
        // The lambda reads _longtapCallback when it fires, so a later SetLongTapCallback replaces
        // the target without rewiring.
        _tooltipTriggerEvent.onTooltipOpenTriggered.AddListener(() => _longtapCallback.Invoke(this));
        _tooltipTriggerEvent.IgnoreOnDragEvents = true;
    }

    public void SetCancelLongTapCallback(UnityEngine.Events.UnityAction callback)
    {
        _cancelLongtapCallback = callback;
        _tooltipTriggerEvent.onTooltipCloseTriggered.RemoveAllListeners();
        _tooltipTriggerEvent.onTooltipCloseTriggered.AddListener(() => _cancelLongtapCallback.Invoke());

        _tooltipTriggerEvent.onPointerExit.RemoveAllListeners();
        // Pointer exit also cancels, so moving off the cell ends the long-press the same way a
        // tooltip close does.
        _tooltipTriggerEvent.onPointerExit.AddListener(() => _cancelLongtapCallback.Invoke());
        _tooltipTriggerEvent.IgnoreOnDragEvents = true;
    }
}
