/// <summary>
/// Tutorial speech bubble position.
/// Defines speech bubble position ion the screen
/// </summary>
public enum TutorialSpeechBubblePosition
{
	/// <summary>
	/// Top is 0 and Bottom 1, so Top is the default.
	/// </summary>
	Top,
	Bottom
}
