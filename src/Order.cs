using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a seated customer wants: meals by food profile id with their amounts, for one table set.
/// The type says whether one meal or several kinds are wanted; the bucket is the age group of its
/// newest meal (see OrdersController.RefreshBuckets).
/// </summary>
public class Order {

	public enum OrderType {
		Single,
		Multiple
	}

	public int CustomerId { get; private set; }

	public TableSetController TableSet { get; private set; }

	/// <summary>
	/// Food profile id to amount wanted.
	/// </summary>
	public Dictionary<int, int> Recipes { get; private set; }

	public OrderType Type { get; private set; }

	public int Bucket { get; private set; }

	/// <summary>
	/// False for the order of a customer still walking to the table.
	/// </summary>
	public bool IsActive { get; set; }

	/// <summary>
	/// Set once the player has looked at the order in the order menu.
	/// </summary>
	public bool IsOrderSeen { get; set; }

	public Order() {
		Recipes = new Dictionary<int, int>();
		IsActive = true;
	}

	public void Init(int customerId, TableSetController tableSet) {
		CustomerId = customerId;
		TableSet = tableSet;
	}

	/// <summary>
	/// Adds to the amount already wanted of the meal.
	/// </summary>
	public void AddRecipe(int profileId, int amount) {
		int existing;
		Recipes.TryGetValue(profileId, out existing);
		Recipes[profileId] = existing + amount;
	}

	public void SetType() {
		Type = Recipes.Count > 1 ? OrderType.Multiple : OrderType.Single;
	}

	public void SetBucket() {
		Bucket = OrdersController.Instance.GetBucket(this);
	}

	/// <summary>
	/// The wanted meals' profiles by unlock level, then id; ids without a profile are left out.
	/// </summary>
	public List<ProductProfile> GetSortedRecipes() {
		List<ProductProfile> result = new List<ProductProfile>();
		foreach (int profileId in Recipes.Keys) {
			ProductProfile profile = GameProfile.Instance.GetProfile<ProductProfile>(profileId);
			if (profile != null) {
				result.Add(profile);
			}
		}
		result.Sort((a, b) => a.UnlockLevel != b.UnlockLevel ? a.UnlockLevel.CompareTo(b.UnlockLevel) : a.ProfileId.CompareTo(b.ProfileId));
		return result;
	}

	/// <summary>
	/// Each meal's reward times its amount, added up.
	/// </summary>
	public ResourceDictionary GetOrderReward() {
		ResourceDictionary reward = new ResourceDictionary();
		foreach (ProductProfile profile in GetSortedRecipes()) {
			int amount = Recipes[profile.ProfileId];
			reward.soft += profile.Reward.soft * amount;
			reward.hard += profile.Reward.hard * amount;
			reward.xp += profile.Reward.xp * amount;
			reward.stylePoints += profile.Reward.stylePoints * amount;
		}
		return reward;
	}

	/// <summary>
	/// True when the food stash holds every meal in the wanted amount.
	/// </summary>
	public bool IsAvailable() {
		return FoodStashController.Instance.HasEnough(Recipes);
	}

	/// <summary>
	/// Draws attention to the table set the order belongs to.
	/// </summary>
	public void Focus() {
		if (TableSet != null) {
			TableSet.BounceObject();
		}
	}

	public override string ToString() {
		List<string> parts = new List<string>();
		foreach (KeyValuePair<int, int> pair in Recipes) {
			parts.Add(pair.Key + "x" + pair.Value);
		}
		return string.Format("[Order c{0} {1}]", CustomerId, string.Join(",", parts.ToArray()));
	}
}
