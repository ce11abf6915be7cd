/*
 * Floating tooltip that explains how to unlock a locked avatar part or skin colour. Show checks
 * the lock state in PlayerState and does nothing if the item is unlocked. Otherwise it pins the
 * tooltip to the tapped cell through FollowGlobalPosition in UI space, fills the label and icon
 * from the profile's unlock data, and opens it through the Animator's IsOpen flag. Hide starts the
 * close animation and stops following; Disable also deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ObjectMap))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(FollowGlobalPosition))]
public class AVM_TooltipLocked : Cheftown2.SubscribingMonoBehaviour
{
    private ObjectMap _objectMap;
    private Animator _animator;
    private FollowGlobalPosition _follower;

    public AvatarMenu ParentMenu;

    // Constants
    private const string AK_IS_OPEN = "IsOpen";
    private const string OMK_LABEL = "Label";
    private const string OMK_ICON = "Icon";

    void Awake()
    {
        _objectMap = GetComponent<ObjectMap>();
        _animator = GetComponent<Animator>();
        _follower = GetComponent<FollowGlobalPosition>();
    }

    public void Show(AvatarPartProfile profile, Transform target)
    {
        var isLocked = PlayerState.Instance.Resources.IsAvatarPartLocked(profile.ProfileId);
        if (!isLocked)
            return;

        Reposition(target);
        ConvertData(profile);
        EnableIfNecessaryAndShow();
    }

    public void Show(AvatarSkinProfile profile, Transform target)
    {
        var isLocked = PlayerState.Instance.Resources.IsAvatarSkinLocked(profile.ProfileId);
        if (!isLocked)
            return;

        Reposition(target);
        ConvertData(profile);
        EnableIfNecessaryAndShow();
    }

    private void Reposition(Transform target)
    {
        _follower.Target = target;
        _follower.Active = true;
        _follower.OverrideTargetSpace = true;
        _follower.OverriddenTargetSpace = PointerTargetCoordinateSystem.UI;
    }

    private void ConvertData(AvatarSkinProfile profile)
    {
        var lockRequirements = PlayerState.Instance.Resources.GetAvatarLockRequirementComponents(profile.ProfileId);
        UpdateData(profile.OtherUnlock, profile.LevelUnlock, profile.Cost, lockRequirements);
    }

    private void ConvertData(AvatarPartProfile profile)
    {
        var lockRequirements = PlayerState.Instance.Resources.GetAvatarLockRequirementComponents(profile.ProfileId);
        UpdateData(profile.OtherUnlock, profile.LevelUnlock, profile.Cost, lockRequirements);
    }

    private void UpdateData(OtherUnlock otherUnlock, int levelUnlock, ResourceDictionary cost, bool[] lockRequirements)
    {
        // lockRequirements needs at least two entries: index 0 is the level flag and index 1 the
        // other-unlock flag. When the level flag is false the level message shows. Otherwise, when
        // the other-unlock flag is false and a source exists, the source message shows. If neither
        // applies, the label and icon keep their previous content.
        var isLevelLocked = lockRequirements[0];
        var isOtherUnlockLocked = lockRequirements[1];

        if (!isLevelLocked)
        {
            // The localized template is formatted with the level, so levelUnlock 5 gives "Reach
            // level 5 to unlock" for the English key.
            _objectMap.Get<Text>(OMK_LABEL).text = string.Format(LocalizationController.GetText("Reach level {0} to unlock"), levelUnlock);
            UpdateIcon(IconMap.Instance.Experience);
        }
        else if (!isOtherUnlockLocked && otherUnlock != null)
        {
            // Sources other than delivery and quest leave the label and icon unchanged.
            switch (otherUnlock.Source)
            {
                case OtherUnlockSource.Delivery:
                    UpdateLabel("Complete delivery to unlock.");
                    UpdateIcon(IconMap.Instance.IconForGameEvent(Cheftown2.GameEventType.DeliveryOrders));
                    break;
                case OtherUnlockSource.Quest:
                    // A quest item with no cost or a free cost is a reward and shows no icon. A
                    // paid quest item shows the quests icon.
                    if (cost == null || cost.IsFree)
                    {
                        UpdateLabel("Complete quest to win.");
                        UpdateIcon(null);
                    }
                    else
                    {
                        UpdateLabel("Complete quest to unlock.");
                        UpdateIcon(IconMap.Instance.Quests);
                    }
                    break;
            }
        }
    }

    private void UpdateIcon(Sprite icon)
    {
        // A null icon hides the icon object instead of showing an empty image.
        _objectMap.Get(OMK_ICON).SetActive(icon != null);
        if (icon != null)
        {
            _objectMap.Get<Image>(OMK_ICON).sprite = icon;
        }
    }

    private void UpdateLabel(string label)
    {
        _objectMap.Get<Text>(OMK_LABEL).text = LocalizationController.GetText(label);
    }

    private void EnableIfNecessaryAndShow()
    {
        // The object is activated first so the Animator receives the IsOpen change.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        _animator.SetBool(AK_IS_OPEN, true);
    }

    public void Hide()
    {
        _animator.SetBool(AK_IS_OPEN, false);
        // Stops following so the closing tooltip no longer tracks the cell.
        _follower.Active = false;
    }

    public void Disable()
    {
        Hide();
        gameObject.SetActive(false);
    }
}
