/*
 * Shows one notice board's localized headline and description and its single reward, then grants
 * that reward when either button is pressed. SetBoard must be called before Open, because Open
 * reads the board's text and reward at once. The reward is cached in _reward when the popup opens,
 * and the collect animation and the HUD target lookup read it later. On accept, the grant goes
 * through NoticeBoardController, and a collectible flies from the reward cell to the matching HUD
 * element before the popup closes.
 */
using UnityEngine;
using Cheftown2;
using System.Collections.Generic;
using UnityEngine.UI;

[PrefabLocation("NoticeBoard_New_2")]
public class NoticeBoardPopup : BaseMenu
{
    private NoticeBoard _noticeBoard;

    /// <summary>
    /// Key is the resource type, Value.First the quantity shown, and Value.Second the id passed to
    /// the icon lookup.
    /// </summary>
    private KeyValuePair<ResourceType, Pair<int, int>> _reward;

    protected override void Init()
    {
        base.Init();

        SetHudElementsToHide(HudElement.All);
    }

    public void SetBoard(NoticeBoard board)
    {
        _noticeBoard = board;
    }

    public override void Open()
    {
        base.Open();

        SetLabels();
        SetRewards();
    }

    public override void OpenFinished()
    {
        base.OpenFinished();

        // Handlers are wired only after the open transition ends, so earlier clicks do nothing.
        // Listeners are cleared first so that reopening cannot stack duplicate AcceptReward calls.
        SetButtonHandlers();
    }

    public void OpenWithDelay(float delay)
    {
        // MonoBehaviour.Invoke finds Open by its string name, so renaming Open would quietly stop
        // the delayed open.
        Invoke("Open", delay);
    }

    private void SetRewards()
    {
        ObjectMap rewardCell = _objectMap.Get<ObjectMap>("RewardCell");
        Image iconImage = rewardCell.Get<Image>("Icon");
        Text quantityLabel = rewardCell.Get<Text>("LabelQuantity");

        _reward = _noticeBoard.Reward.GetSingleValue();

        Log.Ds("NBP", "REWARD: {0}", _reward);

        CollectableReward.RewardType type = Utility.ConvertResourceToReward(_reward.Key);

        // The icon depends on both the reward type and Value.Second, while the label shows only
        // the quantity.
        iconImage.sprite = IconMap.Instance.GetRewardIcon(type, _reward.Value.Second);
        quantityLabel.text = _reward.Value.First.ToString();
    }


    private void SetLabels()
    {
        _objectMap.Get<Text>("HeadlineLbl").text = LocalizationController.GetText(_noticeBoard.Title);
        _objectMap.Get<Text>("DescriptionLbl").text = LocalizationController.GetText(_noticeBoard.Description);
    }


    private void SetButtonHandlers()
    {
        _objectMap.Get<Button>("CloseBtn").onClick.RemoveAllListeners();
        _objectMap.Get<Button>("CloseBtn").onClick.AddListener(new UnityEngine.Events.UnityAction(AcceptReward));

        _objectMap.Get<Button>("AcceptBtn").onClick.RemoveAllListeners();
        _objectMap.Get<Button>("AcceptBtn").onClick.AddListener(new UnityEngine.Events.UnityAction(AcceptReward));
    }

    private void AcceptReward()
    {
        NoticeBoardController.Instance.AcceptReward();
        // Both buttons are unhooked right after granting, so a second click before the close
        // cannot grant the reward again.
        _objectMap.Get<Button>("AcceptBtn").onClick.RemoveAllListeners();
        _objectMap.Get<Button>("CloseBtn").onClick.RemoveAllListeners();

        DisplayCollectAnimation();

        Close();
    }

    private GameObject CreateRewardCollectable(int profileId, int amount)
    {
        GameObject rewardCollectable = Instantiate(NanoResources.Load<GameObject>("Menus/Collectible"));
        ObjectMap map = rewardCollectable.GetComponent<ObjectMap>();

        CollectableReward.RewardType type = Utility.ConvertResourceToReward(_reward.Key);
        map.Get<Image>("CollectibleImage").sprite = IconMap.Instance.GetRewardIcon(type, profileId);
        map.Get("LabelQuantity").SetActive(true);
        // The quantity label is forced active and prefixed with a plus sign, so an amount of 50
        // shows "+50".
        map.Get<Text>("LabelQuantity").text = string.Format("+{0}", amount);

        return rewardCollectable;
    }

    private void DisplayCollectAnimation()
    {
        Transform rewardCell = _objectMap.Get<Transform>("RewardCell");

        GameObject rewardCollectable = CreateRewardCollectable(_reward.Value.Second, _reward.Value.First);
        HudMenu hud = HudMenu.Create();
        GameObject target = hud.GetComponent<ObjectMap>().Get(GetRewardTargetHudButtonName());

        // DestroyImmediate removes the component now rather than at the end of the frame, so it is
        // already gone when the collectible is positioned below.
        DestroyImmediate(rewardCollectable.GetComponent<PositionCollectible>());

        MenuController.Instance.AttachToCanvas(rewardCollectable, CanvasLayer.HUD);

        // The start is the reward cell's world position, which matches the collector's use of
        // global positions.
        rewardCollectable.transform.position = rewardCell.position;
        rewardCollectable.SetActive(true);

        CollectableRewardManager collectableRewardManager = new CollectableRewardManager(null, _noticeBoard.Reward, true, false, false);

        ObjectCollector collector = new ObjectCollector(collectableRewardManager, rewardCollectable, target, CanvasLayer.Collectibles);
        collector.UseGlobalPositions(true);
        // The start scale is the cell's x scale plus 0.1, so a cell scale of 1.0 starts at 1.1 and
        // ends at the target's x scale.
        collector.SetStartEndScale(rewardCell.transform.localScale.x + 0.1f, target.transform.localScale.x);
        collector.AnimateCollect(Utility.ConvertResourceToReward(_reward.Key), _reward.Value.Second.ToString());
        // The sound depends on the reward's hard field, not on the cached resource type.
        SoundController.Instance.PlayGlobalSFX(_noticeBoard.Reward.hard > 0 ? "HardCurrencyCollect" : "CollectDailyReward");
    }

    /// <summary>
    /// Maps the reward type to a HUD object name. Any type not listed returns the empty string,
    /// which is then used as the lookup name.
    /// </summary>
    public string GetRewardTargetHudButtonName()
    {
        string activeHUDButton = string.Empty;

        switch (Utility.ConvertResourceToReward(_reward.Key))
        {
            case CollectableReward.RewardType.Soft:
                activeHUDButton = "SoftCurrencyButton";
                break;
            case CollectableReward.RewardType.Hard:
                activeHUDButton = "HardCurrencyButton";
                break;
            case CollectableReward.RewardType.XP:
                activeHUDButton = "LevelButton";
                break;
            case CollectableReward.RewardType.Cols:
                activeHUDButton = "StashIndicatorDropAnchor";
                break;
            case CollectableReward.RewardType.Food:
                activeHUDButton = "FoodStashIndicatorDropAnchor";
                break;
            case CollectableReward.RewardType.AvatarParts:
            case CollectableReward.RewardType.AvatarSkins:
            case CollectableReward.RewardType.Dyes:
                activeHUDButton = "MainMenuButton";
                break;
        }
        return activeHUDButton;
    }
}
