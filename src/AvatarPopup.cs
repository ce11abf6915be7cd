/*
 * First-run popup where the player picks a default male or female avatar and enters a nickname.
 * Open preselects the female avatar, loads the current nickname and validates it, and OpenFinished
 * focuses the input field. Avatar choices and finished edits update two validation flags.
 * RefreshUI enables the confirm button only when both flags pass and greys it out otherwise.
 * Confirm passes the nickname and the chosen default AvatarState to AvatarManager, then closes the
 * popup.
 */
using Utility = Cheftown2.Utility;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UniRx;



/// <summary>
/// Default avatar and nickname selection popup.
/// </summary>
public class AvatarPopup : BaseMenu
{
    #region OMK
    private const string OMK_TOGGLE = "Toggle{0}";
    private const string OMK_TOGGLE_SELECTED = "Toggle{0}Selected";
    private const string OMK_BUTTON_CONFIRM = "SubmitButton";
    private const string OMK_LABEL_CONFIRM = "LabelConfirm";
    private const string OMK_INPUT = "Input";
    #endregion

    public enum DefaultAvatar
    {
        None = 0,
        Male,
        Female,
    }

    private bool _nicknameValid;

    // Avatar selection validation
    private bool _avatarIsSelected;
    private DefaultAvatar _selectedAvatar;

    /// <summary>
    /// Creates a new instance of <see cref="AvatarPopup"/>
    /// </summary>
    /// <returns>The new component instance.</returns>
    public static AvatarPopup Create()
    {
        return MenuController.Instance.GetMenuObject<AvatarPopup>(GetPrefabPath<AvatarPopup>());
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Hides every HUD element while the popup is open.
        SetHudElementsToHide(HudElement.All);
    }

    public override void Open()
    {
        base.Open();

        // Female is preselected, so the avatar flag is already true when the popup opens.
        SelectDefaultAvatarFemale(true);
        InputField input = _objectMap.Get<InputField>(OMK_INPUT);
        input.text = PlayerState.Instance.Nickname;

        ValidateNickname(input.text);
        RefreshUI();
    }

    public override void OpenFinished()
    {
        base.OpenFinished();

        // Enable input
        InputField input = _objectMap.Get<InputField>(OMK_INPUT);
        EventSystem.current.SetSelectedGameObject(input.gameObject);
        // Selecting the field and sending it a pointer click puts it into edit mode, so the player
        // can type at once.
        input.OnPointerClick(new PointerEventData(EventSystem.current));

        RefreshUI();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The nickname is validated again each time editing ends.
        subscribe(_objectMap.Get<InputField>(OMK_INPUT).OnEndEditAsObservable(), ValidateNickname);
    }

    /// <summary>
    /// Selects the default male avatar.
    /// </summary>
    /// <param name="isOn">If set to <c>true</c> is on.</param>
    public void SelectDefaultAvatarMale(bool isOn)
    {
        // The paired calls keep exactly one avatar highlighted.
        SelectAvatar(DefaultAvatar.Male, isOn);
        SelectAvatar(DefaultAvatar.Female, !isOn);
    }

    /// <summary>
    /// Selects the default female avatar.
    /// </summary>
    /// <param name="isOn">If set to <c>true</c> is on.</param>
    public void SelectDefaultAvatarFemale(bool isOn)
    {
        SelectAvatar(DefaultAvatar.Male, !isOn);
        SelectAvatar(DefaultAvatar.Female, isOn);
    }

    /// <summary>
    /// Selects avatar
    /// </summary>
    /// <param name="defaultAvatar">Default avatar</param>
    /// <param name="selected">Is selected</param>
    public void SelectAvatar(DefaultAvatar defaultAvatar, bool selected)
    {
        // The key is built from the enum name, so Male gives "ToggleMaleSelected".
        var targetToggle = string.Format(OMK_TOGGLE_SELECTED, defaultAvatar);
        _objectMap.Get(targetToggle).SetActive(selected);
        // A deselect leaves _selectedAvatar unchanged.
        if (selected)
            _selectedAvatar = defaultAvatar;
        // Set on any call, including a deselect.
        _avatarIsSelected = true;

        RefreshUI();
    }

    private void RefreshUI()
    {
        bool isValid = _avatarIsSelected && _nicknameValid;
        _objectMap.Get<Button>(OMK_BUTTON_CONFIRM).enabled = isValid;
        // An invalid state uses the grayscale material; null restores the default look.
        _objectMap.Get<Image>(OMK_BUTTON_CONFIRM).material = isValid ? null : Utility.GrayscaleMaterialImage;
        _objectMap.Get<Text>(OMK_LABEL_CONFIRM).material = isValid ? null : Utility.GrayscaleMaterialImage;
    }

    private void ValidateNickname(string nickname)
    {
        // Accepts 3 to 29 characters: "abc" passes and a 30-character name fails.
        _nicknameValid = nickname.Length >= 3 && nickname.Length < 30;
        RefreshUI();
    }

    public void Confirm()
    {
        // Any value other than Female, including None, uses the male default.
        AvatarState avatarState = _selectedAvatar == DefaultAvatar.Female ?
            AvatarManager.Instance.DefaultCharacterFemale : AvatarManager.Instance.DefaultCharacterMale;

        string nickname = _objectMap.Get<InputField>(OMK_INPUT).text;
        AvatarManager.Instance.SetPlayerAvatarAndNickname(nickname, avatarState);

        Close();
    }
}
