using ELVIVEX;

namespace ELVIVEX
{
	/// <summary>
	/// Global Leaderboard Timespan
	/// </summary>
	public enum GlobalLeaderboardType
	{
		/// <summary>
		/// Global leaderboard all times
		/// </summary>
		Global,

		/// <summary>
		/// Global leaderboard for the weekly timespan
		/// </summary>
		Weekly
	}
}
