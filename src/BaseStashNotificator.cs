/*
 * A HUD stash indicator that collectibles fly into. Collect bounces it; ShowFull shows its "full"
 * part for a few seconds when a reward of its type does not fit.
 */
using UnityEngine;

public class BaseStashNotificator : MonoBehaviour
{
    private const string OMK_FULL = "Full";
    private const float FULL_SHOW_TIME = 2f;

    /// <summary>
    /// Collectibles received since the indicator was made.
    /// </summary>
    public int CollectCount { get; private set; }

    /// <summary>
    /// The reward type of the last ShowFull call.
    /// </summary>
    public CollectableReward.RewardType LastFullType { get; private set; }

    public bool IsShowingFull { get; private set; }

    public void Collect()
    {
        CollectCount++;
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("bounce");
        }
    }

    public void ShowFull(CollectableReward.RewardType rewardType)
    {
        LastFullType = rewardType;
        IsShowingFull = true;
        SetFullPartActive(true);
        CancelInvoke("HideFull");
        Invoke("HideFull", FULL_SHOW_TIME);
    }

    public void HideFull()
    {
        IsShowingFull = false;
        SetFullPartActive(false);
    }

    private void SetFullPartActive(bool active)
    {
        ObjectMap map = GetComponent<ObjectMap>();
        GameObject full = map != null ? map.Get(OMK_FULL) : null;
        if (full != null)
        {
            full.SetActive(active);
        }
    }
}
