/// <summary>
/// Kind of in-app purchase: a regular shop pack or a time-limited offer.
/// </summary>
public enum PurchaseType
{
	Regular,
	Offer
}
