/*
 * Drives the ingredient icon dragged out of the plot collect menu. On drag start it snaps to its
 * anchor, shrinks, fades in and asks the menu to show drop areas. Each drag frame it follows the
 * pointer and collects from an unlocked subplot that has a product and whose screen rect overlaps
 * a square around the pointer. On drag end it hides itself, restores its scale, and notifies the
 * menu and the tutorial. SetDropPositions must run before dragging, because it supplies the
 * subplots and creates the collected list.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlotCollectDragHandler : BaseDragHandler
{
    private RectTransform _rectTransform;

    [SerializeField]
    private Vector3 _originPosition;

    [SerializeField]
    private Vector2 _dragPosition;

    [SerializeField]
    private IngredientPlotController.SubplotData[] _availableDropPositions;

    /// <summary>
    /// Subplots already collected since the last SetDropPositions, that is in this drag; those of
    /// earlier drags come in without a product.
    /// </summary>
    [SerializeField]
    private List<GameObject> _dropPlots;

    private const double DISTANCE = 20d;

    public PlotCollectMenu ParentMenu;
    public Transform ParentAnchor;

    public bool IsDropped { get; set; }

    public delegate void DragBegan();

    public event DragBegan OnDragBegin;

    /// <summary>
    /// True once any drop happens during the current drag. It is reported to the tutorial at drag
    /// end and then reset.
    /// </summary>
    private bool _hasFirstPlotDropped = false;

    public delegate void Dropped();

    public event Dropped OnDropped;

    private Log _logger = Log.GetLogger("PPDragH", Color.magenta);

    protected override void OnAwoken()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    protected void OnEnable()
    {
        CalculateOriginalPosition();
    }

    protected void OnDisable()
    {
        // Leaves the icon invisible until OnBeginDrag fades it in.
        GetComponent<CanvasGroup>().alpha = 0f;
    }

    /// <summary>
    /// Moves to the anchor's anchoredPosition first, then records the resulting world position as
    /// the origin.
    /// </summary>
    private void CalculateOriginalPosition()
    {
        if (ParentAnchor)
            _rectTransform.anchoredPosition = ParentAnchor.GetComponent<RectTransform>().anchoredPosition;

        _originPosition = transform.position;
    }

    public override void OnBeginDrag(PointerEventData data)
    {
        base.OnBeginDrag(data);
        CalculateOriginalPosition();

        transform.SetAsLastSibling();

        _rectTransform.DOScale(Vector3.one * 0.75f, 0.6f)
            .SetEase(Ease.InOutBack)
            .SetId("drag");

        GetComponent<CanvasGroup>().DOFade(1f, 0.2f);

        ParentMenu.DetachDraggedCell(gameObject);

        ParentMenu.SetDropAreas();

        IsDropped = false;
    }

    public override void OnDrag(PointerEventData data)
    {
        base.OnDrag(data);
        // When a touch is present, the first touch replaces the mouse position.
        var pos = Input.mousePosition;

        if (Input.touchCount > 0)
        {
            _logger.D("<Drag> Change to touch: {0} => {1}", pos, Input.GetTouch(0).position);
            pos = Input.GetTouch(0).position;
        }

        _dragPosition = pos;

        transform.position = pos;

        if (CheckIfShouldDrop(pos))
            Drop(pos);
    }

    private bool CheckIfShouldDrop(Vector3 dragPosition)
    {
        var d = dragPosition;

        var radius = ParentMenu.Appliance.DragSensitivityRadius;

        // Example: radius 30 at pointer (200,100) gives a square spanning x 170–230 and y 70–130.
        var rect = new Rect(d.x - radius, d.y - radius, radius * 2, radius * 2);

        for (var i = 0; i < _availableDropPositions.Length; i++)
        {
            if (_availableDropPositions[i].Product == null)
                continue;

            var isWithinRect = _availableDropPositions[i].DropArea.ScreenRect.Overlaps(rect);
            var hasNotBeenDroppedAlready = !_dropPlots.Contains(_availableDropPositions[i].Subplot);
            var isUnlocked = _availableDropPositions[i].IsUnlocked;

            var shouldDrop = isWithinRect && hasNotBeenDroppedAlready && isUnlocked;

            if (shouldDrop)
            {
                return true;
            }
        }

        return false;
    }

    private void Drop(Vector3 dropPosition)
    {
        var d = dropPosition;

        var radius = ParentMenu.Appliance.DragSensitivityRadius;

        var rect = new Rect(d.x - radius, d.y - radius, radius * 2, radius * 2);

        GameObject target = null;

        // The loop does not stop at a match, so when several subplots qualify the last one in the
        // array is collected. At most one is collected per drag frame.
        for (var i = 0; i < _availableDropPositions.Length; i++)
        {
            if (_availableDropPositions[i].Product == null)
                continue;

            var isWithinRect = _availableDropPositions[i].DropArea.ScreenRect.Overlaps(rect);
            var hasNotBeenDroppedAlready = !_dropPlots.Contains(_availableDropPositions[i].Subplot);
            var isUnlocked = _availableDropPositions[i].IsUnlocked;

            var shouldDrop = isWithinRect && hasNotBeenDroppedAlready && isUnlocked;

            if (shouldDrop)
            {
                target = _availableDropPositions[i].Subplot;
            }
        }

        if (target != null)
        {
            _logger.D("<color=red>DROP</color> at {0}!", target);
            _dropPlots.Add(target);
            IsDropped = true;
            ParentMenu.IngredientCollect(target);
            _hasFirstPlotDropped = true;
        }
    }

    public override void OnEndDrag(PointerEventData data)
    {
        base.OnEndDrag(data);

        // Both branches hide the icon.
        if (!IsDropped)
            Hide();
        else
            Hide();

        // Stops the shrink tween before scaling back. Completing or killing the new tween both
        // leave the scale at exactly one.
        DOTween.Kill("drag", false);
        _rectTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            _rectTransform.localScale = Vector3.one;
        }).OnKill(() =>
        {
            _rectTransform.localScale = Vector3.one;
        });

        ParentMenu.DisableDropAreas();

        ParentMenu.CloseIfDone();

        ParentMenu.DraggingDone();

        TutorialController.Instance.UpdateStickyEvent(TutorialEventType.PlotIngredientCollected, 0);
        TutorialController.Instance.UpdateStickyEvent(TutorialEventType.PlotCollectDragEnded, _hasFirstPlotDropped);
        _hasFirstPlotDropped = false;
    }

    private void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void SetDropPositions(IngredientPlotController.SubplotData[] positions)
    {
        _logger.D("<SetDropPositions> {0}", positions.Length);
        _availableDropPositions = positions;
        _dropPlots = new List<GameObject>();
    }
}
