using ELVIVEX;
using UnityEngine;

/// <summary>
/// Knows whether the map shown is a friend's restaurant being visited rather than the player's own.
/// </summary>
public class VisitController {

	static VisitController instance;

	static VisitController() {
		Engine.ResetHooks.Add(() => instance = null);
	}

	public static VisitController Instance {
		get {
			if (instance == null) {
				instance = new VisitController();
			}
			return instance;
		}
	}

	/// <summary>
	/// False at home, which is where every game starts.
	/// </summary>
	public bool IsInVisit { get; set; }

	/// <summary>
	/// Visits a friend's restaurant: asks the server for the friend's save, announces the visit and
	/// hands the save to GameState. False, with nothing changed, when the server has no save.
	/// </summary>
	public bool StartVisit(string userId) {
		JSONObject save = OnlineGameBridge.Instance.GetVisitSave(userId);
		if (!save.HasField("user")) {
			Debug.LogWarning("No save to visit for " + userId);
			return false;
		}
		EventManager.EventBus.Publish(new VisitStarting());
		IsInVisit = true;
		GameState.Instance.OnSaveGameReceived(save);
		return true;
	}
}
