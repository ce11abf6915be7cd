/*
 * Stand-in for the app store's purchase manager: billing is not rebuilt. The store here never
 * takes a payment, so no purchase is ever pending or bought; completing pending purchases finds
 * none and only logs how many product ids it was asked about.
 */
public class IAPManager
{
	private static readonly Log log = Log.GetLogger("IAP");

	/// <summary>
	/// Confirms every pending purchase whose product id is listed; none is ever pending.
	/// </summary>
	public void CompleteAllPendingPurchases(string[] productIds)
	{
		log.D("Completed 0 pending purchases of {0} products.", productIds.Length);
	}
}
