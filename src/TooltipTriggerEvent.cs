/*
 * Tells a tap from a long press on a UI object. Holding the pointer down for HoldTime seconds
 * raises onTooltipOpenTriggered, and releasing after that raises onTooltipCloseTriggered; a click
 * that opened no tooltip and was no drag raises onNormalClick. Leaving the object raises
 * onPointerExit. A drag cancels a pending long press; with IgnoreOnDragEvents set, the drag is
 * passed on to the parents (a scroll view) instead of stopping here.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TooltipTriggerEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
    IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public float HoldTime = 0.5f;

    public bool IgnoreOnDragEvents;

    public UnityEvent onNormalClick = new UnityEvent();
    public UnityEvent onTooltipOpenTriggered = new UnityEvent();
    public UnityEvent onTooltipCloseTriggered = new UnityEvent();
    public UnityEvent onPointerExit = new UnityEvent();

    private bool _pressed;
    private bool _tooltipOpen;
    private bool _dragged;
    /// <summary>
    /// Set when a release closed a tooltip, so the click that follows it is not a normal click.
    /// </summary>
    private bool _releasedFromLongPress;

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressed = true;
        _dragged = false;
        _tooltipOpen = false;
        _releasedFromLongPress = false;
        CancelInvoke("TriggerTooltipOpen");
        Invoke("TriggerTooltipOpen", HoldTime);
    }

    private void TriggerTooltipOpen()
    {
        if (!_pressed || _dragged)
        {
            return;
        }

        _tooltipOpen = true;
        onTooltipOpenTriggered.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressed = false;
        CancelInvoke("TriggerTooltipOpen");
        CloseTooltip();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A long press or a drag ends in no click.
        if (_dragged || _tooltipOpen || _releasedFromLongPress)
        {
            _releasedFromLongPress = false;
            return;
        }

        onNormalClick.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        onPointerExit.Invoke();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragged = true;
        CancelInvoke("TriggerTooltipOpen");
        CloseTooltip();
        PassToParent(eventData, ExecuteEvents.beginDragHandler);
    }

    public void OnDrag(PointerEventData eventData)
    {
        PassToParent(eventData, ExecuteEvents.dragHandler);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _pressed = false;
        PassToParent(eventData, ExecuteEvents.endDragHandler);
    }

    private void CloseTooltip()
    {
        if (!_tooltipOpen)
        {
            return;
        }

        _tooltipOpen = false;
        _releasedFromLongPress = true;
        onTooltipCloseTriggered.Invoke();
    }

    private void PassToParent<T>(PointerEventData eventData, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
    {
        if (IgnoreOnDragEvents && transform.parent != null)
        {
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, handler);
        }
    }
}
