/*
 * What the player holds. Currencies, experience, style points and avatar items are kept here;
 * ingredients and meals live in the stash and the food stash, so adding, taking and checking those
 * goes to StashController and FoodStashController. Also answers whether an avatar item is still
 * locked for the player.
 */
using System.Collections.Generic;
using System.Linq;

public class PlayerResources : ResourceDictionary
{
	private readonly PlayerStats _stats;

	public PlayerResources(PlayerStats stats)
	{
		_stats = stats;
	}

	/// <summary>
	/// Currencies, experience, style points and avatar items are added here; ingredients and meals
	/// go to their stashes, which refuse them when full unless ignoreCapacity is set.
	/// </summary>
	public override void Add(ResourceDictionary other, bool ignoreCapacity = false)
	{
		if (other == null)
		{
			return;
		}
		AddAmounts(other, 1);
		foreach (int id in other.GetAvatarParts())
		{
			AddAvatarPart(id);
		}

		Dictionary<int, int> cols = ToDict(other.GetCollectibles());
		if (cols.Count > 0)
		{
			StashController.Instance.Add(cols, ignoreCapacity);
		}
		Dictionary<int, int> meals = ToDict(other.GetFood());
		if (meals.Count > 0)
		{
			FoodStashController.Instance.Add(meals, ignoreCapacity);
		}
	}

	/// <summary>
	/// Takes the currencies here and the ingredients and meals from their stashes, without
	/// checking (see HasEnough).
	/// </summary>
	public override void Subtract(ResourceDictionary cost)
	{
		if (cost == null)
		{
			return;
		}
		AddAmounts(cost, -1);

		Dictionary<int, int> cols = ToDict(cost.GetCollectibles());
		if (cols.Count > 0)
		{
			StashController.Instance.Remove(cols);
		}
		Dictionary<int, int> meals = ToDict(cost.GetFood());
		if (meals.Count > 0)
		{
			FoodStashController.Instance.Remove(meals);
		}
	}

	/// <summary>
	/// Currencies, experience and style points are compared here; ingredients and meals against
	/// the stashes.
	/// </summary>
	public override bool HasEnough(ResourceDictionary cost)
	{
		if (cost == null)
		{
			return true;
		}
		if (soft < cost.soft || hard < cost.hard || xp < cost.xp || stylePoints < cost.stylePoints)
		{
			return false;
		}
		Dictionary<int, int> cols = ToDict(cost.GetCollectibles());
		if (cols.Count > 0 && !StashController.Instance.HasEnough(cols))
		{
			return false;
		}
		Dictionary<int, int> meals = ToDict(cost.GetFood());
		return meals.Count == 0 || FoodStashController.Instance.HasEnough(meals);
	}

	private static Dictionary<int, int> ToDict(IEnumerable<KeyValuePair<int, int>> pairs)
	{
		return pairs.Where(p => p.Value > 0).ToDictionary(p => p.Key, p => p.Value);
	}

	#region Avatar locks

	public bool IsAvatarPartLocked(int profileId)
	{
		return IsLocked(GameProfile.Instance.GetProfile<AvatarPartProfile>(profileId));
	}

	public bool IsAvatarSkinLocked(int profileId)
	{
		return IsLocked(GameProfile.Instance.GetProfile<AvatarSkinProfile>(profileId));
	}

	public bool IsDyeLocked(int profileId)
	{
		return IsLocked(GameProfile.Instance.GetProfile<DyeProductProfile>(profileId));
	}

	/// <summary>
	/// Which unlock requirements of an avatar item the player meets: [0] the player level reaches
	/// LevelUnlock, [1] the other unlock is done (no OtherUnlock, the component was unlocked, or its
	/// objective's lock state has no count left). An unknown id meets both.
	/// </summary>
	public bool[] GetAvatarLockRequirementComponents(int profileId)
	{
		AvatarProductProfile profile = GameProfile.Instance.GetProfile<AvatarProductProfile>(profileId);
		if (profile == null)
		{
			return new[] { true, true };
		}

		bool levelMet = _stats.Level >= profile.LevelUnlock;

		bool otherMet = profile.OtherUnlock == null;
		if (!otherMet)
		{
			AvatarManager manager = AvatarManager.Instance;
			otherMet = manager.IsAvatarComponentUnlocked(profileId);
			if (!otherMet && profile.OtherUnlock.Objective != null)
			{
				AvatarComponentLockState lockState = manager.GetLockState(profileId);
				otherMet = lockState != null && lockState.IsUnlocked;
			}
		}
		return new[] { levelMet, otherMet };
	}

	/// <summary>
	/// An owned item is never locked; otherwise it is locked while any requirement is unmet.
	/// </summary>
	private bool IsLocked(AvatarProductProfile profile)
	{
		if (profile == null || HasAvatarPart(profile.ProfileId))
		{
			return false;
		}
		bool[] met = GetAvatarLockRequirementComponents(profile.ProfileId);
		return !(met[0] && met[1]);
	}

	#endregion
}
