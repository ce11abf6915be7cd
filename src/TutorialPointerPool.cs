/// <summary>
/// Tutorial pointer pool.
/// Defines, to which pointer variant should new pointer belongs.
/// </summary>
public enum TutorialPointerPool
{
	/// <summary>
	/// Implicit 0, so an unset pool value is Default.
	/// </summary>
	Default,
	HardTutorial,
	SoftTutorial,
	Guide
}
