/// <summary>
/// Used to identify the different parts of the avatar.
/// BEWARE/NOTE/DANGER: These IDs are used in the avatar strings on the server and
/// everywhere else in the code. Do not change.
/// If you add a new part, make sure you handle it everywhere
/// where we have a case/switch with all avatar part types as
/// it is retarded compiler-wise and won't warn you about a missing case.
/// </summary>
public enum AvatarPartType
{
	/// <summary>
	/// Zero, so an unset AvatarPartType is Body.
	/// </summary>
	Body = 0,
	Outfit = 1,
	/// <summary>
	/// DyeUsageLocation.Hair is 0, so casting that enum's Hair to this type gives Body, not Hair.
	/// </summary>
	Hair = 2,
	Eyes = 3,
	/// <summary>
	/// The count of the part types above, for arrays indexed by part type.
	/// </summary>
	NumPartTypes = 4
}
