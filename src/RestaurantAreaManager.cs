using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The restaurant's expands: parts of the map (area profiles) the player has opened for building.
/// Every expand still closed gets a divider at its corner, so the closed part shows as walled off;
/// the dividers are rebuilt whenever the save's expands have been read.
/// </summary>
public class RestaurantAreaManager {

	static RestaurantAreaManager instance;

	static RestaurantAreaManager() {
		Engine.ResetHooks.Add(() => instance = null);
	}

	public static RestaurantAreaManager Instance {
		get {
			if (instance == null) {
				instance = new RestaurantAreaManager();
			}
			return instance;
		}
	}

	private readonly List<int> unlockedExpands = new List<int>();
	private readonly List<DividerController> dividers = new List<DividerController>();

	public void AddUnlockedExpand(int areaId) {
		if (!unlockedExpands.Contains(areaId)) {
			unlockedExpands.Add(areaId);
		}
	}

	public bool IsExpandUnlocked(int areaId) {
		return unlockedExpands.Contains(areaId);
	}

	/// <summary>
	/// After the built-in save: the dividers follow its expands.
	/// </summary>
	public void OnInitialSaveGameLoaded() {
		LoadRestaurantDividers();
	}

	/// <summary>
	/// After the player's save: the dividers follow its expands.
	/// </summary>
	public void OnSaveGameLoaded() {
		LoadRestaurantDividers();
	}

	/// <summary>
	/// Replaces the dividers: one (of the first divider profile) at the corner of every expand not
	/// unlocked. Without a divider profile there are none. Dividers are placed on the map but not
	/// saved.
	/// </summary>
	public void LoadRestaurantDividers() {
		foreach (DividerController divider in dividers) {
			if (divider != null) {
				TileMapController.Instance.Map.RemoveObject(divider);
				Object.Destroy(divider.gameObject);
			}
		}
		dividers.Clear();

		List<DividerProfile> dividerProfiles = GameProfile.Instance.GetAllProfiles<DividerProfile>();
		if (dividerProfiles.Count == 0) {
			return;
		}
		foreach (AreaProfile area in GameProfile.Instance.GetAllProfiles<AreaProfile>()) {
			if (IsExpandUnlocked(area.ProfileId)) {
				continue;
			}
			DividerController divider = MapObjectController.CreateObject(dividerProfiles[0].ProfileId) as DividerController;
			if (divider == null) {
				continue;
			}
			divider.State.SetMapSnapPosition(new Vector2(area.X, area.Y));
			divider.transform.localPosition = divider.State.GetSnapPosition();
			TileMapController.Instance.AddMapObjectToMap(divider);
			dividers.Add(divider);
		}
	}
}
