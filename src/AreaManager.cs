/// <summary>
/// Answers questions about the map's areas (area profiles) against the areas the player has
/// unlocked in the game's TileMapState.
/// </summary>
public class AreaManager {

	static AreaManager instance;

	static AreaManager() {
		UnityEngine.Engine.ResetHooks.Add(() => instance = null);
	}

	public static AreaManager Instance {
		get {
			if (instance == null) {
				instance = new AreaManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// True when the tile lies in an area that is not unlocked yet.
	/// </summary>
	public bool IsTileInLockedArea(int x, int y) {
		TileMapState mapState = GameState.Instance.TileMapState;
		foreach (AreaProfile area in GameProfile.Instance.GetAllProfiles<AreaProfile>()) {
			if (area.Contains(x, y) && !mapState.IsAreaUnlocked(area.ProfileId)) {
				return true;
			}
		}
		return false;
	}
}
