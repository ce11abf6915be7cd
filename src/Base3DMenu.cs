/*
 * Base of the menus shown in the 3D world rather than on the canvas. The tap system reaches them
 * through a ThreeDMenuTapHandler, which passes on pointer down, up, drag, tap and long tap.
 */
using UnityEngine.EventSystems;

public abstract class Base3DMenu : BaseMenu
{
    public virtual void OnPointerDown(PointerEventData data)
    {
    }

    public virtual void OnPointerUp(PointerEventData data)
    {
    }

    public virtual void OnDrag(PointerEventData data)
    {
    }

    public virtual void OnTap(PointerEventData data)
    {
    }

    public virtual void OnLongTap()
    {
    }
}
