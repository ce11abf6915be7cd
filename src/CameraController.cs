using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The camera rig over the map: its pivot is the point looked at, and its distance is the zoom.
/// Zoom changes are announced through ZoomValueChanged.
/// </summary>
public class CameraController : MonoBehaviour {

	private const string CAMERA_MOVE_TWEEN = "CameraMoveTween";

	static CameraController instance;

	[SerializeField]
	private float minDistance = 20f;
	[SerializeField]
	private float maxDistance = 100f;
	[SerializeField]
	private float distance = 60f;

	private Camera _camera;

	/// <summary>
	/// The rig of the loaded scene; when none is loaded, one is made.
	/// </summary>
	public static CameraController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<CameraController>();
			}
			if (instance == null) {
				instance = new GameObject("CameraRig").AddComponent<CameraController>();
			}
			return instance;
		}
	}

	public event Action ZoomValueChanged;

	/// <summary>
	/// The camera under the rig; a rig without one gets a main camera as its child.
	/// </summary>
	public Camera Camera {
		get {
			if (_camera == null) {
				_camera = GetComponentInChildren<Camera>();
			}
			if (_camera == null) {
				GameObject cameraObject = new GameObject("Main Camera");
				cameraObject.tag = "MainCamera";
				cameraObject.transform.SetParent(transform, false);
				_camera = cameraObject.AddComponent<Camera>();
			}
			return _camera;
		}
	}

	void Awake() {
		if (instance == null) {
			instance = this;
		}
	}

	public float GetCameraDistance() {
		return distance;
	}

	/// <summary>
	/// Clamps to the zoom range and raises ZoomValueChanged when the value changes.
	/// </summary>
	public void SetCameraDistance(float value) {
		value = Mathf.Clamp(value, minDistance, maxDistance);
		if (value == distance) {
			return;
		}
		distance = value;
		if (ZoomValueChanged != null) {
			ZoomValueChanged();
		}
	}

	/// <summary>
	/// Interpolates from the value for the closest zoom to the value for the farthest one. For
	/// example, (1, 0.7) gives 1 at the minimum distance and 0.85 halfway.
	/// </summary>
	public float GetZoomScaleFactor(float atMinZoom, float atMaxZoom) {
		float t = (distance - minDistance) / (maxDistance - minDistance);
		return Mathf.Lerp(atMinZoom, atMaxZoom, t);
	}

	/// <summary>
	/// Moves the pivot to the world position over the duration; a running move is replaced.
	/// </summary>
	public void MoveCameraPivotToPosition(Vector3 position, float duration) {
		DOTween.Kill(CAMERA_MOVE_TWEEN);
		if (duration <= 0f) {
			transform.position = position;
			return;
		}
		transform.DOMove(position, duration, false).SetId(CAMERA_MOVE_TWEEN);
	}

	/// <summary>
	/// Moves the pivot over the given map tile and zooms to the given distance.
	/// </summary>
	public void FocusCameraOnTileMapPosition(Vector2 mapPosition, float cameraDistance, float duration) {
		Vector3 worldPosition = TileMapController.Instance.MapToWorldPosition(mapPosition);
		MoveCameraPivotToPosition(worldPosition, duration);
		SetCameraDistance(cameraDistance);
	}
}
