/*
 * Lets a finished order be dragged out of its panel. On drag start the recipe children slide
 * toward the pointer and fade out, while the item child hides its two children and grows; the item
 * then follows the mouse. Each drag starts with IsDropped unset; if it ends so, MoveToStartPositions
 * kills the tweens and restores the positions, alpha, size and child visibility saved earlier. A
 * dropped order is left as it is until the next drag.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OrderDragHandler : BaseDragHandler {
    /// <summary>
    /// Shared DOTween id for every tween started on drag, so MoveToStartPositions can kill them all
    /// at once before restoring.
    /// </summary>
    private const string ORDER_TWEEN = "Order Tween";

    [SerializeField]
    private GameObject item;
    [SerializeField]
    private Transform itemTransform;
    [SerializeField]
    private Vector3 startPosition;

    [SerializeField]
    private int numRecipes;
    [SerializeField]
    private List<Transform> transforms;
    [SerializeField]
    private List<Vector3> startPositions;

    [SerializeField]
    public Transform ParentTransform;
    [SerializeField]
    public Transform OrderViewTransform;
    [SerializeField]
    public Vector3 OrderViewTransformPos;

    Log _logger = Log.GetLogger("OrderDragHandler", Color.magenta);
    private bool isCheckmarkActive;

    public bool IsDropped { get; set; }

    protected override void OnAwoken() {
        // Children are addressed by index: with 5 children, numRecipes is 4, the item is child 3
        // and the recipes are children 0 to 2, and the last child is never touched. The item is
        // found here before SetTransforms, which reads item.transform.
        numRecipes = gameObject.transform.childCount - 1;          
        item = gameObject.transform.GetChild(numRecipes - 1).gameObject;

        SetTransforms();
    }

    protected void OnEnable() {
        SetInitialPositions();
    }

    protected virtual void SetTransforms() {
        ParentTransform = transform.parent;
        OrderViewTransform = transform;

        numRecipes = gameObject.transform.childCount - 1;
        itemTransform = item.transform;

        transforms = new List<Transform>();

        for(int i = 0; i < numRecipes - 1; i++) {
            GameObject recipe = gameObject.transform.GetChild(i).gameObject;
            transforms.Add(recipe.transform);
        }
    }

    private void Update() {
        if(OrderViewTransform) {
            OrderViewTransformPos = OrderViewTransform.position;
        }
    }

    /// <summary>
    /// Reads itemTransform, so SetTransforms must have run first. startPositions is filled in the
    /// same child order as transforms, so the two lists line up index for index.
    /// </summary>
    protected virtual void SetInitialPositions() {
        numRecipes = gameObject.transform.childCount - 1;

        startPosition = itemTransform.localPosition;

        startPositions = new List<Vector3>();

        for(int i = 0; i < numRecipes - 1; i++) {
            var recipe = gameObject.transform.GetChild(i).gameObject;
            startPositions.Add(recipe.transform.localPosition);
        }
    }

    public override void OnBeginDrag(PointerEventData data) {
        base.OnBeginDrag(data);
        IsDropped = false;

        numRecipes = gameObject.transform.childCount - 1;
        item = gameObject.transform.GetChild(numRecipes - 1).gameObject;
        itemTransform = item.transform;

        for (int i = 0; i < numRecipes - 1; i++) {
            GameObject recipe = gameObject.transform.GetChild(i).gameObject;
            recipe.GetComponent<RectTransform>().DOMove(data.position, 0.2f, false).SetId(ORDER_TWEEN);
            recipe.GetComponent<CanvasGroup>().DOFade(0f, 0.2f).SetId(ORDER_TWEEN);
        }

        // Saves whether the item's first child was visible so it can be restored as it was; the
        // second child is always turned back on.
        isCheckmarkActive = itemTransform.GetChild(0).gameObject.activeInHierarchy;
        itemTransform.GetChild(0).gameObject.SetActive(false);
        itemTransform.GetChild(1).gameObject.SetActive(false);
        item.GetComponent<RectTransform>().DOSizeDelta(new Vector2(220f, 220f), 0.2f, false).SetId(ORDER_TWEEN);
    }

    public override void OnDrag(PointerEventData data) {
        base.OnDrag(data);

        itemTransform.position = Input.mousePosition;    // no need to adjust coordinates
    }

    public override void OnEndDrag(PointerEventData data) {
        base.OnEndDrag(data);

        if(!IsDropped) {
            MoveToStartPositions();
        }
    }

    public override void OnPointerClick(PointerEventData eventData) {
        base.OnPointerClick(eventData);
        EventManager.TriggerEvent(EventManager.EventsEnum.ServingsIndicatorTap, null);
    }

    public override void OnPointerDown(PointerEventData eventData) {
        // Refreshes the saved flag; base is not called here.
        if (item != null) {
            isCheckmarkActive = itemTransform.GetChild(0).gameObject.activeInHierarchy;
        }
    }

    public override void OnPointerUp(PointerEventData eventData) {
        if (IsDropped) {
            return;
        }

        base.OnPointerUp(eventData);
        MoveToStartPositions();
    }

    void MoveToStartPositions() {
        // Kills the running move and fade tweens first; otherwise they would keep running and
        // overwrite the restored positions and alpha.
        DOTween.Kill(ORDER_TWEEN);

        if (transforms != null) {
            for (int i = 0; i < numRecipes - 1; i++) {
                transforms[i].localPosition = startPositions[i];
                transforms[i].gameObject.GetComponent<CanvasGroup>().alpha = 1f;
            }
        }

        _logger.D("item = {0}", item);
        if (item != null) {
            // Puts back the item's resting size after the 220 by 220 drag size.
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(143.8f, 172.3f);
            itemTransform.localPosition = startPosition;
            itemTransform.GetChild(0).gameObject.SetActive(isCheckmarkActive);
            itemTransform.GetChild(1).gameObject.SetActive(true);
        }
    }
}
