using UnityEngine;

/// <summary>
/// A map object that shows how full one of the player's stashes is: stash shelves (ingredients),
/// the storage building (stored objects) and, through subclasses, the buffet table (food) and the
/// order board. FillStage follows the stash against the empty and full thresholds.
/// </summary>
public class StorageElementController : MapObjectController {

	protected BaseStashController _stashController;
	protected float _emptyPercentage;
	protected float _fullPercentage;

	#region States and references

	public StorageElementState State {
		get { return (StorageElementState)state; }
		set { base.State = value; }
	}

	#endregion

	public BaseStashController.FillStage FillStage { get; private set; }

	/// <summary>
	/// The stash is chosen from the state unless a subclass chose one in OnAwoken: the storage
	/// building shows the storage, anything else the ingredient stash with the shelves' thresholds.
	/// </summary>
	void Start() {
		if (_stashController == null) {
			if (state is StorageBuildingState) {
				_stashController = StorageController.Instance;
			}
			else {
				_stashController = StashController.Instance;
				_emptyPercentage = parameters.StashShelvesEmptyPercentage;
				_fullPercentage = parameters.StashShelvesFullPercentage;
			}
		}
		_stashController.StashChanged += OnStashChanged;
		UpdateFillStage();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if (_stashController != null) {
			_stashController.StashChanged -= OnStashChanged;
		}
	}

	private void OnStashChanged(BaseStashController stash, bool amountChanged, bool capacityChanged) {
		UpdateFillStage();
	}

	/// <summary>
	/// Empty at or below the empty threshold, Full at or above the full one; a stash without
	/// capacity is empty.
	/// </summary>
	public void UpdateFillStage() {
		int capacity = _stashController.Capacity;
		float percentage = capacity > 0 ? (float)_stashController.AmountFilled / capacity : 0f;
		if (percentage <= _emptyPercentage) {
			FillStage = BaseStashController.FillStage.Empty;
		}
		else if (percentage >= _fullPercentage) {
			FillStage = BaseStashController.FillStage.Full;
		}
		else {
			FillStage = BaseStashController.FillStage.Partial;
		}
	}
}
