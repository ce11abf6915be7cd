/// <summary>
/// The texts of the popup that offers to buy a missing currency: its title, a message formatted
/// with the missing amount and the hard currency price, and the buy button label. Fixed instances
/// per currency.
/// </summary>
public class GenericCashFlowMenuStringData
{
    public static readonly GenericCashFlowMenuStringData SoftCurrency = new GenericCashFlowMenuStringData(
        "Not enough coins",
        "You need {0} more coins. Buy them for {1} gems?",
        "Buy");

    public string Title { get; private set; }

    /// <summary>
    /// {0} is the missing amount, {1} the hard currency price.
    /// </summary>
    public string Message { get; private set; }

    public string ButtonLabel { get; private set; }

    public GenericCashFlowMenuStringData(string title, string message, string buttonLabel)
    {
        Title = title;
        Message = message;
        ButtonLabel = buttonLabel;
    }
}
