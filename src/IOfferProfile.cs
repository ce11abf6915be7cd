/// <summary>
/// Interface Ioffer profile.
/// </summary>
public interface IOfferProfile
{
	/// <summary>
	/// Gets the old price in application unique identifier for the known, cross platform inApp Products.
	/// </summary>
	/// <value>The old price in application identifier.</value>
	int OldPriceInAppId { get; }

	/// <summary>
	/// Gets the offer in application unique identifier for the known, cross platform inApp Products.
	/// </summary>
	/// <value>The offer in application identifier.</value>
	int OfferInAppId { get; }

	/// <summary>
	/// Gets the Sof in application  unique identifier for the known, cross platform inApp Products.
	/// </summary>
	/// <value>The sof in application identifier.</value>
	int SoftInAppId { get; }

	/// <summary>
	/// Gets the duration of the offer profile in seconds.
	/// </summary>
	/// <value>The duration.</value>
	int Duration { get; }

	/// <summary>
	/// Gets the offer profile indentifier.
	/// </summary>
	/// <value>The profile indentifier.</value>
	int ProfileId { get; }

	/// <summary>
	/// Gets or sets the name of the asset.
	/// </summary>
	/// <value>The name of the asset.</value>
	string AssetName { get; set; }

	/// <summary>
	/// Gets the level the user has to be to able to see the offer
	/// </summary>
	/// <value>The unlock level.</value>
	int UnlockLevel { get; }

	/// <summary>
	/// Gets which a user category, the player should be, in order to be able to see the offer
	/// </summary>
	/// <value>The user category.</value>
	PlayerStats.UserCategory UserCategory { get; }
}
