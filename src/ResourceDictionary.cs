/*
 * A bundle of resources: soft and hard currency, experience, style points, ingredient and meal
 * counts by profile id, and avatar items (parts, skins and dyes) by profile id. It is a price, a
 * reward or what a player holds. JSON and the server messages use the keys soft, hard, xp,
 * likeability, cols, food (objects of id to count), avatarParts, avatarSkins and dyes (arrays of
 * ids).
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class ResourceDictionary
{
	public int soft;
	public int hard;
	public int xp;
	public int stylePoints;

	protected Dictionary<int, int> collectibles = new Dictionary<int, int>();
	protected Dictionary<int, int> food = new Dictionary<int, int>();
	/// <summary>
	/// Avatar parts, skins and dyes together, in the order they were added.
	/// </summary>
	protected List<int> avatarParts = new List<int>();

	public ResourceDictionary()
	{
	}

	/// <summary>
	/// Amounts by name. gold and gems are older names of soft and hard currency and add to them.
	/// Tickets are no resource of this game; a non-zero amount is logged and dropped.
	/// </summary>
	public ResourceDictionary(int soft = 0, int hard = 0, int xp = 0, int gold = 0, int gems = 0, int tickets = 0)
	{
		this.soft = soft + gold;
		this.hard = hard + gems;
		this.xp = xp;
		if (tickets != 0)
		{
			Log.Ds("RES", "Tickets ({0}) are not a resource; dropped", tickets);
		}
	}

	/// <summary>
	/// Loads the node; a missing or null node gives an empty dictionary.
	/// </summary>
	public ResourceDictionary(JSONObject json)
	{
		LoadFromJson(json);
	}

	public int SoftCurrency { get { return soft; } set { soft = value; } }
	public int HardCurrency { get { return hard; } set { hard = value; } }
	public int Experience { get { return xp; } set { xp = value; } }
	public int StylePoints { get { return stylePoints; } set { stylePoints = value; } }

	/// <summary>
	/// True when nothing has to be paid: every amount is zero or less and there are no items.
	/// </summary>
	public bool IsFree
	{
		get
		{
			return soft <= 0 && hard <= 0 && xp <= 0 && stylePoints <= 0 &&
			       collectibles.Values.All(v => v <= 0) && food.Values.All(v => v <= 0) &&
			       avatarParts.Count == 0;
		}
	}

	/// <summary>
	/// Replaces the contents with the node's. Returns false (and stays empty) when the node is
	/// missing or not an object.
	/// </summary>
	public bool LoadFromJson(JSONObject json)
	{
		Clear();
		if (json == null || !json.IsObject)
		{
			return false;
		}

		soft = json.GetIntField("soft", 0);
		hard = json.GetIntField("hard", 0);
		xp = json.GetIntField("xp", 0);
		stylePoints = json.GetIntField("likeability", 0);
		AddCollectibles(json.GetObjectField("cols", JSONObject.Type.OBJECT).ToIntDictionary());
		AddFood(json.GetObjectField("food", JSONObject.Type.OBJECT).ToIntDictionary());
		foreach (string key in new[] { "avatarParts", "avatarSkins", "dyes" })
		{
			foreach (JSONObject id in json.GetObjectField(key, JSONObject.Type.ARRAY).list)
			{
				AddAvatarPart((int)id.i);
			}
		}
		return true;
	}

	public void Clear()
	{
		soft = 0;
		hard = 0;
		xp = 0;
		stylePoints = 0;
		collectibles.Clear();
		food.Clear();
		avatarParts.Clear();
	}

	#region Items

	public void AddCollectibles(Dictionary<int, int> amounts)
	{
		AddTo(collectibles, amounts, 1);
	}

	public void AddFood(Dictionary<int, int> amounts)
	{
		AddTo(food, amounts, 1);
	}

	/// <summary>
	/// Records one avatar part, skin or dye; an id already held is not added twice.
	/// </summary>
	public void AddAvatarPart(int profileId)
	{
		if (!avatarParts.Contains(profileId))
		{
			avatarParts.Add(profileId);
		}
	}

	public bool HasAvatarPart(int profileId)
	{
		return avatarParts.Contains(profileId);
	}

	/// <summary>
	/// Ingredient id to amount, as a copy.
	/// </summary>
	public Dictionary<int, int> GetCollectibles()
	{
		return new Dictionary<int, int>(collectibles);
	}

	/// <summary>
	/// Meal id to amount, as a copy.
	/// </summary>
	public Dictionary<int, int> GetFood()
	{
		return new Dictionary<int, int>(food);
	}

	public IEnumerable<int> GetAvatarParts()
	{
		return avatarParts;
	}

	private static void AddTo(Dictionary<int, int> target, IEnumerable<KeyValuePair<int, int>> amounts, int sign)
	{
		if (amounts == null)
		{
			return;
		}
		foreach (KeyValuePair<int, int> pair in amounts.ToList())
		{
			int existing;
			target.TryGetValue(pair.Key, out existing);
			int result = existing + sign * pair.Value;
			if (result == 0)
			{
				target.Remove(pair.Key);
			}
			else
			{
				target[pair.Key] = result;
			}
		}
	}

	#endregion

	#region Arithmetic

	/// <summary>
	/// Adds every amount and item of other to this one. ignoreCapacity matters for a player's
	/// resources, whose items go to the stashes (see PlayerResources); here it changes nothing.
	/// </summary>
	public virtual void Add(ResourceDictionary other, bool ignoreCapacity = false)
	{
		if (other == null)
		{
			return;
		}
		AddAmounts(other, 1);
		AddTo(collectibles, other.collectibles, 1);
		AddTo(food, other.food, 1);
		foreach (int id in other.avatarParts)
		{
			AddAvatarPart(id);
		}
	}

	/// <summary>
	/// Takes every amount of other from this one, without checking; avatar items are not taken.
	/// </summary>
	public virtual void Subtract(ResourceDictionary other)
	{
		if (other == null)
		{
			return;
		}
		AddAmounts(other, -1);
		AddTo(collectibles, other.collectibles, -1);
		AddTo(food, other.food, -1);
	}

	/// <summary>
	/// Adds (sign 1) or takes (sign -1) the currencies, experience and style points of other.
	/// </summary>
	protected void AddAmounts(ResourceDictionary other, int sign)
	{
		soft += sign * other.soft;
		hard += sign * other.hard;
		xp += sign * other.xp;
		stylePoints += sign * other.stylePoints;
	}

	/// <summary>
	/// True when this holds at least every amount of cost (currencies, experience, style points,
	/// ingredients and meals).
	/// </summary>
	public virtual bool HasEnough(ResourceDictionary cost)
	{
		if (cost == null)
		{
			return true;
		}
		return soft >= cost.soft && hard >= cost.hard && xp >= cost.xp && stylePoints >= cost.stylePoints &&
		       cost.collectibles.All(p => Amount(collectibles, p.Key) >= p.Value) &&
		       cost.food.All(p => Amount(food, p.Key) >= p.Value);
	}

	private static int Amount(Dictionary<int, int> dict, int key)
	{
		int value;
		return dict.TryGetValue(key, out value) ? value : 0;
	}

	/// <summary>
	/// A separate dictionary with the same contents.
	/// </summary>
	public ResourceDictionary Copy()
	{
		var copy = new ResourceDictionary();
		copy.Add(this);
		return copy;
	}

	#endregion

	/// <summary>
	/// The first non-zero entry, looked at in the order hard, soft, xp, style points, ingredients,
	/// meals, avatar items: its type with (amount, profile id); the id is 0 for currencies and the
	/// amount 1 for avatar items. An empty dictionary gives (SoftCurrency, (0, 0)).
	/// </summary>
	public KeyValuePair<ResourceType, Pair<int, int>> GetSingleValue()
	{
		if (hard != 0) return Entry(ResourceType.HardCurrency, 0, hard);
		if (soft != 0) return Entry(ResourceType.SoftCurrency, 0, soft);
		if (xp != 0) return Entry(ResourceType.Experience, 0, xp);
		if (stylePoints != 0) return Entry(ResourceType.StylePoints, 0, stylePoints);
		if (collectibles.Count > 0)
		{
			var first = collectibles.First();
			return Entry(ResourceType.Collectibles, first.Key, first.Value);
		}
		if (food.Count > 0)
		{
			var first = food.First();
			return Entry(ResourceType.Food, first.Key, first.Value);
		}
		if (avatarParts.Count > 0)
		{
			return Entry(AvatarItemType(avatarParts[0]), avatarParts[0], 1);
		}
		return Entry(ResourceType.SoftCurrency, 0, 0);
	}

	private static KeyValuePair<ResourceType, Pair<int, int>> Entry(ResourceType type, int id, int amount)
	{
		return new KeyValuePair<ResourceType, Pair<int, int>>(type, new Pair<int, int>(amount, id));
	}

	/// <summary>
	/// AvatarSkins or Dyes when the id's profile is of that kind, otherwise AvatarParts.
	/// </summary>
	private static ResourceType AvatarItemType(int profileId)
	{
		Profile profile = GameProfile.Instance != null ? GameProfile.Instance.GetProfileWithId(profileId) : null;
		if (profile is AvatarSkinProfile) return ResourceType.AvatarSkins;
		if (profile is DyeProductProfile) return ResourceType.Dyes;
		return ResourceType.AvatarParts;
	}

	/// <summary>
	/// The contents for a server message: only the non-zero amounts and the kinds that hold
	/// items, under the JSON keys; ids of counts become strings.
	/// </summary>
	public Dictionary<string, object> ToDictionary()
	{
		var result = new Dictionary<string, object>();
		if (soft != 0) result["soft"] = soft;
		if (hard != 0) result["hard"] = hard;
		if (xp != 0) result["xp"] = xp;
		if (stylePoints != 0) result["likeability"] = stylePoints;
		if (collectibles.Count > 0) result["cols"] = collectibles.ToDictionary(p => p.Key.ToString(), p => (object)p.Value);
		if (food.Count > 0) result["food"] = food.ToDictionary(p => p.Key.ToString(), p => (object)p.Value);

		foreach (int id in avatarParts)
		{
			string key;
			switch (AvatarItemType(id))
			{
				case ResourceType.AvatarSkins: key = "avatarSkins"; break;
				case ResourceType.Dyes: key = "dyes"; break;
				default: key = "avatarParts"; break;
			}
			object list;
			if (!result.TryGetValue(key, out list))
			{
				list = new List<object>();
				result[key] = list;
			}
			((List<object>)list).Add(id);
		}
		return result;
	}

	public override string ToString()
	{
		var parts = ToDictionary().Select(p => p.Key + ":" + (p.Value is System.Collections.IEnumerable && !(p.Value is string)
			? "[" + string.Join(",", ((System.Collections.IEnumerable)p.Value).Cast<object>().Select(o => o.ToString()).ToArray()) + "]"
			: p.Value.ToString()));
		return "{" + string.Join(" ", parts.ToArray()) + "}";
	}
}
