/*
 * State of a chair: the table it is joined to and the customer sitting on it or walking to it.
 */
public class ChairState : MapObjectState
{
	public TableController attachedTable;

	/// <summary>
	/// Customer assigned to the chair; may still be on the way (see customerSeated).
	/// </summary>
	public CustomerController seatedCustomer;

	/// <summary>
	/// True while a customer is assigned to the chair.
	/// </summary>
	public bool customerSeated;

	public ChairState(int profileId) : base(profileId)
	{
	}
}
