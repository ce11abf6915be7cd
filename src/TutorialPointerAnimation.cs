/*
 * Pointer animation choices; Invalid is -1, so 0 and the default mean Tap.
 */
using UnityEngine;

/// <summary>
/// Tutorial pointer animation.
/// Defines which animation should pointer play
/// </summary>
public enum TutorialPointerAnimation
{
	Invalid = -1,
	Tap = 0,
	Drag = 1,
	LongTap = 2,
	MapTap = 3,
}
