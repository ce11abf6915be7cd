/*
 * State of the table of a table set: the chairs joined to it and the affection its customers
 * left.
 */
using System.Collections.Generic;

public class TableState : MapObjectState
{
	public List<ChairController> AttachedChairs = new List<ChairController>();

	/// <summary>
	/// Affection received from the customers served here; raises the tip on served orders.
	/// </summary>
	public float AffectionReceived;

	public TableState(int profileId) : base(profileId)
	{
	}
}
