/*
 * Tracks one reward pickup from the game world to the HUD. AttachToCollectibleLayer spawns an icon
 * on the world-collectibles canvas over a world object, shows a "+amount" label for most reward
 * types and rescales the icon when the camera zoom changes. CollectObject hands the icon to an
 * ObjectCollector to animate toward HudButton, drops the zoom subscription and destroys WorldObj.
 * rewardType must be set before attaching, since it decides whether the label shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using Cheftown2;

public class CollectableReward
{

    CollectableRewardManager _collectableRewardManager;
    private ObjectMap _objectMap;
    /// <summary>
    /// Base scale multiplied by the zoom factor in ResizeOnZoomChanged; set to (1,1,1) on attach.
    /// </summary>
    public Vector3 originalScale;

    public enum RewardType
    {
        Soft,
        Hard,
        XP,
        Cols,
        Food,
        StylePoints,
        AvatarParts,
        AvatarSkins,
        Dyes
    }

    public GameObject CanvasObj
    {
        get;
        set;
    }

    public GameObject WorldObj
    {
        get;
        set;
    }

    public Vector3 WorldPosition
    {
        get;
        set;
    }

    public GameObject HudButton
    {
        get;
        set;
    }

    public RewardType rewardType
    {
        get;
        set;
    }

    public string DropSoundName
    {
        get;
        set;
    }

    public CollectableReward(CollectableRewardManager crm, GameObject hudButton)
    {
        _collectableRewardManager = crm;
        HudButton = hudButton;
    }

    public void AttachToCollectibleLayer(GameObject targetObject, Sprite rewardSprite, int amount = 0)
    {
        // Set CanvasObj as collectibles collection layer
        CanvasObj = GameObject.Instantiate(Resources.Load("Menus/Collectible") as GameObject);
        _objectMap = CanvasObj.GetComponent<ObjectMap>();
        _objectMap.Get<Image>("CollectibleImage").sprite = rewardSprite;
        // The spawned icon's PositionCollectible keeps a back reference to this reward.
        CanvasObj.GetComponent<PositionCollectible>().CollReward = this;
        CanvasObj.transform.localScale = CanvasObj.transform.localScale / 2;
        CanvasObj.transform.SetParent(MenuController.Instance.GetCanvasLayer(CanvasLayer.WorldCollectibles));

        originalScale = new Vector3(1, 1, 1);
        ResizeOnZoomChanged();
        // This subscription is removed only in CollectObject, so each attach should end in a
        // collect.
        CameraController.Instance.ZoomValueChanged += ResizeOnZoomChanged;

        // The icon starts fully transparent.
        CanvasObj.GetComponent<CanvasGroup>().alpha = 0f;
        // Food and Cols rewards show no quantity label; every other type shows "+amount", e.g.
        // "+25".
        if (rewardType == RewardType.Food || rewardType == RewardType.Cols)
        {
            _objectMap.Get("LabelQuantity").SetActive(false);
        }
        else
        {
            _objectMap.Get("LabelQuantity").SetActive(true);
            _objectMap.Get<Text>("LabelQuantity").text = string.Format("+{0}", amount.ToString());
        }

        //Position PR to position of World Object
        WorldToScreen(targetObject, CanvasObj);
    }

    #region Position pr object

    private void WorldToScreen(GameObject worldObj, GameObject canvasObj)
    {
        Camera camera = CameraController.Instance.Camera;
        // Viewport coordinates run from 0 to 1, so scaling by the reference resolution gives
        // canvas units: viewport (0.5, 0.25) with 1080x1920 gives (540, 480).
        Vector2 viewportPosition = (Vector2)camera.WorldToViewportPoint(worldObj.transform.position);
        CanvasScaler canvasScaler = MenuController.Instance.GetCanvas().GetComponent<CanvasScaler>();

        Vector2 screenPosition = worldObj.transform.position;
        screenPosition.x = viewportPosition.x * canvasScaler.referenceResolution.x;
        screenPosition.y = viewportPosition.y * canvasScaler.referenceResolution.y;

        // Move Object to calculated coords
        canvasObj.GetComponent<RectTransform>().anchoredPosition = screenPosition;
    }

    #endregion


    public void CollectObject()
    {
        // The icon is unlocked from its fixed position before the collector animates it.
        CanvasObj.GetComponent<PositionCollectible>().UnLockPosition();

        ObjectCollector collector = new ObjectCollector(
            _collectableRewardManager,
            CanvasObj, HudButton, CanvasLayer.WorldCollectibles);

        collector.AnimateCollect(rewardType);
        CameraController.Instance.ZoomValueChanged -= ResizeOnZoomChanged;
        // WorldObj is destroyed immediately, while the icon flies on.
        GameObject.Destroy(WorldObj);
    }

    public void ResizeOnZoomChanged()
    {
        // Called on attach and on every zoom change, so the icon's size follows the camera zoom.
        var scale = CameraController.Instance.GetZoomScaleFactor(1f, 0.7f);
        CanvasObj.GetComponent<RectTransform>().localScale = (originalScale * scale);
    }
}
