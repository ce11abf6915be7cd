/*
 * Flies a reward icon across the UI canvas to a HUD target, then announces the reward, grants it
 * and plays feedback on the target. The constructor either copies a world collectible's sprite
 * onto a new canvas prefab placed over its screen position, or uses the given object as it is.
 * AnimateCollect then picks one of two DOTween paths: local positions by default, or world
 * positions after UseGlobalPositions. Both sequences call OnAnimationStart when they begin and
 * OnAnimationEnd when they finish. Set the reward type and tag through the AnimateCollect overload
 * first, because the static events and GiveReward read them.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class ObjectCollector
{
    #region REWARDS ###############################################################
    public delegate void RewardAnimationStarted(CollectableReward.RewardType rewardType, string tag = "");

    public static event RewardAnimationStarted OnRewardAnimationStarted;

    public delegate void RewardAnimationFinished(CollectableReward.RewardType rewardType, string tag = "");

    public static event RewardAnimationFinished OnRewardAnimationFinished;

    private CollectableRewardManager
        _collectableRewardManager;

    private CollectableReward.RewardType
        _rewardType;

    private string _tag;
    #endregion

    ///new canvas object in MenuController, used for animation
    private GameObject _canvasCollectible;

    ///reference to any UI element that will animate flying to it
    private GameObject _hudObject;

    /// <summary>
    /// Stash, Plot etc. 
    /// 
    /// Migrating from _objectKey system so there shouldn't be anything for now.
    /// </summary>
    private string _objectKey;

    ///if the _hudObject position should be taken as global position, currently only used for Stash and Plot
    private bool _usingGlobalPositions;

    ///in case we need to animate world object we first instantiate it on canvas and it's trails after some time
    private GameObject _trailObject;

    ///for checking if the animation callback was already invoked
    private bool _animationStarted;

    public CanvasLayer menuLayer;

    /// <summary>
    /// Read only by the world-position path, where the object jumps to startScale and tweens to
    /// endScale while flying. The constructor sets both to 1.
    /// </summary>
    float startScale, endScale;



    /// <summary>
    /// Use value 1 for scaling to 1 at morph else use different value
    /// </summary>
    /// <param name="_startScale"></param>
    /// <param name="_endScale"></param>
    public void SetStartEndScale(float _startScale , float _endScale)
    {
        startScale = _startScale;
        endScale = _endScale;
    }


    ///Used for world objects that need to be animated trough screen
    public ObjectCollector(CollectableRewardManager crm, GameObject objectToCollect, GameObject hudButton,
        CanvasLayer layer)
    {

        _collectableRewardManager = crm;
        _hudObject = hudButton;
        menuLayer = layer;
        _usingGlobalPositions = false;
        startScale = 1;
        endScale = 1;
        // A world collectible gets a canvas copy. Any other object is animated directly, so it
        // must already sit on the canvas and have a "CollectibleImage" child with an Image,
        // because both animation paths fade that child.
        if (objectToCollect.GetComponent<ProductCollectibleController>())
        {
            AttachWorldCollectibleToCanvas(objectToCollect.GetComponent<ProductCollectibleController>());
        }
        else
        {
            _canvasCollectible = objectToCollect;
        }

    }

    #region Callbacks ##############################################################

    private void OnAnimationStart()
    {
        // A static event with no subscribers is null, so the check avoids a
        // NullReferenceException.
        if (OnRewardAnimationStarted != null)
        {
            OnRewardAnimationStarted.Invoke(_rewardType, _tag);
        }

        PlaySoundIfNecessary();

    }

    private void OnAnimationEnd()
    {
        if (OnRewardAnimationFinished != null)
        {
            OnRewardAnimationFinished.Invoke(_rewardType, _tag);
        }

        // With no manager the animation still ends and plays feedback, but no reward is granted.
        if (_collectableRewardManager != null)
        {
            _collectableRewardManager.GiveReward(_rewardType);
        }

        // Destruction is delayed by 0.1 s. The bounce, explode and sound calls below run in the
        // same call and do not depend on the flying object.
        UnityEngine.Object.Destroy(_canvasCollectible, .1f);
        BounceHUDButton();
        ExplodeAnimation();

        // The collect sound plays for every reward type. The flying sound in PlaySoundIfNecessary
        // plays only for Food and Cols.
        SoundController.Instance.PlayCollectSound();

    }

    private void PlaySoundIfNecessary()
    {
        switch (_rewardType)
        {
            case CollectableReward.RewardType.Food:
                SoundController.Instance.PlayGlobalSFX("RecipeFlying");
                break;
            case CollectableReward.RewardType.Cols:
                SoundController.Instance.PlayGlobalSFX("IngredientFlying");
                break;
        }
    }

    /// <summary>
    /// The two stash anchors are recognized by name and forward the hit to the BaseStashNotificator
    /// under their "Target" key. Any other HUD object needs an Animator with a "bounce" trigger.
    /// </summary>
    private void BounceHUDButton()
    {
        if (_hudObject.name == "StashDropAnchor")
        {
            _hudObject.GetComponent<ObjectMap>().Get<BaseStashNotificator>("Target").Collect();
            return;
        }
        if (_hudObject.name == "FoodStashDropAnchor")
        {
            _hudObject.GetComponent<ObjectMap>().Get<BaseStashNotificator>("Target").Collect();
            return;
        }
        _hudObject.GetComponent<Animator>().SetTrigger("bounce");
    }

    private void ExplodeAnimation()
    {
        // The stash anchors have no glow. Every other HUD object needs an ObjectMap whose
        // "GlowCollect" entry has an Animator with an "explode" trigger.
        if (_hudObject.name == "StashDropAnchor" || _hudObject.name == "FoodStashDropAnchor")
        {
            return;
        }

        _hudObject.GetComponent<ObjectMap>().Get<Animator>("GlowCollect").SetTrigger("explode");
    }

    #endregion

#region Public API ###########################################################

    public void UseGlobalPositions(bool useGlobal = true)
    {
        _usingGlobalPositions = useGlobal;
    }

    /// <summary>
    /// Starts the collecting animation.
    /// </summary>
    /// <param name="scaleFromZero">Scales the object up from zero before it flies</param>
    public void AnimateCollect(bool scaleFromZero = false)
    {

        // The global path uses world positions for both ends and ignores scaleFromZero. The local
        // path sends the HUD object's localPosition as an end point in the flying object's parent
        // space, so it lines up only when both share that space.
        if (_usingGlobalPositions)
        {
            StartCollectionAnimation(_canvasCollectible, _hudObject);
        }
        else
        {
            StartCollectionAnimation(_canvasCollectible, _hudObject.transform.localPosition, scaleFromZero);
        }
    }

    public void AnimateCollect(CollectableReward.RewardType rewardType, string tag = "", bool scaleFromZero = false)
    {
        this._rewardType = rewardType;
        _tag = tag;

        AnimateCollect(scaleFromZero);
    }

#endregion

#region HELPER ###############################################################

    private void AttachWorldCollectibleToCanvas(ProductCollectibleController collectible)
    {

        // The prefab is loaded from Resources, and its image takes the sprite from the
        // collectible's "Collectible" child SpriteRenderer.
        _canvasCollectible = UnityEngine.Object.Instantiate((Resources.Load("Menus/Collectible") as GameObject));
        _canvasCollectible.transform.FindChild("CollectibleImage").GetComponent<Image>().sprite =
            collectible.gameObject.transform.Find("Collectible").gameObject.GetComponent<SpriteRenderer>().sprite;
        // A quarter of the world scale: a collectible at scale 2 becomes 0.5.
        _canvasCollectible.transform.localScale = collectible.transform.localScale / 4;

        // Because SetParent keeps world values by default, Unity keeps the scale set above and
        // adjusts the local scale for the canvas's own scale.
        _canvasCollectible.transform.SetParent(MenuController.Instance.GetCanvasLayer(menuLayer));

        //calculate ui position of world object
        
        Vector2 uiPosition = collectible.transform.position;

        CanvasScaler canvasScaler = MenuController.Instance.GetCanvas().GetComponent<CanvasScaler>();

        // Viewport coordinates run 0 to 1 and are stretched over the reference resolution. For
        // example, viewport (0.5, 0.25) with a 1080×1920 reference gives (540, 480). That is the
        // canvas point when the prefab is anchored at the bottom-left corner.
        Vector3 viewportPoint = CameraController.Instance.Camera.WorldToViewportPoint(collectible.transform.position);

        uiPosition.x = (viewportPoint.x * canvasScaler.referenceResolution.x);
        uiPosition.y = (viewportPoint.y * canvasScaler.referenceResolution.y);

        _canvasCollectible.GetComponent<RectTransform>().anchoredPosition = uiPosition;

    }

    /// <summary>
    /// The run takes 1 s of optional pop-in (0.25 + 0.35 + 0.4), then a 0.6 s flight eased with
    /// InCirc, a 0.01 s fade and the end callback.
    /// </summary>
    private void StartCollectionAnimation(GameObject animatedObject, Vector3 endPosition, bool scaleFromZero)
    {
        float duration = 1f;
        Color pathColor = Color.red;

        Vector3 mid = new Vector3(endPosition.x + (Screen.width / 5), endPosition.y - (Screen.height / 4),
            endPosition.z);
        Vector3 start = animatedObject.transform.localPosition;
        int direction = start.x > endPosition.x ? 1 : -1;
        // The control point is half the start-to-end vector, turned 10° about the view axis, with
        // the sign chosen by direction. From (200,0) to (0,0) it is about (101.5, -17.4). From
        // (0,0) to (200,0) it is about (98.5, -17.4). Either way the curve sags below the straight
        // line.
        Vector3 pathMid = start + Quaternion.AngleAxis(-10 * direction, Vector3.back) * ((endPosition - start) * 0.5f);

        Sequence sequence = DOTween.Sequence();
        sequence.OnStart(OnAnimationStart);
        if (scaleFromZero)
        {
            // The object starts at zero scale, overshoots to 1.2, settles at 0.9 and ends at 1
            // before it starts moving.
            animatedObject.transform.localScale = Vector3.zero;
            sequence.Append(animatedObject.transform.DOScale(Vector3.one*1.2f, duration*0.25f));
            sequence.Append(animatedObject.transform.DOScale(Vector3.one*0.9f, duration*0.35f));
            sequence.Append(animatedObject.transform.DOScale(Vector3.one, duration*0.4f));
        }

        sequence.Append(
            animatedObject.transform.DOLocalPath(new[] {pathMid, endPosition}, duration*0.6f, PathType.CatmullRom,
                PathMode.Full3D, 10).SetEase(Ease.InCirc));
        // This fades _canvasCollectible, which is the same object AnimateCollect passes in as
        // animatedObject.
        sequence.Append(
            _canvasCollectible.transform.FindChild("CollectibleImage").GetComponent<Image>().DOFade(0, 0.01f));
        sequence.AppendCallback(OnAnimationEnd);
    }

    private void StartCollectionAnimation(GameObject animatedObject, GameObject targetObject)
    {
        Vector3 endPosition = targetObject.transform.position;
        Color pathColor = Color.red;

        Vector3 mid = new Vector3(endPosition.x + (Screen.width / 5), endPosition.y - (Screen.height / 4),
            endPosition.z);
        Vector3 start = animatedObject.transform.position;

        Log.Ds("<color=red>ObjectCollector</color>", "StartCollectionAnimation: start:{0} mid:{1}, end:{2}", start,
            mid, endPosition);

        int direction = start.x > endPosition.x ? 1 : -1;
        Vector3 pathMid = start + Quaternion.AngleAxis(-10 * direction, Vector3.back) * ((endPosition - start) * 0.5f);

        // Uniform scale from SetStartEndScale. The Join below shrinks or grows it over 0.5 s while
        // the 0.6 s path runs, so the scale change ends just before arrival.
        animatedObject.transform.localScale = Vector3.one*startScale;

        Sequence sequence = DOTween.Sequence();
        sequence.OnStart(OnAnimationStart);
        sequence.Append(animatedObject.transform.DOPath(new[] {pathMid, endPosition}, .6f, PathType.CatmullRom,
            PathMode.Full3D, 10).SetEase(Ease.InCirc));
        sequence.Join(animatedObject.transform.DOScale(endScale, .5f));

        sequence.Append(
            _canvasCollectible.transform.FindChild("CollectibleImage").GetComponent<Image>().DOFade(0, 0.01f));
        sequence.AppendCallback(OnAnimationEnd);
    }

#endregion
}
