/*
 * State of a customer: who it is, the table set and chair it was given, the order it gave and
 * whether it already sits on its chair (it may still be walking there).
 */
public class CustomerState
{
	public CustomerState(int customerId)
	{
		CustomerId = customerId;
	}

	/// <summary>
	/// Profile id of the customer's character.
	/// </summary>
	public int CustomerId { get; private set; }

	public TableSetController TableSet;

	/// <summary>
	/// Index of the chair in its table set.
	/// </summary>
	public int SeatIndex;

	public ChairController Chair;

	/// <summary>
	/// Null until the customer has ordered.
	/// </summary>
	public Order Order;

	public bool seated;

	/// <summary>
	/// Server time the customer sat down; 0 while not seated.
	/// </summary>
	public double SeatedTimestamp;

	/// <summary>
	/// Soft currency added to the order's reward when it is served.
	/// </summary>
	public int TipBonus;
}
