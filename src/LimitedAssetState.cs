/*
 * Counts how many the player owns (on the map and in the storage) of each map object whose
 * profile has a Limit, so a shop can tell when the limit is reached. Setup counts from the map
 * state and the storage; bought and sold assets keep the counts current.
 */
using System.Collections.Generic;

public class LimitedAssetState
{
	private static readonly Log log = Log.GetLogger("LAS");

	/// <summary>
	/// Profile id to owned count; only limited assets are counted.
	/// </summary>
	private readonly Dictionary<int, int> _owned = new Dictionary<int, int>();

	public static LimitedAssetState Instance
	{
		get { return GameState.Instance.LimitedAssetState; }
	}

	/// <summary>
	/// Recounts the limited assets on the map and in the storage.
	/// </summary>
	public void Setup()
	{
		_owned.Clear();
		foreach (MapObjectState state in GameState.Instance.TileMapState.GetAllMapObjects())
		{
			Count(state, 1);
		}
		foreach (MapObjectState state in StorageController.Instance.StoredItems)
		{
			Count(state, 1);
		}
		log.D("Limited assets owned: {0}", _owned.Count);
	}

	public void AssetBought(MapObjectState asset)
	{
		Count(asset, 1);
	}

	/// <summary>
	/// Counts the asset out. One sold from the map (not fromStorage) also leaves the map state;
	/// the storage takes out its own.
	/// </summary>
	public void AssetSold(MapObjectState asset, bool fromStorage)
	{
		Count(asset, -1);
		if (!fromStorage)
		{
			GameState.Instance.TileMapState.RemoveMapObject(asset);
		}
	}

	public int GetOwnedAmount(int profileId)
	{
		int amount;
		return _owned.TryGetValue(profileId, out amount) ? amount : 0;
	}

	private void Count(MapObjectState asset, int delta)
	{
		if (asset == null || asset.Profile == null || !asset.IsLimitedAsset())
		{
			return;
		}
		int id = asset.Profile.ProfileId;
		_owned[id] = System.Math.Max(0, GetOwnedAmount(id) + delta);
	}
}
