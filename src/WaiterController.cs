using UnityEngine;

/// <summary>
/// The waiter, who stands by the order board. While the board is being moved the waiter waits;
/// once it is placed, the waiter walks to it.
/// </summary>
public class WaiterController : CharacterController {

	/// <summary>
	/// True while the order board is in placement mode.
	/// </summary>
	public bool IsOrderItemInEdit { get; private set; }

	public void OrderItemStartedEdit() {
		IsOrderItemInEdit = true;
		StopMoving();
	}

	/// <summary>
	/// Called by name (Invoke) a moment after the board was placed.
	/// </summary>
	public void OrderItemFinishedEdit() {
		IsOrderItemInEdit = false;
		ItemOrderController board = FindObjectOfType<ItemOrderController>();
		if (board != null) {
			WalkTo(board.transform.position);
		}
	}
}
