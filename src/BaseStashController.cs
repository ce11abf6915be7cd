using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared interface of the player's stashes (ingredients, food, stored map objects): capacity, the
/// filled and reserved counts, the fill stage and upgrades. Subclasses keep the contents; changes
/// to the counts or the capacity are announced through StashChanged.
/// </summary>
public abstract class BaseStashController {

	public enum FillStage {
		Empty,
		Partial,
		Full
	}

	/// <summary>
	/// amountChanged is true when the filled count changed, capacityChanged when the capacity did.
	/// </summary>
	public delegate void StashChangedHandler(BaseStashController stash, bool amountChanged, bool capacityChanged);

	public event StashChangedHandler StashChanged;

	/// <summary>
	/// Last stage computed by State.
	/// </summary>
	protected FillStage _state = FillStage.Empty;

	public abstract int Capacity { get; set; }

	public abstract int CapacityAfterUpgrade { get; }

	public abstract int AmountFilled { get; protected set; }

	public abstract int AmountReserved { get; protected set; }

	public abstract FillStage State { get; }

	public abstract Sprite Icon { get; }

	public abstract StashType Type { get; }

	/// <summary>
	/// Filled and reserved units together leave no room.
	/// </summary>
	public bool IsFull {
		get { return AmountFilled + AmountReserved >= Capacity; }
	}

	protected void TriggerStashChanged(bool amountChanged, bool capacityChanged) {
		if (StashChanged != null) {
			StashChanged(this, amountChanged, capacityChanged);
		}
	}

	public virtual bool CanAdd(int amount) {
		return AmountFilled + AmountReserved + amount <= Capacity;
	}

	/// <summary>
	/// Checks the sum of all amounts as one block.
	/// </summary>
	public virtual bool CanAdd(Dictionary<int, int> items) {
		int total = 0;
		if (items != null) {
			foreach (int amount in items.Values) {
				total += amount;
			}
		}
		return CanAdd(total);
	}

	public virtual bool HasEnough(Dictionary<int, int> items) {
		if (items != null) {
			foreach (KeyValuePair<int, int> pair in items) {
				if (GetAmount(pair.Key) < pair.Value) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Stashes that hold counts remove them here; the others keep their items and only warn.
	/// </summary>
	public virtual void Remove(Dictionary<int, int> items) {
		Debug.LogWarning(GetType().Name + " cannot remove items by count");
	}

	public abstract IEnumerable<KeyValuePair<int, int>> GetEnumerable();

	public abstract int GetAmount(int profileId);

	public abstract void ReserveAmount(int amount);

	public abstract void UnreserveAmount(int amount);

	public abstract bool CanUpgrade();

	public abstract ResourceDictionary GetUpgradeRequirements();

	public abstract bool UpgradeRequirementsMet();

	public abstract void Upgrade();

	public abstract void Sell(int profileId);

	/// <summary>
	/// Takes one item of the profile out to use it. Only stashes of placeable items can open one;
	/// the others keep their items.
	/// </summary>
	public virtual void OpenItem(int profileId) {
		Debug.LogWarning(GetType().Name + " cannot open item " + profileId);
	}
}
