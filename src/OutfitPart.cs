/*
 * Lists avatar clothing and accessory pieces, 19 in all. Values are implicit, from 0 for Belt to
 * 18 for Tie in alphabetical order, so inserting a member shifts every later number.
 */
using System;

/// <summary>
/// Enum for OutfitParts.
/// </summary>
/// BEWARE/NOTE/DANGER: These IDs are used in the avatar strings on the server and
/// everywhere else in the code. Do not change.
/// If you add a new part, make sure you handle it everywhere
/// where we have a case/switch with all avatar part types as
/// it is retarded compiler-wise and won't warn you about a missing case.
public enum OutfitPart
{
	Belt,
	Bow,
	BraceletLeft,
	BraceletRight,
	DressLong,
	DressShort,
	DressTank,
	Earrings,
	Glasses,
	Gloves,
	Hat,
	Neck,
	Pants,
	ShirtLong,
	ShirtShort,
	ShirtTank,
	Shoes,
	Skirt,
	Tie
}
