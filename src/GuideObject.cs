/*
 * Guide hint objective that carries display text, an unlock level, a priority and a gem reward,
 * built from parameters, from JSON or from a GuideProfile. Whether a guide has been seen persists
 * in PlayerPrefs keyed by its ObjectId, and completing the objective publishes the guide itself on
 * the event bus for listeners to react to.
 */
using Cheftown2;
using System;

/// <summary>
/// Contains guide display data and callback subscriptions.
/// </summary>
public class GuideObject : Objective
{
	public enum GuideType
	{
		Default = 0,
		Waitress = 1
	}

	/// <summary>
	/// 0 means unseen and any other value means seen; only the GuideProfile constructor loads it
	/// from PlayerPrefs.
	/// </summary>
	public int seenStoredValue; // this will be used to store if this particular guide has been seen
	public GuideType guideType;

	public GuideObject() {}

	public GuideObject(int _requiredCount, int _targetId, string _targetInfo, GameEventType _type, GuideType _guideType = GuideType.Default)
					: base(_requiredCount, _targetId, _targetInfo, _type)
	{
		guideType = _guideType;
	}
	
	public GuideObject(JSONObject data)
		: base(data)
	{
		// Missing fields default to id -1, empty text, level 0 and priority 0; the reward amount
		// comes from the application parameters, not from the JSON.
		ObjectId = data.GetIntField("objectId", -1);
		Text = data.GetStringField("text", string.Empty);
		RequiredLevel = data.GetIntField("requiredLevel", 0);
		Priority = data.GetIntField("priority", 0);

		var reward = ApplicationController.Instance.Parameters.guideRewardGems;

		Reward = new ResourceDictionary(gold: 0, gems: reward, tickets: 0);
	}

	public GuideObject(GuideProfile profile)
		: base(1, profile.TargetId, profile.TargetInfo, profile.Type)
	{
		ObjectId = profile.ProfileId;
		Text = profile.Content;
		RequiredLevel = profile.LevelUnlock;
		Priority = profile.Priority;
        // GetInt returns 0 for a key that was never set, so a new guide reads as unseen.
        seenStoredValue = UnityEngine.PlayerPrefs.GetInt(ObjectId.ToString());

        var reward = ApplicationController.Instance.Parameters.guideRewardGems;

		Reward = new ResourceDictionary(gold: 0, gems: reward, tickets: 0);
	}

	public ResourceDictionary Reward { get; private set; }
	public int ObjectId { get; private set; }
	public string Text { get; set; }
	public int RequiredLevel { get; private set; }
	public int Priority { get; private set; }
	public bool RewardCollected { get; set; }

	public bool IsSeen {
		get { return (seenStoredValue != 0);}
		set {
            // The assigned value is not read: any set marks the guide seen, and the preference is
            // written only the first time.
            if (seenStoredValue == 0)
            {
                UnityEngine.PlayerPrefs.SetInt(ObjectId.ToString(), 1);
            }
            seenStoredValue = 1;
		}
	}

	protected override void OnCompleted()
	{
		EventManager.EventBus.Publish(this);
	}

	/// <summary>
	/// Checks if the bubble is supposed to be shown - If the text is empty, the bubble will not be displayed
	/// and this guide will just act to fire off another guide
	/// </summary>
	public bool ShouldDisplayBubble()
	{
		// Null text and empty text both give false.
		var ret = false;

		if (Text != null) 
			ret = Text.Length > 0;

		return ret;
	}
}
