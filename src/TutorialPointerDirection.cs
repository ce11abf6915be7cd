/*
 * Direction a tutorial pointer faces; implicit values make Down the default.
 */
using UnityEngine;

/// <summary>
/// Tutorial pointer direction.
/// Defines in which direction pointing end should look.
/// </summary>
public enum TutorialPointerDirection
{
	Down,
	Up,
	Left,
	Right
}
