using System;
using UnityEngine;

/// <summary>
/// A customer: walks to the chair it was given, sits, orders, and waits to be served. Serving takes
/// the ordered meals from the food stash and pays the order's reward; then the customer leaves its
/// seat and walks out. Moving the chair makes a sitting customer move with it and an approaching
/// one walk to its new place.
/// </summary>
public class CustomerController : CharacterController {

	private const float HIGHLIGHT_SCALE = 1.1f;

	private static readonly Log log = Log.GetLogger("Customer");

	public CustomerState State { get; private set; }

	private Vector3 baseScale = Vector3.one;
	private bool leaving;

	/// <summary>
	/// Puts a new customer at the door (the map's origin) and sends it to the seat of the table set.
	/// A restored customer that was already sitting is put straight on the chair.
	/// </summary>
	public static CustomerController Create(int customerId, TableSetController tableSet, int seatIndex, Order order = null, bool alreadySeated = false) {
		ChairController chair = tableSet.GetChair(seatIndex);
		GameObject go = new GameObject(string.Format("Customer_{0}_{1}", tableSet.State.Uid, seatIndex));
		go.transform.SetParent(TileMapController.Instance.MapRoot, false);
		CustomerController customer = go.AddComponent<CustomerController>();
		customer.State = new CustomerState(customerId) {
			TableSet = tableSet,
			SeatIndex = seatIndex,
			Chair = chair,
			Order = order
		};

		chair.State.customerSeated = true;
		chair.State.seatedCustomer = customer;

		if (alreadySeated) {
			go.transform.position = chair.Transform.position;
			customer.SitDown();
		}
		else {
			customer.WalkTo(chair.Transform.position);
		}
		return customer;
	}

	void Awake() {
		baseScale = transform.localScale;
	}

	protected override void OnDestinationReached() {
		if (leaving) {
			Destroy(gameObject);
		}
		else if (!State.seated) {
			SitDown();
		}
	}

	/// <summary>
	/// Sits on the chair, activates a waiting order or orders now (not while visiting). A customer
	/// with an order takes dropped orders (OrderDropHandler).
	/// </summary>
	public void SitDown() {
		State.seated = true;
		State.SeatedTimestamp = ELVIVEX.Time.CurrentTimeServer;
		EventManager.TriggerEvent(EventManager.EventsEnum.CustomerSatDown, this);

		// A visited restaurant's customers only sit; nobody orders there.
		if (VisitController.Instance.IsInVisit) {
			return;
		}
		if (State.Order == null) {
			State.Order = OrdersController.Instance.CreateOrder(State.CustomerId, State.TableSet);
		}
		else {
			// A restored waiting order was made without its table.
			State.Order.Init(State.CustomerId, State.TableSet);
			State.Order.IsActive = true;
			OrdersController.Instance.AddOrder(State.Order);
			OrdersController.Instance.Refresh();
		}
		if (State.Order != null) {
			if (GetComponent<OrderDropHandler>() == null) {
				gameObject.AddComponent<OrderDropHandler>().Init(this);
			}
			EventManager.TriggerEvent(EventManager.EventsEnum.CustomerOrdered, this);
		}
	}

	/// <summary>
	/// An order dragged over the customer: it grows a little.
	/// </summary>
	public void IncreaseCustomer() {
		transform.localScale = baseScale * HIGHLIGHT_SCALE;
	}

	/// <summary>
	/// The dragged order left (or was dropped): back to normal size.
	/// </summary>
	public void DecreaseCustomer() {
		transform.localScale = baseScale;
	}

	/// <summary>
	/// Serves the order when the food stash holds it: the meals are used, the reward (with the tip
	/// bonus) is paid and the customer leaves; onServed runs after a successful serve. Without the
	/// meals nothing changes.
	/// </summary>
	public void FinishServing(Action onServed) {
		Order order = State.Order;
		if (order == null || !State.seated) {
			return;
		}
		if (!order.IsAvailable()) {
			log.D("{0}: not enough food for {1}", name, order);
			return;
		}

		FoodStashController.Instance.Remove(order.Recipes);
		ResourceDictionary reward = order.GetOrderReward();
		reward.soft += State.TipBonus;
		PlayerState.Instance.Resources.Add(reward);

		OrdersController.Instance.RemoveOrder(order);
		OrdersController.Instance.Refresh();

		Leave();
		if (onServed != null) {
			onServed();
		}
	}

	/// <summary>
	/// Gives the seat back and walks out.
	/// </summary>
	public void Leave() {
		if (leaving) {
			return;
		}
		leaving = true;
		if (State.Order != null) {
			OrdersController.Instance.RemoveOrder(State.Order);
		}
		State.seated = false;
		ChairController chair = State.Chair;
		if (chair != null && chair.State.seatedCustomer == this) {
			chair.State.customerSeated = false;
			chair.State.seatedCustomer = null;
		}
		EventManager.TriggerEvent(EventManager.EventsEnum.CustomerUnseated, State.TableSet.State.Uid, State.SeatIndex);
		WalkTo(TileMapController.Instance.MapRoot.position);
	}

	/// <summary>
	/// The chair was moved while the customer sat on it: the customer stays on it.
	/// </summary>
	public void ChairMovedWhenSitting() {
		if (State.Chair != null) {
			transform.position = State.Chair.Transform.position;
		}
	}

	/// <summary>
	/// The chair was moved while the customer walked to it: the customer walks to its new place.
	/// </summary>
	public void ChairMovedOnApproach() {
		if (State.Chair != null && !leaving) {
			WalkTo(State.Chair.Transform.position);
		}
	}
}
