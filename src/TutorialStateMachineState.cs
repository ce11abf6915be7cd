/// <summary>
/// Tutorial state machine state.
/// Defines, in which state tutorial state machine is
/// </summary>
public enum TutorialStateMachineState
{
	/// <summary>
	/// Initialized is 0, so a fresh default state reads as Initialized.
	/// </summary>
	Initialized,
	Running,
	WaitingForTap,
	WaitingForEvent,
	WaitingForTime,
	Completed
}
