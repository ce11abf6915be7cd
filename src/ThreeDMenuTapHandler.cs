/*
 * Passes pointer input from the touch system to a single 3D menu given at construction. Pointer
 * down, up, drag, tap and long tap are forwarded; enter, exit, begin drag, end drag and drop do
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ThreeDMenuTapHandler : ITapHandler
{
    private Base3DMenu menu;
    public ThreeDMenuTapHandler(Base3DMenu menu)
    {
        this.menu = menu;
    }

    public void OnEnter()
    {
    }

    public void OnExit()
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
        menu.OnPointerDown(data);
    }

    public void OnPointerUp(PointerEventData data)
    {
        menu.OnPointerUp(data);
    }

    public void OnDrag(PointerEventData data)
    {
        menu.OnDrag(data);
        // Marks the drag event as used once the menu has handled it.
        data.Use();
    }

    public void OnTap(PointerEventData data, GameObject exactObjectTapped = null)
    {
        menu.OnTap(data);
    }

    /// <summary>
    /// The menu's long tap takes no event data, so data is not passed on.
    /// </summary>
    public void OnLongTap(PointerEventData data = null)
    {
        menu.OnLongTap();
    }

    public void OnEndDrag(PointerEventData data)
    {
    }

    public void OnBeginDrag(PointerEventData data)
    {
    }

    public void OnDrop(PointerEventData data)
    {
    }
}
