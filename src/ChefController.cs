using UnityEngine;

/// <summary>
/// The chef. It stands at its place in the kitchen and goes back there when an appliance it might
/// be working at leaves the map.
/// </summary>
public class ChefController : CharacterController {

	/// <summary>
	/// Where the chef stands when not working; its position when it first starts.
	/// </summary>
	public Vector3 IdlePosition;

	void Start() {
		IdlePosition = transform.position;
	}

	public void ApplianceRemovedFromMap() {
		WalkTo(IdlePosition);
	}
}
