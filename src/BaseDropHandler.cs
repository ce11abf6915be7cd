/*
 * Base of the objects a dragged item can be dropped on. It keeps whether a pointer is over it and
 * counts the drops it received; subclasses override the handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseDropHandler : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool IsPointerOver { get; private set; }
    public int DropCount { get; private set; }

    /// <summary>
    /// The object dropped last, from the event's pointerDrag.
    /// </summary>
    public GameObject LastDropped { get; private set; }

    public virtual void OnDrop(PointerEventData eventData)
    {
        DropCount++;
        LastDropped = eventData.pointerDrag;
        IsPointerOver = false;
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        IsPointerOver = true;
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        IsPointerOver = false;
    }
}
