/*
 * Makes a customer a drop target for orders. Pointer enter and exit call IncreaseCustomer and
 * DecreaseCustomer, and a drop undoes the enter with DecreaseCustomer before finishing the serve
 * and reporting the tutorial event.
 */
using UnityEngine.EventSystems;

public class OrderDropHandler : BaseDropHandler, IPointerEnterHandler, IPointerExitHandler {
    CustomerController _customer;
    Log _logger = Log.GetLogger("OrderDropHandler", UnityEngine.Color.magenta);
    /// <summary>
    /// Must be called before any pointer event, since every handler uses _customer.
    /// </summary>
    public void Init(CustomerController customer) {
        _customer = customer;
    }

    public override void OnDrop(PointerEventData eventData) {
        _customer.DecreaseCustomer();
        _logger.D("OnDrop:");
        base.OnDrop(eventData);
        // A served order learns that it landed, so its end of drag does not put it back.
        var order = LastDropped != null ? LastDropped.GetComponentInParent<OrderDragHandler>() : null;
        _customer.FinishServing(() => { if (order != null) order.IsDropped = true; });
        TutorialController.Instance.UpdateEvent(TutorialEventType.TutorialCustomerOrderDragged);
    }

    public override void OnPointerEnter(PointerEventData eventData) {
        _customer.IncreaseCustomer();
    }

    public override void OnPointerExit(PointerEventData eventData) {
        _customer.DecreaseCustomer();
    }
}
