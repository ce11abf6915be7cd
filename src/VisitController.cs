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
}
