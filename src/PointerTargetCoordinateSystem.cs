/// <summary>
/// Space a followed target lives in: the 3D map (converted through the camera) or the UI canvas.
/// </summary>
public enum PointerTargetCoordinateSystem {
	World,
	UI
}
