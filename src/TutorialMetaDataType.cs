/*
 * Kinds of metadata block in a tutorial script; Empty, at 0, is the default.
 */
using System;

/// <summary>
/// Enum for MetaData types in the tutorial xml, which always appear before the action nodes
/// </summary>
public enum TutorialMetaDataType
{
	Empty = 0,
	PlayerPrefKeys = 1,
	Phases = 2,
	PhaseRequirements = 3
}
