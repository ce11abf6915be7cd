/*
 * Shows the current free-gift event's title and one icon and label per reward, all read from
 * FreebieController when Init runs. CollectReward is public so a button can call it: it plays a
 * sound, claims the rewards, closes the collect button's animator and closes the menu.
 */
using UnityEngine;
using UnityEngine.UI;

[PrefabLocation("FreebiePopup")]
public class FreebiePopup : BaseMenu
{
    private const string OMK_TITLE_LABEL = "Headline";
    private const string OMK_BTN_COLLECT_ANIM = "ButtonCollectContainer";
    private const string OMK_TOUCH_BLOCKER = "TouchBlocker";
    private const string OMK_REWARD_ICON = "IconReward-{0}";
    private const string OMK_REWARD_LABEL = "LabelReward-{0}";

    protected override void Init()
    {
        base.Init();
        
        SetHudElementsToHide(HudElement.LowerHalf, HudElement.LeftSide, HudElement.RightSide);
        
        _objectMap.Get<Text>(OMK_TITLE_LABEL).text = FreebieController.Instance.CurrentFreebieEvent.Title;

        SetupRewards();
    }

    private void SetupRewards()
    {
        MapObjectProfile[] rewards = FreebieController.Instance.Rewards;
        
        // Reward i fills the objects named IconReward-i and LabelReward-i, so the prefab needs one
        // pair per reward; three rewards use indices 0, 1 and 2.
        for (int i = 0; i < rewards.Length; ++i)
        {
            Image icon = _objectMap.Get<Image>(string.Format(OMK_REWARD_ICON, i));
            icon.sprite = IconMap.Instance.GetMapObjectIcon(rewards[i]);

            Text label = _objectMap.Get<Text>(string.Format(OMK_REWARD_LABEL, i));
            label.text = LocalizationController.GetText(rewards[i].Name);
        }
    }

    public void CollectReward()
    {
        SoundController.Instance.PlayGlobalSFX("KeroppiBirthdayCollected");
        FreebieController.Instance.CollectReward();

        Animator anim = _objectMap.Get<Animator>(OMK_BTN_COLLECT_ANIM);
        anim.SetBool("IsOpen", false);

        Close();
    }
}
