/*
 * Acts as the source cell the player presses to start a collect drag. With no ParentMenu it
 * ignores every event. Otherwise it forwards begin, drag and end to the menu's drag handler with a
 * Phase value, passing its product profile id on begin. It fades itself out while dragging and
 * fades back on pointer up or drag end, and its alpha is forced to 1 when disabled.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlotCollectDragTrigger : BaseDragHandler
{
    private ObjectMap  _objectMap;

    public PlotCollectMenu ParentMenu;
    
    /// <summary>
    /// Set through SetProfileId and passed to the menu when a drag begins.
    /// </summary>
    private int _productProfileId;

    private Log _logger = Log.GetLogger("PCDragTrigger", Color.cyan);

    protected void Awake()
    {
        _objectMap = GetComponent<ObjectMap>();
        Type = DragHandlerType.PlotProduction;
    }

    public void Init()
    {
    }

    public void SetProfileId(int profileId)
    {
        _productProfileId = profileId;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (ParentMenu == null) 
            return;

        base.OnPointerDown(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (ParentMenu == null)
        {
            return;
        }

        base.OnBeginDrag(eventData);

        // The handler is set up before the first Begin update so that update has a handler to act
        // on.
        ParentMenu.SetupDragHandler(eventData,_productProfileId,this.gameObject);
        ParentMenu.UpdateDragHandler(eventData, Phase.Begin);

        GetComponent<CanvasGroup>().DOFade(0, 0.1f);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (ParentMenu == null)
        {
            return;
        }

        base.OnDrag(eventData);
        ParentMenu.UpdateDragHandler(eventData, Phase.Drag);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (ParentMenu == null)
        {
            return;
        }
        
        base.OnEndDrag(eventData);

        ParentMenu.UpdateDragHandler(eventData, Phase.End);

        Reset();
    }

    private void OnDisable()
    {
        GetComponent<CanvasGroup>().alpha = 1f;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        Reset();
    }

    public void Reset()
    {
        GetComponent<CanvasGroup>().DOFade(1, 0.3f);
    }
    
    /// <summary>
    /// Tells UpdateDragHandler which stage of the drag is being reported.
    /// </summary>
    public enum Phase
    {
        Begin,
        Drag,
        End
    }
}
