using UnityEngine;
using UnityEngine.UI;

/*
 *  Stores information about a single reward. CollectableReward is passed to special ObjectCollector objects
 *  that run object animations.
 *  
 *  We instantiate a collectable image, and and attach it to our map object.
 *  There we can do the WorldToScreen transformation. After that we move the image to MenuCanvasRT.
 *  We save that in CollectableRewardManager, which the instatiates the ObjectCollector which launches the animations
*/
public class CollectableReward
{
    private CollectableRewardManager _collectableRewardManager;
    private ObjectMap _objectMap;
    public Vector3 originalScale;

    /// <summary>
    /// HudButton is the target handed to ObjectCollector when the reward is collected.
    /// </summary>
    public CollectableReward(CollectableRewardManager crm, GameObject hudButton)
    {
      _collectableRewardManager = crm;
      HudButton = hudButton;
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

    /// <summary>
    /// Set rewardType before calling this; it decides whether the quantity label is shown.
    /// </summary>
    public void AttachToCollectibleLayer(GameObject targetObject, Sprite rewardSprite, int amount=0)
    {
        // Create the collectable object, add ObjectMap
        this.CanvasObj = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Menus/Collectible"));
        _objectMap = this.CanvasObj.GetComponent<ObjectMap>();
        _objectMap.Get<UnityEngine.UI.Image>("CollectibleImage").sprite = rewardSprite;

        // Lock position to Object
        this.CanvasObj.GetComponent<PositionCollectible>().CollReward = this;

        // Attach to MenuCanvasRT to GUI screen
        this.CanvasObj.transform.localScale = this.CanvasObj.transform.localScale / 2;
        this.CanvasObj.transform.SetParent(MenuController.Instance.GetCanvasLayer(CanvasLayer.WorldCollectibles));
        originalScale = new Vector3(1f, 1f, 1f);
        ResizeOnZoomChanged();
        // This handler is removed only in CollectObject.
        CameraController.Instance.ZoomValueChanged += ResizeOnZoomChanged;
        this.CanvasObj.GetComponent<CanvasGroup>().alpha = 0;

        // Set the collectible's image and quantity
        // Hide the quantity text if the collectible is a food item
        if (rewardType == RewardType.Food || rewardType == RewardType.Cols) {
            // Food and Cols hide the amount. Every other type shows it as "+N", so amount 25 shows
            // "+25".
            _objectMap.Get("LabelQuantity").SetActive(false);
        } else {
            _objectMap.Get("LabelQuantity").SetActive(true);
            _objectMap.Get<UnityEngine.UI.Text>("LabelQuantity").text = string.Format("+{0}", amount.ToString());
        }
        // Set position on collectible layer in GameScreen 
        WorldToScreen(targetObject, CanvasObj);
    }

    // Transform position from worldspace to canvas space
    private void WorldToScreen(GameObject worldObj, GameObject canvasObj)
    {
        Vector2 tempPos = new Vector2(worldObj.transform.position.x, worldObj.transform.position.y);

        Camera gameCamera = CameraController.Instance.Camera;
        CanvasScaler canvasScaler = MenuController.Instance.GetCanvas().GetComponent<CanvasScaler>();
        // Viewport coordinates run 0..1, so scaling by the reference resolution gives reference
        // units. Viewport (0.5, 0.25) with 1920x1080 gives (960, 270), which matches only when the
        // object is anchored bottom-left.
        Vector2 uiPosition = gameCamera.WorldToViewportPoint(worldObj.transform.position);
        tempPos.x = uiPosition.x * canvasScaler.referenceResolution.x;
        tempPos.y = uiPosition.y * canvasScaler.referenceResolution.y;

        canvasObj.GetComponent<RectTransform>().anchoredPosition = tempPos;
    }

    public void CollectObject()
    {
        // Animate collect
        // Get the collectible canvas object unlocked from world object
        this.CanvasObj.GetComponent<PositionCollectible>().UnLockPosition();

        // Pass the collectable reward on to the object collector object
        ObjectCollector rewardsCollector = new ObjectCollector(_collectableRewardManager, CanvasObj, HudButton, CanvasLayer.WorldCollectibles);

        // For world rewards, do not send in order id to ObjectCollector, as the order id is used to modify the order and not the amount.
        rewardsCollector.AnimateCollect(rewardType, string.Empty);
        // After this, zoom changes no longer touch CanvasObj.
        CameraController.Instance.ZoomValueChanged -= ResizeOnZoomChanged;
        // Only the world object is destroyed; CanvasObj now belongs to the ObjectCollector
        // animation.
        MonoBehaviour.Destroy(WorldObj);
    }

    public void ResizeOnZoomChanged()
    {
        // originalScale is (1,1,1), so the final scale equals the zoom factor.
        var scaleFactor = CameraController.Instance.GetZoomScaleFactor(1f, 0.7f);
        this.CanvasObj.GetComponent<RectTransform>().localScale = originalScale * scaleFactor;
    }

    public enum RewardType
    {
        Soft,
        Hard,
        XP,
        Cols,
        Food,
        StylePoints,
    }
}
