/// <summary>
/// The game's link to the app store's in-app purchases; Manager holds the store's purchases.
/// </summary>
public class IAPController
{
	public IAPManager Manager { get; private set; }

	public IAPController()
	{
		Manager = new IAPManager();
	}
}
