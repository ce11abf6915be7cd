using UnityEngine;

/// <summary>
/// The area over a plot's subplot where a dragged ingredient icon collects it: a square of Size
/// pixels around the subplot's projection on the screen.
/// </summary>
public class SubplotDropArea : MonoBehaviour {

	public float Size = 80f;

	public Rect ScreenRect {
		get {
			Vector3 viewport = CameraController.Instance.Camera.WorldToViewportPoint(transform.position);
			float x = viewport.x * Screen.width;
			float y = viewport.y * Screen.height;
			return new Rect(x - Size / 2f, y - Size / 2f, Size, Size);
		}
	}
}
