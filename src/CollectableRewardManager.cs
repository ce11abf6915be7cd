using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out one reward (a ResourceDictionary) part by part as its collectibles reach the HUD:
/// GiveReward adds the part of one reward type to the player's resources, once per type. With
/// collectImmediately and a source object, every part present flies at once from the object to its
/// HUD button.
/// </summary>
public class CollectableRewardManager {

	private readonly GameObject _sourceObject;
	private readonly ResourceDictionary _reward;
	private readonly bool _addToResources;
	private readonly bool _ignoreCapacity;
	private readonly HashSet<CollectableReward.RewardType> _given = new HashSet<CollectableReward.RewardType>();

	/// <param name="sourceObject">World object the collectibles start from; may be null.</param>
	/// <param name="reward">What is given.</param>
	/// <param name="addToResources">False only animates, the caller gives the reward itself.</param>
	/// <param name="ignoreCapacity">Ingredients and meals go in even when their stash is full.</param>
	/// <param name="collectImmediately">Fly every part from sourceObject now.</param>
	public CollectableRewardManager(GameObject sourceObject, ResourceDictionary reward, bool addToResources, bool ignoreCapacity, bool collectImmediately) {
		_sourceObject = sourceObject;
		_reward = reward ?? new ResourceDictionary();
		_addToResources = addToResources;
		_ignoreCapacity = ignoreCapacity;

		if (collectImmediately && sourceObject != null) {
			CollectAll();
		}
	}

	public ResourceDictionary Reward {
		get { return _reward; }
	}

	/// <summary>
	/// Adds the reward's part of this type to the player's resources; a type already given, or
	/// absent from the reward, adds nothing.
	/// </summary>
	public void GiveReward(CollectableReward.RewardType rewardType) {
		if (!_addToResources || _given.Contains(rewardType)) {
			return;
		}
		_given.Add(rewardType);
		ResourceDictionary part = GetPart(rewardType);
		if (part != null) {
			PlayerState.Instance.Resources.Add(part, _ignoreCapacity);
		}
	}

	/// <summary>
	/// One collectible per reward type present, each flying from the source object to its HUD
	/// button.
	/// </summary>
	private void CollectAll() {
		ObjectMap hud = HudMenu.Create().GetComponent<ObjectMap>();
		foreach (KeyValuePair<CollectableReward.RewardType, int> part in GetAmounts()) {
			CollectableReward collectable = new CollectableReward(this, hud.Get(HudButtonName(part.Key)));
			collectable.rewardType = part.Key;
			collectable.AttachToCollectibleLayer(_sourceObject, IconMap.Instance.GetRewardIcon(part.Key, 0), part.Value);
			collectable.CollectObject();
		}
	}

	/// <summary>
	/// Amount of each reward type present in the reward.
	/// </summary>
	private Dictionary<CollectableReward.RewardType, int> GetAmounts() {
		Dictionary<CollectableReward.RewardType, int> amounts = new Dictionary<CollectableReward.RewardType, int>();
		if (_reward.soft > 0) amounts[CollectableReward.RewardType.Soft] = _reward.soft;
		if (_reward.hard > 0) amounts[CollectableReward.RewardType.Hard] = _reward.hard;
		if (_reward.xp > 0) amounts[CollectableReward.RewardType.XP] = _reward.xp;
		if (_reward.stylePoints > 0) amounts[CollectableReward.RewardType.StylePoints] = _reward.stylePoints;
		int cols = Sum(_reward.GetCollectibles());
		if (cols > 0) amounts[CollectableReward.RewardType.Cols] = cols;
		int food = Sum(_reward.GetFood());
		if (food > 0) amounts[CollectableReward.RewardType.Food] = food;
		int avatarParts = new List<int>(_reward.GetAvatarParts()).Count;
		if (avatarParts > 0) amounts[CollectableReward.RewardType.AvatarParts] = avatarParts;
		return amounts;
	}

	/// <summary>
	/// The reward's part of one type as its own dictionary; avatar parts, skins and dyes are one
	/// part. Null when the reward has nothing of the type.
	/// </summary>
	private ResourceDictionary GetPart(CollectableReward.RewardType rewardType) {
		ResourceDictionary part = new ResourceDictionary();
		switch (rewardType) {
			case CollectableReward.RewardType.Soft:
				part.soft = _reward.soft;
				break;
			case CollectableReward.RewardType.Hard:
				part.hard = _reward.hard;
				break;
			case CollectableReward.RewardType.XP:
				part.xp = _reward.xp;
				break;
			case CollectableReward.RewardType.StylePoints:
				part.stylePoints = _reward.stylePoints;
				break;
			case CollectableReward.RewardType.Cols:
				part.AddCollectibles(ToDictionary(_reward.GetCollectibles()));
				break;
			case CollectableReward.RewardType.Food:
				part.AddFood(ToDictionary(_reward.GetFood()));
				break;
			default:
				foreach (int profileId in _reward.GetAvatarParts()) {
					part.AddAvatarPart(profileId);
				}
				break;
		}
		return part.IsFree ? null : part;
	}

	/// <summary>
	/// HUD object a reward type flies to.
	/// </summary>
	private static string HudButtonName(CollectableReward.RewardType rewardType) {
		switch (rewardType) {
			case CollectableReward.RewardType.Soft: return "SoftCurrencyButton";
			case CollectableReward.RewardType.Hard: return "HardCurrencyButton";
			case CollectableReward.RewardType.Cols: return "StashIndicatorDropAnchor";
			case CollectableReward.RewardType.Food: return "FoodStashIndicatorDropAnchor";
			case CollectableReward.RewardType.AvatarParts:
			case CollectableReward.RewardType.AvatarSkins:
			case CollectableReward.RewardType.Dyes: return "MainMenuButton";
			default: return "LevelButton";
		}
	}

	private static int Sum(IEnumerable<KeyValuePair<int, int>> items) {
		int total = 0;
		foreach (KeyValuePair<int, int> pair in items) {
			total += pair.Value;
		}
		return total;
	}

	private static Dictionary<int, int> ToDictionary(IEnumerable<KeyValuePair<int, int>> items) {
		Dictionary<int, int> result = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> pair in items) {
			result[pair.Key] = pair.Value;
		}
		return result;
	}
}
