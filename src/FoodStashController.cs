/*
 * Keeps the player's meals (the food shown on the buffet table) as a map from food profile id to
 * count, with running totals of filled and reserved units that the capacity checks use. Capacity
 * comes from the save; there is no level table for the food stash, so it is not upgraded here.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodStashController : BaseStashController {

	Dictionary<int, int> _stash = new Dictionary<int, int>();

	int _capacity;
	public override int Capacity {
		get { return _capacity; }
		set {
			_capacity = value;
			TriggerStashChanged(false, true);
		}
	}

	/// <summary>
	/// -1: there is no next level.
	/// </summary>
	public override int CapacityAfterUpgrade {
		get { return -1; }
	}

	int _amountFilled;
	public override int AmountFilled {
		get { return _amountFilled; }
		protected set {
			_amountFilled = value;
			TriggerStashChanged(true, false);
		}
	}

	public override int AmountReserved { get; protected set; }

	/// <summary>
	/// Reached through GameController, which creates and owns the food stash.
	/// </summary>
	public static FoodStashController Instance {
		get { return GameController.Instance.FoodStashController; }
	}

	/// <summary>
	/// Fill ratio against the buffet table thresholds from Parameters, Empty tested first; a
	/// capacity of 0 counts as empty.
	/// </summary>
	public override FillStage State {
		get {
			float percentage = Capacity != 0 ? (float)AmountFilled / Capacity : 0f;
			Parameters parameters = ApplicationController.Instance.Parameters;
			if (percentage <= parameters.BuffetTableEmptyPercentage) {
				_state = FillStage.Empty;
			}
			else if (percentage >= parameters.BuffetTableFullPercentage) {
				_state = FillStage.Full;
			}
			else {
				_state = FillStage.Partial;
			}
			return _state;
		}
	}

	public override Sprite Icon {
		get { return IconMap.Instance.GetStashIcon(State); }
	}

	public override StashType Type {
		get { return StashType.Food; }
	}

	/// <summary>
	/// A negative capacity keeps the current one and only empties the contents.
	/// </summary>
	public void ClearAll(int capacity) {
		if (capacity >= 0) {
			Capacity = capacity;
		}
		_stash.Clear();
		AmountFilled = 0;
		AmountReserved = 0;
	}

	/// <summary>
	/// Keeps the capacity and refills the contents from the save without checking capacity.
	/// </summary>
	public void LoadSavegame(JSONObject save) {
		ClearAll(_capacity);
		if (save != null && save.Count > 0) {
			Add(save.ToIntDictionary(), true);
		}
	}

	public void Add(int foodId, int amount, bool ignoreCapacity) {
		Add(new Dictionary<int, int>() { { foodId, amount } }, ignoreCapacity);
	}

	/// <summary>
	/// All or nothing: the whole dictionary must fit unless ignoreCapacity is set.
	/// </summary>
	public void Add(Dictionary<int, int> food, bool ignoreCapacity) {
		if (food == null || (!ignoreCapacity && !CanAdd(food))) {
			return;
		}
		foreach (KeyValuePair<int, int> pair in food) {
			_stash[pair.Key] = GetAmount(pair.Key) + pair.Value;
			AmountFilled = AmountFilled + pair.Value;
		}
	}

	/// <summary>
	/// Nothing is removed unless every entry is covered.
	/// </summary>
	public override void Remove(Dictionary<int, int> food) {
		if (food == null || !HasEnough(food)) {
			return;
		}
		foreach (KeyValuePair<int, int> pair in food) {
			int left = GetAmount(pair.Key) - pair.Value;
			if (left == 0) {
				_stash.Remove(pair.Key);
			}
			else {
				_stash[pair.Key] = left;
			}
			AmountFilled = AmountFilled - pair.Value;
		}
	}

	public override IEnumerable<KeyValuePair<int, int>> GetEnumerable() {
		return _stash;
	}

	public override int GetAmount(int profileId) {
		int amount;
		return _stash.TryGetValue(profileId, out amount) ? amount : 0;
	}

	public override void ReserveAmount(int amount) {
		AmountReserved += amount;
	}

	public override void UnreserveAmount(int amount) {
		AmountReserved -= amount;
	}

	public override bool CanUpgrade() {
		return false;
	}

	/// <summary>
	/// Nothing: there is no next level to pay for.
	/// </summary>
	public override ResourceDictionary GetUpgradeRequirements() {
		return new ResourceDictionary();
	}

	public override bool UpgradeRequirementsMet() {
		return false;
	}

	public override void Upgrade() {
		Debug.LogWarning("The food stash has no further level");
	}

	/// <summary>
	/// Throws one meal away.
	/// </summary>
	public override void Sell(int profileId) {
		Remove(new Dictionary<int, int>() { { profileId, 1 } });
	}
}
