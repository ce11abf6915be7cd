using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A delivery order: its index among the player's orders and its suborders, each a product
/// profile id (Key) with the amount wanted (Value), in order.
/// </summary>
public class DeliveryOrder
{
	private readonly int duration;

	/// <summary>
	/// A duration of 0 or less means the order has no time limit.
	/// </summary>
	public DeliveryOrder(int orderIdx, List<KeyValuePair<int, int>> suborders, int duration = 0)
	{
		OrderIdx = orderIdx;
		Suborders = suborders ?? new List<KeyValuePair<int, int>>();
		this.duration = duration;
	}

	public int OrderIdx { get; private set; }

	public List<KeyValuePair<int, int>> Suborders { get; private set; }

	/// <summary>
	/// The total number of items the order asks for, over all suborders.
	/// </summary>
	public int Complexity()
	{
		return Suborders.Sum(s => s.Value);
	}

	/// <summary>
	/// The time allowed for the order in seconds.
	/// </summary>
	public int Duration()
	{
		return duration;
	}
}
