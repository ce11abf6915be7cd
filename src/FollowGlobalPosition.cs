using UnityEngine;

/// <summary>
/// Keeps a UI object over a target every frame while Active. A world target is projected through
/// the map camera to screen space; a UI target is followed directly. The offset can shrink or grow
/// with the camera zoom.
/// </summary>
public class FollowGlobalPosition : MonoBehaviour {

	public Transform Target;

	public bool Active;

	/// <summary>
	/// Screen-space offset added to the followed position.
	/// </summary>
	public Vector3 Offset;

	public bool ScaleOffsetWithCameraZoom;
	/// <summary>
	/// Offset scale at the closest zoom.
	/// </summary>
	public float OffsetScaleMin = 1f;
	/// <summary>
	/// Offset scale at the farthest zoom.
	/// </summary>
	public float OffsetScaleMax = 1f;

	/// <summary>
	/// When set, OverriddenTargetSpace is used instead of guessing the space from the target (a
	/// RectTransform is UI, anything else the world).
	/// </summary>
	public bool OverrideTargetSpace;
	public PointerTargetCoordinateSystem OverriddenTargetSpace;

	public PointerTargetCoordinateSystem TargetSpace {
		get {
			if (OverrideTargetSpace) {
				return OverriddenTargetSpace;
			}
			return Target is RectTransform ? PointerTargetCoordinateSystem.UI : PointerTargetCoordinateSystem.World;
		}
	}

	void LateUpdate() {
		if (Active && Target != null) {
			UpdatePosition();
		}
	}

	public void UpdatePosition() {
		Vector3 offset = Offset;
		if (ScaleOffsetWithCameraZoom) {
			offset *= CameraController.Instance.GetZoomScaleFactor(OffsetScaleMin, OffsetScaleMax);
		}

		if (TargetSpace == PointerTargetCoordinateSystem.UI) {
			transform.position = Target.position + offset;
		}
		else {
			// Viewport (0..1) scaled by the screen size gives screen coordinates.
			Vector3 viewport = CameraController.Instance.Camera.WorldToViewportPoint(Target.position);
			transform.position = new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, 0f) + offset;
		}
	}
}
