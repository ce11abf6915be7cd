/// <summary>
/// The stashes: ingredients, meals, and the storage of map objects.
/// </summary>
public enum StashType
{
	Ingredient,
	Food,
	Storage
}
