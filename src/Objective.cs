/*
 * Something the player has to do a number of times: RequiredCount events of Type, optionally only
 * for the profile TargetId and the target info TargetInfo. Each matching update adds to
 * CurrentCount; the update that reaches RequiredCount completes the objective, which then
 * publishes itself on the event bus (subclasses may announce completion differently). An event
 * is matched by its class: the GameEventType of the same name, or the kind it counts as
 * (PlayerLevelUp is LeveledUp, collectable events IngredientCollected, food skips FoodCollected).
 */
using System;
using System.Collections.Generic;
using Cheftown2;

public class Objective
{
	/// <summary>
	/// Event classes whose name is not the GameEventType they count as.
	/// </summary>
	private static readonly Dictionary<string, GameEventType> EVENT_ALIASES = new Dictionary<string, GameEventType>
	{
		{ "PlayerLevelUp", GameEventType.LeveledUp },
		{ "CollectableCollected", GameEventType.IngredientCollected },
		{ "CollectableSkipped", GameEventType.IngredientCollected },
		{ "FoodSkipped", GameEventType.FoodCollected },
	};

	public int RequiredCount { get; protected set; }
	public int CurrentCount { get; protected set; }
	/// <summary>
	/// Profile id an event must carry; 0 accepts any.
	/// </summary>
	public int TargetId { get; protected set; }
	/// <summary>
	/// Target info an event must match; empty accepts any.
	/// </summary>
	public string TargetInfo { get; protected set; }
	public GameEventType Type { get; protected set; }

	public Objective(int requiredCount, int currentCount, int targetId, string targetInfo, GameEventType type)
	{
		RequiredCount = requiredCount;
		CurrentCount = currentCount;
		TargetId = targetId;
		TargetInfo = targetInfo ?? string.Empty;
		Type = type;
	}

	public bool IsCompleted
	{
		get { return CurrentCount >= RequiredCount; }
	}

	/// <summary>
	/// Counts the event's Amount when it is of this objective's type and matches the targets.
	/// Returns whether the count moved.
	/// </summary>
	public virtual bool Update(BaseGameEvent baseGameEvent)
	{
		if (baseGameEvent == null || Type == GameEventType.None || EventTypeOf(baseGameEvent) != Type)
		{
			return false;
		}
		if (!TargetIdMatches(baseGameEvent.ProfileId) || !TargetInfoMatches(baseGameEvent))
		{
			return false;
		}
		return Advance(baseGameEvent.Amount);
	}

	/// <summary>
	/// Counts amount when targetToCheck is the target profile id (or any id is accepted).
	/// </summary>
	public virtual bool Update(int targetToCheck, int amount = 1)
	{
		return TargetIdMatches(targetToCheck) && Advance(amount);
	}

	/// <summary>
	/// Counts amount when targetToCheck is the target info, ignoring case (or any info is
	/// accepted).
	/// </summary>
	public virtual bool Update(string targetToCheck, int amount = 1)
	{
		return InfoMatches(targetToCheck) && Advance(amount);
	}

	/// <summary>
	/// Called once, by the update that completes the objective.
	/// </summary>
	protected virtual void OnCompleted()
	{
		EventManager.EventBus.Publish(this);
	}

	/// <summary>
	/// A completed objective and a non-positive amount count nothing.
	/// </summary>
	private bool Advance(int amount)
	{
		if (IsCompleted || amount <= 0)
		{
			return false;
		}
		CurrentCount += amount;
		if (IsCompleted)
		{
			OnCompleted();
		}
		return true;
	}

	private bool TargetIdMatches(int profileId)
	{
		return TargetId == 0 || TargetId == profileId;
	}

	private bool InfoMatches(string info)
	{
		return string.IsNullOrEmpty(TargetInfo) || string.Equals(TargetInfo, info, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// The event's target info, the class name of its profile, or (for a product) the class name
	/// of the profile that produces it.
	/// </summary>
	private bool TargetInfoMatches(BaseGameEvent gameEvent)
	{
		if (string.IsNullOrEmpty(TargetInfo))
		{
			return true;
		}
		string info;
		if (gameEvent.InfoDict != null && gameEvent.InfoDict.TryGetValue(InfoDictionary.TARGET_INFO, out info) && InfoMatches(info))
		{
			return true;
		}
		GameProfile profiles = GameProfile.Instance;
		Profile profile = profiles != null ? profiles.GetProfileWithId(gameEvent.ProfileId) : null;
		if (profile == null)
		{
			return false;
		}
		if (InfoMatches(profile.GetType().Name))
		{
			return true;
		}
		ProductProfile product = profile as ProductProfile;
		Profile producer = product != null ? profiles.GetProfileWithId(product.ApplianceId) : null;
		return producer != null && InfoMatches(producer.GetType().Name);
	}

	/// <summary>
	/// The GameEventType an event counts as; None for events no objective counts.
	/// </summary>
	public static GameEventType EventTypeOf(BaseGameEvent gameEvent)
	{
		string name = gameEvent.GetType().Name;
		GameEventType type;
		if (EVENT_ALIASES.TryGetValue(name, out type))
		{
			return type;
		}
		return Enum.TryParse(name, false, out type) ? type : GameEventType.None;
	}

	public override string ToString()
	{
		return string.Format("[{0} {1} {2}/{3} {4}|{5}]", GetType().Name, Type, CurrentCount, RequiredCount, TargetId, TargetInfo);
	}
}
