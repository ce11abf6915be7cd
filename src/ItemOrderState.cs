/// <summary>
/// State of the order item where customers' orders are taken.
/// </summary>
public class ItemOrderState : StorageElementState
{
	public ItemOrderState(int profileId) : base(profileId)
	{
	}
}
