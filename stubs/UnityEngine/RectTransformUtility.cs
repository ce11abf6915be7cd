// Stand-in for Unity's RectTransformUtility: screen points of UI positions.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>The screen point of a world point seen through the camera; without one the point is already in overlay screen space.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}
