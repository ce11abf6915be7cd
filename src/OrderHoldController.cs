/*
 * Sits on a child of an order and passes every pointer and drag event to the BaseDragHandler on
 * its parent, while showing a product tooltip on press. The tooltip is scheduled just after
 * pointer down and is cancelled and hidden by the first drag movement or by pointer up, so a quick
 * drag never leaves one open.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OrderHoldController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler {
    private ProductProfile _profile;
    private TooltipAnchor _anchor;
    private Vector3 _offset;
    private Vector3? _worldPos;
    private BaseDragHandler _parentHandler;

    public void Init(ProductProfile profile, TooltipAnchor anchor = TooltipAnchor.Down, Vector3 offset = default(Vector3), Vector3? worldPos = null)
    {
        _profile = profile;
        _anchor = anchor;
        _offset = offset;
        _worldPos = worldPos;

        // Looked up only here, so before Init runs no event reaches the parent.
        _parentHandler = transform.parent.GetComponent<BaseDragHandler>();
    }

    public void OnDrag(PointerEventData eventData) {
        CloseProduceTooltip();
        if (_parentHandler) {
            _parentHandler.OnDrag(eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (_parentHandler) {
            _parentHandler.OnBeginDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (_parentHandler) {
            _parentHandler.OnEndDrag(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        Invoke("OpenProduceTooltip", 0.01f);
        if (_parentHandler) {
            _parentHandler.OnPointerDown(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        CloseProduceTooltip();
        if (_parentHandler) {
            _parentHandler.OnPointerUp(eventData);
        }
    }

    void OpenProduceTooltip() {
        if (_profile == null) {
            return;
        }

        var applianceProfile = ApplicationController.Instance.GameProfile.GetProfile<ApplianceProfile>(_profile.ApplianceId);
        var tooltipItems = new System.Collections.Generic.List<TooltipItem> {
            TooltipItem.String("HeadlineBack", _profile.Name),
            TooltipItem.String("Info", applianceProfile.MissingInfo)
        };

        // An explicit world position wins; otherwise the tooltip sits at this object's position
        // shifted by the offset, which defaults to zero.
        var finalPos = _worldPos ?? (transform.position + _offset);
        Tooltip.CreateAt(finalPos, _anchor).SetupGeneric(tooltipItems).AdjustPosition();
    }

    void CloseProduceTooltip() {
        // Cancelling the pending Invoke keeps a tooltip that has not opened yet from appearing
        // after the press has ended.
        CancelInvoke("OpenProduceTooltip");
        Tooltip.Hide();
    }
}
