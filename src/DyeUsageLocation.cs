/*
 * Dye picker targets, numbered apart from AvatarPartType: Hair is 0 and Eyes 1.
 */
using System;

/// <summary>
/// Enum for the Dye Colour Picker Usage.
/// </summary>
public enum DyeUsageLocation
{
	Hair = 0,
	Eyes = 1
}
