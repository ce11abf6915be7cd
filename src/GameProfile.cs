/*
 * All profiles of the game, found by id or by kind. Load reads a JSON object whose keys name a
 * profile kind (the class name, e.g. "ApplianceProfile") and whose values are arrays of profile
 * nodes; each node is loaded into a new profile of that kind. KINDS below is the one list of the
 * kinds that can be loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameProfile
{
	private static readonly Log log = Log.GetLogger("GP");

	/// <summary>
	/// Profile kinds by the key that holds them in the JSON.
	/// </summary>
	private static readonly Dictionary<string, Func<Profile>> KINDS = new Dictionary<string, Func<Profile>>
	{
		{ "MapObjectProfile", () => new MapObjectProfile() },
		{ "ApplianceProfile", () => new ApplianceProfile() },
		{ "FactoryProfile", () => new FactoryProfile() },
		{ "ProductionTreeProfile", () => new ProductionTreeProfile() },
		{ "AnimalFarmProfile", () => new AnimalFarmProfile() },
		{ "IngredientPlotProfile", () => new IngredientPlotProfile() },
		{ "TableSetProfile", () => new TableSetProfile() },
		{ "ChairProfile", () => new ChairProfile() },
		{ "DividerProfile", () => new DividerProfile() },
		{ "StorageElementProfile", () => new StorageElementProfile() },
		{ "DecorationProfile", () => new DecorationProfile() },
		{ "ObstacleProfile", () => new ObstacleProfile() },
		{ "AreaProfile", () => new AreaProfile() },
		{ "ProductProfile", () => new ProductProfile() },
		{ "FoodProfile", () => new FoodProfile() },
		{ "CharacterProfile", () => new CharacterProfile() },
		{ "SkipCostProfile", () => new SkipCostProfile() },
		{ "StashLevelProfile", () => new StashLevelProfile() },
		{ "InAppProfile", () => new InAppProfile() },
		{ "AvatarPartProfile", () => new AvatarPartProfile() },
		{ "AvatarSkinProfile", () => new AvatarSkinProfile() },
		{ "DyeProductProfile", () => new DyeProductProfile() },
		{ "FreebieEventProfile", () => new FreebieEventProfile() },
		{ "NoticeBoard", () => new NoticeBoard() },
	};

	/// <summary>
	/// Names of the kinds Load understands.
	/// </summary>
	public static IEnumerable<string> Kinds { get { return KINDS.Keys; } }

	/// <summary>
	/// The profiles created last; set when a GameProfile is made.
	/// </summary>
	public static GameProfile Instance { get; private set; }

	private readonly Dictionary<int, Profile> _byId = new Dictionary<int, Profile>();
	/// <summary>
	/// Every profile in load order, which GetAllProfiles keeps.
	/// </summary>
	private readonly List<Profile> _all = new List<Profile>();

	public GameProfile()
	{
		Instance = this;
	}

	/// <summary>
	/// Adds the profiles of every known kind in root; unknown keys are logged and skipped. A
	/// profile whose id is already present replaces the earlier one. Returns false when root is
	/// not an object.
	/// </summary>
	public bool Load(JSONObject root)
	{
		if (root == null || !root.IsObject)
		{
			log.E("Profiles: no JSON object to load");
			return false;
		}

		for (int k = 0; k < root.keys.Count; k++)
		{
			string kind = root.keys[k];
			Func<Profile> create;
			if (!KINDS.TryGetValue(kind, out create))
			{
				log.W("Unknown profile kind '{0}' skipped", kind);
				continue;
			}

			JSONObject nodes = root.list[k];
			for (int i = 0; i < nodes.list.Count; i++)
			{
				Profile profile = create();
				if (profile.LoadFromJson(nodes.list[i]))
				{
					AddProfile(profile);
				}
				else
				{
					log.W("{0} #{1} did not load", kind, i);
				}
			}
		}

		log.D("Loaded {0} profiles", _all.Count);
		return true;
	}

	/// <summary>
	/// Loads the JSON text of a TextAsset (e.g. Config/Profiles).
	/// </summary>
	public bool Load(TextAsset asset)
	{
		return asset != null && Load(new JSONObject(asset.text));
	}

	public void AddProfile(Profile profile)
	{
		Profile existing;
		if (_byId.TryGetValue(profile.ProfileId, out existing))
		{
			_all.Remove(existing);
		}
		_byId[profile.ProfileId] = profile;
		_all.Add(profile);
	}

	/// <summary>
	/// The profile with the id when it is a T; null when there is none or it is of another kind.
	/// </summary>
	public T GetProfile<T>(int id) where T : Profile
	{
		Profile profile;
		return _byId.TryGetValue(id, out profile) ? profile as T : null;
	}

	public Profile GetProfileWithId(int id)
	{
		Profile profile;
		return _byId.TryGetValue(id, out profile) ? profile : null;
	}

	/// <summary>
	/// Every profile that is a T, subclasses included, in load order; a new list each call.
	/// </summary>
	public List<T> GetAllProfiles<T>() where T : Profile
	{
		return _all.OfType<T>().ToList();
	}
}
