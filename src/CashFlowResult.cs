/// <summary>
/// The answer of a CashFlowController check: the currency asked for, the price, what the player
/// owns and how much is missing.
/// </summary>
public class CashFlowResult
{
    public ResourceType Currency { get; private set; }
    public int Price { get; private set; }
    public int Owned { get; private set; }

    /// <summary>
    /// Why soft currency would be bought; null for hard currency checks.
    /// </summary>
    public ConversionReason Reason { get; private set; }

    public bool HasEnough { get { return Owned >= Price; } }
    public int Missing { get { return HasEnough ? 0 : Price - Owned; } }

    public CashFlowResult(ResourceType currency, int price, int owned, ConversionReason reason = null)
    {
        Currency = currency;
        Price = price;
        Owned = owned;
        Reason = reason;
    }

    public override string ToString()
    {
        return string.Format("[CashFlow {0} price:{1} owned:{2}]", Currency, Price, Owned);
    }
}
