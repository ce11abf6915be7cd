using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Receives the touch input the tap system routes to one object: enter and exit, pointer down and
/// up, taps and long taps, and drags.
/// </summary>
public interface ITapHandler
{
    void OnEnter();
    void OnExit();
    void OnPointerDown(PointerEventData data);
    void OnPointerUp(PointerEventData data);
    void OnDrag(PointerEventData data);
    void OnTap(PointerEventData data, GameObject exactObjectTapped = null);
    void OnLongTap(PointerEventData data = null);
    void OnEndDrag(PointerEventData data);
    void OnBeginDrag(PointerEventData data);
    void OnDrop(PointerEventData data);
}
