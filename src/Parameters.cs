/*
 * The game parameters: tuning numbers and lists the game reads through
 * ApplicationController.Instance.Parameters. Load reads them from a JSON object (Config/Parameters);
 * a key that is missing keeps the current value, so UpdateParameters can apply a partial update.
 * Keys: initialLevelProfileIds, unlockedExpands (arrays of ids), fbConnectReward,
 * hardToSoftConversion, avatarItemIndicatorLevel, applyAffectionToServingReward,
 * stashShelvesEmptyPercentage, stashShelvesFullPercentage, buffetTableEmptyPercentage,
 * buffetTableFullPercentage (fractions 0..1), stashLevels (stash level profiles, kept in
 * ascending size), defaultAvatarMale, defaultAvatarFemale (avatar objects as in a save) and
 * hashes (key to hash string).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Parameters : ELVIVEX.IGameParameters
{
	/// <summary>
	/// Profiles open from the start, whose unlock level does not count when working out the level
	/// a save needs.
	/// </summary>
	public HashSet<int> initialLevelProfileIds = new HashSet<int>();

	/// <summary>
	/// Restaurant expands unlocked in a new game.
	/// </summary>
	public List<int> unlockedExpandsList = new List<int>();

	/// <summary>
	/// Hard currency given for the first Facebook connect.
	/// </summary>
	public int FbConnectReward;

	/// <summary>
	/// Soft currency one hard currency buys.
	/// </summary>
	public int HardToSoftConversion = 1;

	/// <summary>
	/// Player level from which the avatar item's guide indicator shows.
	/// </summary>
	public int AvatarItemIndicatorLevel;

	/// <summary>
	/// Whether a table's affection adds a tip to the soft reward of served orders.
	/// </summary>
	public bool ApplyAffectionToServingReward;

	/// <summary>
	/// Fill fractions at or below which a stash shows empty, and at or above which full.
	/// </summary>
	public float StashShelvesEmptyPercentage = 0.2f;
	public float StashShelvesFullPercentage = 0.8f;
	public float BuffetTableEmptyPercentage = 0.2f;
	public float BuffetTableFullPercentage = 0.8f;

	/// <summary>
	/// Levels of the ingredient stash in ascending size.
	/// </summary>
	public List<StashLevelProfile> StashLevelProfiles = new List<StashLevelProfile>();

	private JSONObject _defaultAvatarMale;
	private JSONObject _defaultAvatarFemale;
	private readonly Dictionary<string, string> _hashes = new Dictionary<string, string>();

	/// <summary>
	/// A new avatar built from the parameters on each access (the profiles must be loaded).
	/// </summary>
	public AvatarState DefaultAvatarMale
	{
		get { return AvatarState.Create(_defaultAvatarMale); }
	}

	public AvatarState DefaultAvatarFemale
	{
		get { return AvatarState.Create(_defaultAvatarFemale); }
	}

	/// <summary>
	/// Applies the keys present in root. Returns false when root is not an object.
	/// </summary>
	public bool Load(JSONObject root)
	{
		if (root == null || !root.IsObject)
		{
			return false;
		}

		if (root.HasField("initialLevelProfileIds"))
		{
			initialLevelProfileIds = new HashSet<int>(ReadIds(root, "initialLevelProfileIds"));
		}
		if (root.HasField("unlockedExpands"))
		{
			unlockedExpandsList = ReadIds(root, "unlockedExpands");
		}

		FbConnectReward = root.GetIntField("fbConnectReward", FbConnectReward);
		HardToSoftConversion = root.GetIntField("hardToSoftConversion", HardToSoftConversion);
		AvatarItemIndicatorLevel = root.GetIntField("avatarItemIndicatorLevel", AvatarItemIndicatorLevel);
		ApplyAffectionToServingReward = root.GetBoolField("applyAffectionToServingReward", ApplyAffectionToServingReward);

		StashShelvesEmptyPercentage = (float)root.GetDoubleField("stashShelvesEmptyPercentage", StashShelvesEmptyPercentage);
		StashShelvesFullPercentage = (float)root.GetDoubleField("stashShelvesFullPercentage", StashShelvesFullPercentage);
		BuffetTableEmptyPercentage = (float)root.GetDoubleField("buffetTableEmptyPercentage", BuffetTableEmptyPercentage);
		BuffetTableFullPercentage = (float)root.GetDoubleField("buffetTableFullPercentage", BuffetTableFullPercentage);

		if (root.HasField("stashLevels"))
		{
			var levels = new List<StashLevelProfile>();
			foreach (JSONObject node in root.GetObjectField("stashLevels", JSONObject.Type.ARRAY).list)
			{
				var level = new StashLevelProfile();
				if (level.LoadFromJson(node))
				{
					levels.Add(level);
				}
			}
			StashLevelProfiles = levels.OrderBy(l => l.Size).ToList();
		}

		if (root.HasField("defaultAvatarMale"))
		{
			_defaultAvatarMale = root["defaultAvatarMale"];
		}
		if (root.HasField("defaultAvatarFemale"))
		{
			_defaultAvatarFemale = root["defaultAvatarFemale"];
		}

		JSONObject hashes = root.GetObjectField("hashes", JSONObject.Type.OBJECT);
		for (int k = 0; k < hashes.keys.Count; k++)
		{
			_hashes[hashes.keys[k]] = hashes.list[k].IsString ? hashes.list[k].str : hashes.list[k].Print();
		}
		return true;
	}

	/// <summary>
	/// Loads the JSON text of a TextAsset (e.g. Config/Parameters).
	/// </summary>
	public bool Load(TextAsset asset)
	{
		return asset != null && Load(new JSONObject(asset.text));
	}

	/// <summary>
	/// The backend's hash stored under the key, or null.
	/// </summary>
	public string Hash(string HashesKey)
	{
		string hash;
		return HashesKey != null && _hashes.TryGetValue(HashesKey, out hash) ? hash : null;
	}

	/// <summary>
	/// Applies a JSON text of parameters; keys it lacks keep their values.
	/// </summary>
	public void UpdateParameters(string parametersString)
	{
		Load(new JSONObject(parametersString));
	}

	private static List<int> ReadIds(JSONObject root, string key)
	{
		return root.GetObjectField(key, JSONObject.Type.ARRAY).list
			.Where(n => n.IsNumber)
			.Select(n => (int)n.i)
			.ToList();
	}
}
