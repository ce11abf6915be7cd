/*
 * Base of the UI objects the player drags. It takes the pointer and drag events and keeps whether
 * the pointer is down and a drag is running; subclasses override the handlers and call base to
 * keep that state. Awake calls OnAwoken, the hook subclasses use for their own setup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseDragHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public DragHandlerType Type { get; set; }

    public bool IsPointerDown { get; private set; }
    public bool IsDragging { get; private set; }

    /// <summary>
    /// Screen position of the last pointer or drag event.
    /// </summary>
    public Vector2 PointerPosition { get; private set; }

    protected void Awake()
    {
        OnAwoken();
    }

    protected virtual void OnAwoken()
    {
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        IsPointerDown = true;
        PointerPosition = eventData.position;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        IsPointerDown = false;
        PointerPosition = eventData.position;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        PointerPosition = eventData.position;
    }

    public virtual void OnBeginDrag(PointerEventData data)
    {
        IsDragging = true;
        PointerPosition = data.position;
    }

    public virtual void OnDrag(PointerEventData data)
    {
        PointerPosition = data.position;
    }

    public virtual void OnEndDrag(PointerEventData data)
    {
        IsDragging = false;
        IsPointerDown = false;
        PointerPosition = data.position;
    }
}
