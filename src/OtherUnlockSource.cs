/// <summary>
/// Holds Tablesets last unlocked Sorce
/// </summary>
public enum OtherUnlockSource
{
	/// <summary>
	/// Implicit 0, so an unset source is Delivery; Quest is 1.
	/// </summary>
	Delivery,
	Quest
}
