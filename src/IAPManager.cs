/*
 * Stand-in for the app store's purchase manager: billing is not rebuilt. The store here never
 * takes a payment, so no purchase is ever pending or bought; completing pending purchases finds
 * none and only logs the product ids it was asked about.
 */
using System.Collections.Generic;

public class IAPManager
{
	private static readonly Log log = Log.GetLogger("IAP");

	private readonly List<string> _pendingProductIds = new List<string>();

	/// <summary>
	/// Confirms every pending purchase whose product id is listed; returns how many were confirmed.
	/// </summary>
	public int CompleteAllPendingPurchases(string[] productIds)
	{
		int completed = _pendingProductIds.RemoveAll(id => System.Array.IndexOf(productIds, id) >= 0);
		log.D("Completed {0} pending purchases of {1} products.", completed, productIds.Length);
		return completed;
	}
}
