/*
 * The player's level and the numbers the server keeps about them: style points, sessions,
 * purchases, videos watched, and the achievements.
 */
using Cheftown2;

public class PlayerStats
{
	/// <summary>
	/// Spending group of a player, used to pick offers.
	/// </summary>
	public enum UserCategory
	{
		Zombie,
		NonPayer,
		Payer
	}

	public PlayerStats()
	{
		Level = 1;
		Achievements = new Achievements();
		TimeCreated = -1;
		LastPurchaseTs = -1;
		LastSalePurchaseTs = -1;
	}

	public int Level { get; private set; }

	/// <summary>
	/// Sets the level. With notify, a rise publishes PlayerLevelUp with the new level.
	/// </summary>
	public void SetLevel(int level, bool notify)
	{
		int oldLevel = Level;
		Level = level;
		if (notify && level > oldLevel)
		{
			EventManager.EventBus.Publish(new PlayerLevelUp(level));
		}
	}

	/// <summary>
	/// Style points ("likeability") earned so far.
	/// </summary>
	public int StylePoints { get; private set; }

	public void AddStylePoints(int amount)
	{
		StylePoints += amount;
	}

	public int StylePointsLimit { get; set; }

	/// <summary>
	/// Server time the save was created; -1 when unknown.
	/// </summary>
	public double TimeCreated { get; set; }
	public int SessionNum { get; set; }
	/// <summary>
	/// Sessions played with the current game version.
	/// </summary>
	public int SessionNumForVer { get; set; }
	/// <summary>
	/// Money spent by the player, in US cents.
	/// </summary>
	public int LTVInCents { get; set; }
	public int RewardedVideoIndex { get; set; }
	public double LastPurchaseTs { get; set; }
	public double LastSalePurchaseTs { get; set; }
	public int ToolXpLowerThreshold { get; set; }

	public Achievements Achievements { get; private set; }
}
