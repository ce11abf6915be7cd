/// <summary>
/// A customer restored from the save: which table set and seat, since when, and the order (null
/// when the customer has not ordered yet). SpawnController seats these again once the map exists.
/// </summary>
public class SeatedCustomer {

	public string TableSetUid { get; private set; }
	/// <summary>
	/// Server time the customer sat down (seated list) or was assigned the seat (assigned list).
	/// </summary>
	public double Timestamp { get; private set; }
	public Order Order { get; private set; }
	public int CustomerId { get; private set; }
	public int SeatIndex { get; private set; }
	public int TipBonus { get; private set; }

	public SeatedCustomer(string tableSetUid, double timestamp, Order order, int customerId, int seatIndex, int tipBonus) {
		TableSetUid = tableSetUid;
		Timestamp = timestamp;
		Order = order;
		CustomerId = customerId;
		SeatIndex = seatIndex;
		TipBonus = tipBonus;
	}
}
