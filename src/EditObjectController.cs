using UnityEngine;

/// <summary>
/// The edit buttons shown while a map object is being placed: confirm, cancel, rotate and store.
/// They act on the placement in progress (the TouchController's PlacementTapController), and
/// blocking mode tells whether the spot under the object is taken.
/// </summary>
public class EditObjectController : MonoBehaviour {

	static EditObjectController instance;

	public static EditObjectController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<EditObjectController>();
			}
			if (instance == null) {
				instance = new GameObject("EditObjectController").AddComponent<EditObjectController>();
			}
			return instance;
		}
	}

	void Awake() {
		if (instance == null) {
			instance = this;
		}
	}

	/// <summary>
	/// State of the object the buttons are shown for, or null when hidden.
	/// </summary>
	public MapObjectState Target { get; private set; }

	public bool IsVisible {
		get { return Target != null; }
	}

	/// <summary>
	/// True while the object cannot be put down where it is.
	/// </summary>
	public bool IsBlocked { get; private set; }

	private PlacementTapController Placement {
		get { return TouchController.Instance.TapHandler as PlacementTapController; }
	}

	public void ShowButtons(MapObjectState state) {
		Target = state;
		SetButtonsActive(true);
	}

	public void HideButtons() {
		Target = null;
		IsBlocked = false;
		SetButtonsActive(false);
	}

	private void SetButtonsActive(bool active) {
		foreach (Transform button in transform) {
			button.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Marks the spot as taken and announces ConstructionObstructed.
	/// </summary>
	public void SetBlockingMode() {
		IsBlocked = true;
		EventManager.TriggerEvent(EventManager.EventsEnum.ConstructionObstructed);
	}

	/// <summary>
	/// Marks the spot as free and announces ConstructionClearToPlace.
	/// </summary>
	public void SetClearMode() {
		IsBlocked = false;
		EventManager.TriggerEvent(EventManager.EventsEnum.ConstructionClearToPlace);
	}

	public void Confirm() {
		if (Placement != null) {
			Placement.ConfirmPlacement();
		}
	}

	public void Cancel() {
		if (Placement != null) {
			Placement.CancelPlacement();
		}
	}

	public void Rotate() {
		if (Placement != null) {
			Placement.Rotate();
		}
	}

	/// <summary>
	/// Puts the placed object being moved into the storage: it leaves the map, its state joins the
	/// storage and the server is told. Objects still coming from the shop or the storage are
	/// cancelled instead.
	/// </summary>
	public void Store() {
		PlacementTapController placement = Placement;
		if (placement == null) {
			return;
		}
		MapObjectController mapObject = placement.Target;
		MapObjectState state = mapObject.State;
		if (state.ObjectPlacementState == MapObjectState.ObjectState.FROM_SHOP || state.ObjectPlacementState == MapObjectState.ObjectState.FROM_STORAGE) {
			placement.CancelPlacement();
			return;
		}

		mapObject.StoringObject(state.Uid);
		TileMapController.Instance.RemoveObjectFromMap(mapObject);
		state.ObjectPlacementState = MapObjectState.ObjectState.NONE;
		StorageController.Instance.Add(state);
		EventManager.TriggerEvent(EventManager.EventsEnum.LevelObjectStored, state.Uid);
		if (mapObject is ProductionBuildingController) {
			EventManager.TriggerEvent(EventManager.EventsEnum.ProductionBuildingStored, mapObject);
		}
		mapObject.ObjectStored();
		TouchController.Instance.EnterNormalMode();
		Destroy(mapObject.gameObject);
	}
}
