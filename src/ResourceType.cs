/// <summary>
/// The kinds of resource a ResourceDictionary holds.
/// </summary>
public enum ResourceType
{
	SoftCurrency,
	HardCurrency,
	Experience,
	/// <summary>
	/// Ingredients, kept in the stash.
	/// </summary>
	Collectibles,
	/// <summary>
	/// Meals, kept in the food stash.
	/// </summary>
	Food,
	StylePoints,
	AvatarParts,
	AvatarSkins,
	Dyes
}
