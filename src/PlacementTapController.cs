using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tap handler while one map object is being placed (bought, taken out of the storage, or picked
/// up to move). Dragging moves the object over the map tiles; a tap on the object confirms the
/// place when it is free, reporting the purchase, the placement from storage or the move. Until
/// then the edit buttons show whether the spot is blocked.
/// </summary>
public class PlacementTapController : ITapHandler {

	private readonly MapObjectController target;
	private readonly Vector2 startPosition;
	private readonly int startRotation;

	public PlacementTapController(MapObjectController target) {
		this.target = target;
		startPosition = target.State.GetMapSnapPosition();
		startRotation = target.State.Rotation;
	}

	public MapObjectController Target {
		get { return target; }
	}

	#region Map geometry

	/// <summary>
	/// True when part of the object's footprint lies outside the map.
	/// </summary>
	public static bool IsTargetObjectOutsideMap(MapObjectController mapObject) {
		Vector2 position = mapObject.State.GetMapSnapPosition();
		Vector2 size = Footprint(mapObject.State);
		Vector2 dimensions = TileMapController.Instance.dimensions;
		return position.x < 0 || position.y < 0 || position.x + size.x > dimensions.x || position.y + size.y > dimensions.y;
	}

	/// <summary>
	/// The tile under the screen point, moved in so the whole footprint fits on the map.
	/// </summary>
	public static Vector2 GetClampedMapPosition(Vector3 screenPosition, MapObjectController mapObject) {
		Vector2 tile = TileMapController.Instance.Map.ScreenToTileCoordinates(screenPosition);
		Vector2 size = Footprint(mapObject.State);
		Vector2 dimensions = TileMapController.Instance.dimensions;
		float x = Mathf.Clamp(tile.x, 0, dimensions.x - size.x);
		float y = Mathf.Clamp(tile.y, 0, dimensions.y - size.y);
		return new Vector2(x, y);
	}

	private static Vector2 Footprint(MapObjectState state) {
		return state.Rotation % 2 == 1 ? new Vector2(state.SizeZ, state.SizeX) : new Vector2(state.SizeX, state.SizeZ);
	}

	#endregion

	#region Placement

	public bool IsSnapPossible {
		get { return TileMapController.Instance.Map.IsSnapPossible(target, target.State.GetMapSnapPosition()); }
	}

	/// <summary>
	/// Shows on the edit buttons whether the object can be put down where it is.
	/// </summary>
	public void RefreshConstructionMenu() {
		if (IsSnapPossible) {
			EditObjectController.Instance.SetClearMode();
		}
		else {
			EditObjectController.Instance.SetBlockingMode();
		}
	}

	/// <summary>
	/// Moves the object to a tile, keeping its whole footprint on the map.
	/// </summary>
	public void MoveTo(Vector2 tile) {
		Vector2 size = Footprint(target.State);
		Vector2 dimensions = TileMapController.Instance.dimensions;
		tile = new Vector2(Mathf.Clamp(tile.x, 0, dimensions.x - size.x), Mathf.Clamp(tile.y, 0, dimensions.y - size.y));
		target.State.SetMapSnapPosition(tile);
		target.transform.localPosition = target.State.GetSnapPosition();
		RefreshConstructionMenu();
	}

	/// <summary>
	/// Turns the object a quarter.
	/// </summary>
	public void Rotate() {
		target.SetRotation(target.State.Rotation + 1);
		RefreshConstructionMenu();
	}

	/// <summary>
	/// Puts the object down when the spot is free: marks it placed, lets it settle (a chair turns to
	/// its table), reports how it ends up by where it came from and returns to normal mode.
	/// Returns false when the spot is blocked.
	/// </summary>
	public bool ConfirmPlacement() {
		if (!IsSnapPossible) {
			EditObjectController.Instance.SetBlockingMode();
			return false;
		}

		MapObjectState state = target.State;
		MapObjectState.ObjectState origin = state.ObjectPlacementState;
		state.ObjectPlacementState = MapObjectState.ObjectState.PLACED;
		target.ObjectMoved(false);
		Vector2 position = state.GetMapSnapPosition();
		switch (origin) {
			case MapObjectState.ObjectState.FROM_STORAGE:
				EventManager.TriggerEvent(EventManager.EventsEnum.StoredPlaced, state.Uid, new Dictionary<string, object> {
					{ "x", (int)position.x }, { "y", (int)position.y }, { "orientation", state.Rotation }
				});
				break;
			case MapObjectState.ObjectState.FROM_SHOP:
				EventManager.TriggerEvent(EventManager.EventsEnum.LevelObjectBought, state.Uid, state.Profile.ProfileId, position, state.Rotation);
				break;
			default:
				if (position != startPosition || state.Rotation != startRotation) {
					EventManager.TriggerEvent(EventManager.EventsEnum.LevelObjectMoved, state.Uid, position, state.Rotation);
				}
				break;
		}
		TouchController.Instance.EnterNormalMode();
		return true;
	}

	/// <summary>
	/// Gives up the placement: an object bought or taken from the storage is cancelled (its
	/// CancelConstruction listens for this), a moved one goes back to where it was.
	/// </summary>
	public void CancelPlacement() {
		MapObjectState.ObjectState origin = target.State.ObjectPlacementState;
		if (origin == MapObjectState.ObjectState.FROM_STORAGE || origin == MapObjectState.ObjectState.FROM_SHOP) {
			EventManager.TriggerEvent(EventManager.EventsEnum.ConstructionCancelClicked);
		}
		else {
			target.SetRotation(startRotation);
			target.State.SetMapSnapPosition(startPosition);
			target.transform.localPosition = target.State.GetSnapPosition();
		}
		TouchController.Instance.EnterNormalMode();
	}

	#endregion

	#region ITapHandler

	public void OnEnter() {
		EditObjectController.Instance.ShowButtons(target.State);
	}

	public void OnExit() {
		EditObjectController.Instance.HideButtons();
	}

	/// <summary>
	/// A tap on the object being placed confirms it; taps elsewhere are ignored.
	/// </summary>
	public void OnTap(PointerEventData data, GameObject exactObjectTapped = null) {
		if (exactObjectTapped == target.gameObject) {
			ConfirmPlacement();
		}
	}

	/// <summary>
	/// A long tap while placing changes nothing.
	/// </summary>
	public void OnLongTap(PointerEventData data = null) {
	}

	public void OnPointerDown(PointerEventData data) {
	}

	public void OnPointerUp(PointerEventData data) {
	}

	public void OnBeginDrag(PointerEventData data) {
	}

	/// <summary>
	/// The object follows the pointer from tile to tile.
	/// </summary>
	public void OnDrag(PointerEventData data) {
		MoveTo(TileMapController.Instance.Map.ScreenToTileCoordinates(data.position));
	}

	public void OnEndDrag(PointerEventData data) {
		RefreshConstructionMenu();
	}

	public void OnDrop(PointerEventData data) {
	}

	#endregion
}
