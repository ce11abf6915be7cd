/*
 * Shows one dye colour swatch inside a toggle group and reports when the player picks it.
 * SetToggleGroup must run first, because it wires the toggle to HandleSelected. SetProfile then
 * stores the part type and dye profile, reads ownership and lock state from PlayerState, and
 * paints the swatch. On selection the cell publishes AvatarPartColorChanged and passes its Index
 * to the registered callback. After MuteOnce, the next selection only redraws the swatch.
 * Deactivate clears the toggle and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Avatar Menu's dye cell.
/// </summary>
public class AVM_DyeCell : Cheftown2.SubscribingMonoBehaviour
{
    public int Index { get; protected set; }
    public DyeProductProfile Profile { get { return _profile; } }

    private const string OMK_ICON_COLOR = "IconColor";
    private const string OMK_CHECKMARK = "Checkmark";
    private ObjectMap _objectMap;
    private Toggle _toggle;
    private Action<int> _callback;
    private AvatarPartType _partType;
    private DyeProductProfile _profile;
    private bool _isLocked;
    private bool _bought;
    public bool IsSelected { get { return _toggle.isOn; } }

    private bool _isMuted;
    private int _unmuteCount;
    private int _muteCount;


    void Awake()
    {
        _objectMap = GetComponent<ObjectMap>();

        // Get Toggle component, its static across all avatar item cells.
        _toggle = GetComponent<Toggle>();
        // Index stays -1 until SetIndex is called, so a callback fired before that reports -1.
        Index = -1;
    }

    public void SetToggleGroup(ToggleGroup group)
    {
        _toggle.group = group;
        // Removing old listeners first keeps repeated calls from registering HandleSelected more
        // than once.
        _toggle.onValueChanged.RemoveAllListeners();
        _toggle.onValueChanged.AddListener(HandleSelected);
    }

    public void SetProfile(AvatarPartType partType, DyeProductProfile profile)
    {
        _partType = partType;
        _profile = profile;
        RefreshState();
        RefreshUI();
    }

    public void SetIndex(int index)
    {
        Index = index;
    }

    public void SetSelectedCallback(Action<int> callback)
    {
        _callback = callback;
    }

    private void RefreshState()
    {
        var owns = PlayerState.Instance.Resources.HasAvatarPart(_profile.ProfileId);
        // A missing cost, a free cost or an owned part all count as bought.
        _bought = _profile.Cost == null || _profile.Cost.IsFree || owns;
        _isLocked = PlayerState.Instance.Resources.IsDyeLocked(_profile.ProfileId);
    }

    private void RefreshUI()
    {
        _objectMap.Get(OMK_CHECKMARK).SetActive(IsSelected);
        _objectMap.Get<Image>(OMK_ICON_COLOR).color = _profile.Color;
    }

    /// <summary>
    /// Handles the selected.
    /// </summary>
    /// <param name="isSelected">If set to <c>true</c> is selected.</param>
    private void HandleSelected(bool isSelected)
    {
        if (isSelected)
        {
            Log.Ds("AVM_DYE_CELL",
                "SELECTED: {0}",
                _profile.Name);

            // MuteOnce sets _muteCount to 0 and _unmuteCount to 1. The first selection afterwards
            // takes this branch, raises _muteCount to 1, clears _isMuted and skips the event and
            // the callback. The selection after that goes through normally.
            if (_isMuted && _muteCount < _unmuteCount) // Muted callback will not send anything. Just update the view.
            {
                _muteCount++;
                _isMuted = _isMuted && (_muteCount < _unmuteCount);
                RefreshUI();
                return;
            }

            EventManager.EventBus.Publish(new AvatarPartColorChanged(_partType, _profile));

            if (_callback != null)
                _callback.Invoke(Index);
        }

        // Runs on both select and deselect, so the checkmark always follows the toggle.
        RefreshUI();
    }


    public void Deactivate()
    {
        gameObject.SetActive(false);
        // Clears the selection so a reused cell starts unselected. Deselection only redraws in
        // HandleSelected.
        _toggle.isOn = false;

        // Skipped when no profile has been set yet, because RefreshState and RefreshUI read
        // _profile.
        if (_profile != null)
        {
            RefreshState();
            RefreshUI();
        }
        gameObject.SetActive(false);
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
}
