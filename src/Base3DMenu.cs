/*
 * Base of the menus shown in the 3D world rather than on the canvas. The tap system reaches them
 * through a ThreeDMenuTapHandler (TapHandler); the handlers keep the press and drag state and raise
 * Tapped and LongTapped, which subclasses override or listen to.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Base3DMenu : BaseMenu
{
    private ThreeDMenuTapHandler _tapHandler;

    public event Action<PointerEventData> Tapped;
    public event Action LongTapped;

    public bool IsPressed { get; private set; }

    /// <summary>
    /// Sum of the drag deltas since the last pointer down.
    /// </summary>
    public Vector2 DragDelta { get; private set; }

    public ITapHandler TapHandler
    {
        get
        {
            if (_tapHandler == null)
            {
                _tapHandler = new ThreeDMenuTapHandler(this);
            }
            return _tapHandler;
        }
    }

    public virtual void OnPointerDown(PointerEventData data)
    {
        IsPressed = true;
        DragDelta = Vector2.zero;
    }

    public virtual void OnPointerUp(PointerEventData data)
    {
        IsPressed = false;
    }

    public virtual void OnDrag(PointerEventData data)
    {
        DragDelta += data.delta;
    }

    public virtual void OnTap(PointerEventData data)
    {
        if (Tapped != null)
        {
            Tapped(data);
        }
    }

    public virtual void OnLongTap()
    {
        if (LongTapped != null)
        {
            LongTapped();
        }
    }
}
