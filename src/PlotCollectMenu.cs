/*
 * The menu that opens over a ripe ingredient plot. Its cells carry PlotCollectDragTrigger; a drag
 * from a cell is handed to the one PlotCollectDragHandler (ObjectMap key "DragHandler"), which
 * follows the pointer and collects from the subplots it passes over. Each collect raises
 * IngredientCollected with the subplot for the plot to act on; once no ripe, unlocked subplot is
 * left, the menu closes after the drag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[PrefabLocation("PlotCollectMenu")]
public class PlotCollectMenu : BaseMenu
{
    private const string OMK_DRAG_HANDLER = "DragHandler";

    private IngredientPlotController.SubplotData[] _subplots = new IngredientPlotController.SubplotData[0];
    private readonly HashSet<GameObject> _collected = new HashSet<GameObject>();
    private PlotCollectDragHandler _dragHandler;
    private GameObject _draggedCell;

    /// <summary>
    /// Raised once per subplot collected by a drag, with that subplot.
    /// </summary>
    public event Action<GameObject> IngredientCollected;

    /// <summary>
    /// The plot the menu was opened for.
    /// </summary>
    public IngredientPlotController Appliance { get; private set; }

    /// <summary>
    /// The product id of the cell being dragged, or 0.
    /// </summary>
    public int DraggedProductId { get; private set; }

    public bool IsDragging { get; private set; }

    public bool DropAreasShown { get; private set; }

    public static PlotCollectMenu Create()
    {
        return MenuController.Instance.GetMenuObject<PlotCollectMenu>(GetPrefabPath<PlotCollectMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf);

        _dragHandler = _objectMap != null ? _objectMap.Get<PlotCollectDragHandler>(OMK_DRAG_HANDLER) : null;
        if (_dragHandler != null)
        {
            _dragHandler.ParentMenu = this;
        }

        foreach (PlotCollectDragTrigger trigger in GetComponentsInChildren<PlotCollectDragTrigger>(true))
        {
            trigger.ParentMenu = this;
        }
    }

    /// <summary>
    /// Opens the menu for a plot and the subplots a drag can collect from.
    /// </summary>
    public void Open(IngredientPlotController appliance, IngredientPlotController.SubplotData[] subplots)
    {
        Appliance = appliance;
        _subplots = subplots ?? new IngredientPlotController.SubplotData[0];
        _collected.Clear();
        Open();
        TutorialController.Instance.UpdateStickyEvent(TutorialEventType.PlotCollectMenuOpened, gameObject);
    }

    /// <summary>
    /// Starts a drag from a cell: the drag handler takes the cell's place and gets the plot's
    /// subplots as they are now.
    /// </summary>
    public void SetupDragHandler(PointerEventData data, int productProfileId, GameObject cell)
    {
        _subplots = Appliance.GetSubplotData();
        DraggedProductId = productProfileId;
        _draggedCell = cell;
        IsDragging = true;

        if (_dragHandler == null)
        {
            return;
        }

        _dragHandler.ParentMenu = this;
        _dragHandler.ParentAnchor = cell.transform;
        _dragHandler.SetDropPositions(_subplots);
        _dragHandler.gameObject.SetActive(true);
        _dragHandler.transform.position = cell.transform.position;
    }

    /// <summary>
    /// Passes one stage of the cell's drag on to the drag handler.
    /// </summary>
    public void UpdateDragHandler(PointerEventData data, PlotCollectDragTrigger.Phase phase)
    {
        if (_dragHandler == null || !_dragHandler.gameObject.activeInHierarchy)
        {
            return;
        }

        switch (phase)
        {
            case PlotCollectDragTrigger.Phase.Begin:
                _dragHandler.OnBeginDrag(data);
                break;
            case PlotCollectDragTrigger.Phase.Drag:
                _dragHandler.OnDrag(data);
                break;
            case PlotCollectDragTrigger.Phase.End:
                _dragHandler.OnEndDrag(data);
                break;
        }
    }

    /// <summary>
    /// Moves the dragged object to the top of the menu so it is drawn above the cells.
    /// </summary>
    public void DetachDraggedCell(GameObject draggedObject)
    {
        draggedObject.transform.SetParent(transform, true);
        draggedObject.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Shows the drop area of every ripe, unlocked subplot not collected yet.
    /// </summary>
    public void SetDropAreas()
    {
        DropAreasShown = true;
        foreach (IngredientPlotController.SubplotData subplot in _subplots)
        {
            SetDropAreaActive(subplot, IsCollectable(subplot));
        }
    }

    public void DisableDropAreas()
    {
        DropAreasShown = false;
        foreach (IngredientPlotController.SubplotData subplot in _subplots)
        {
            SetDropAreaActive(subplot, false);
        }
    }

    public void IngredientCollect(GameObject subplot)
    {
        _collected.Add(subplot);
        if (IngredientCollected != null)
        {
            IngredientCollected(subplot);
        }
    }

    /// <summary>
    /// Closes the menu when no ripe, unlocked subplot is left to collect.
    /// </summary>
    public void CloseIfDone()
    {
        foreach (IngredientPlotController.SubplotData subplot in _subplots)
        {
            if (IsCollectable(subplot))
            {
                return;
            }
        }
        Close();
    }

    public void DraggingDone()
    {
        IsDragging = false;
        DraggedProductId = 0;
        _draggedCell = null;
    }

    private bool IsCollectable(IngredientPlotController.SubplotData subplot)
    {
        return subplot.Product != null && subplot.IsUnlocked && !_collected.Contains(subplot.Subplot);
    }

    private static void SetDropAreaActive(IngredientPlotController.SubplotData subplot, bool active)
    {
        if (subplot.DropArea != null)
        {
            subplot.DropArea.gameObject.SetActive(active);
        }
    }
}
