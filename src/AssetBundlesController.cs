using System;
using UnityEngine;

/// <summary>
/// Fetches the asset bundles a player level needs. Every asset ships inside the build here, so
/// each bundle counts as cached and nothing is downloaded.
/// </summary>
public class AssetBundlesController {

	static AssetBundlesController instance;

	static AssetBundlesController() {
		Engine.ResetHooks.Add(() => { instance = null; OnSingleAssetBundleLoaded = null; });
	}

	public static AssetBundlesController Instance {
		get {
			if (instance == null) {
				instance = new AssetBundlesController();
			}
			return instance;
		}
	}

	/// <summary>
	/// Raised each time one bundle has arrived; loaders waiting for bundles listen here.
	/// </summary>
	public static event Action OnSingleAssetBundleLoaded;

	/// <summary>
	/// When set, only the bundles the user level needs are fetched (used during visits).
	/// </summary>
	public bool downloadOnlyRequiredByUserLevel;

	public int UserLevel { get; private set; } = 1;

	public void SetUserLevel(int level) {
		UserLevel = level;
	}

	/// <summary>
	/// Nothing is ever missing, so there is nothing to fetch and no bundle event follows.
	/// </summary>
	public void StartLoadingBundles() {
	}

	/// <summary>
	/// Always true: the bundles for any level are part of the build.
	/// </summary>
	public bool AreAllRequiredBundlesCached(int level) {
		return true;
	}

	/// <summary>
	/// Forgets the level and the download filter.
	/// </summary>
	public void CleanAssetBundleData() {
		UserLevel = 1;
		downloadOnlyRequiredByUserLevel = false;
	}
}
