/*
 * Keeps a reward icon on the world-collectibles layer over the world object it came from while
 * the camera moves. UnLockPosition frees it, so the collector can fly it to the HUD.
 */
using UnityEngine;
using UnityEngine.UI;

public class PositionCollectible : MonoBehaviour
{
    public CollectableReward CollReward;

    public bool IsLocked { get; private set; }

    private void Awake()
    {
        IsLocked = true;
    }

    public void UnLockPosition()
    {
        IsLocked = false;
    }

    private void LateUpdate()
    {
        if (!IsLocked || CollReward == null || CollReward.WorldObj == null)
        {
            return;
        }

        Camera camera = CameraController.Instance != null ? CameraController.Instance.Camera : null;
        CanvasScaler scaler = MenuController.Instance != null ? MenuController.Instance.GetCanvas().GetComponent<CanvasScaler>() : null;
        RectTransform rect = GetComponent<RectTransform>();
        if (camera == null || scaler == null || rect == null)
        {
            return;
        }

        // Viewport coordinates scaled by the reference resolution give canvas units.
        Vector3 viewport = camera.WorldToViewportPoint(CollReward.WorldObj.transform.position);
        rect.anchoredPosition = new Vector2(viewport.x * scaler.referenceResolution.x, viewport.y * scaler.referenceResolution.y);
    }
}
