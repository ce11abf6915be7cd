using Cheftown2;
using ELVIVEX;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Restores the game from a server, offline or visit save. It keeps the received save in tmpSave
/// until the staged loaders finish.
/// </summary>
public class GameState : ISaveGame
{
    private TileMapState		mapState;
    private PlayerState			playerState;
	private LimitedAssetState	limitedAssetState;
    private NewUnlockedItemsState newItemsState;

	private JSONObject tmpSave;
	private bool InventoryLoaded = false;
	private bool LevelObjectsLoaded = false;
	private bool WallsLoaded = false;
	private bool TilesLoaded = false;
	private bool TasksLoaded = false;

	public JSONObject userSave = null;

	private static readonly Log log = Log.GetLogger("GS");

	public GameState()
    {
        mapState = new TileMapState();
		playerState = new PlayerState();
		limitedAssetState = new LimitedAssetState();

        // The map is loaded only when it holds no objects yet.
        if (mapState.GetAllMapObjects().Count == 0)
        {
            mapState.load();
        }
    }

	public JSONObject SavegameJSON()
	{
		JSONObject save = new JSONObject();
		return save;
	}

    public void OnSaveGameReceived(JSONObject save)
	{
		userSave = save;
		tmpSave = save;

		// The level worked out from the save decides which bundles count as required. It must be
		// known before loading starts.
		int userLevel = UserLevel (save);
		AssetBundlesController assetBundleCtlr = AssetBundlesController.Instance;
		assetBundleCtlr.SetUserLevel (userLevel);
		// When visiting, only bundles required by the computed level are downloaded.
		assetBundleCtlr.downloadOnlyRequiredByUserLevel = VisitController.Instance.IsInVisit;
		assetBundleCtlr.StartLoadingBundles ();

		// If bundles are missing, progress is shown and loading is deferred to the bundle-loaded
		// event. Otherwise the save loads at once.
		if (!assetBundleCtlr.AreAllRequiredBundlesCached (userLevel)) {
			GameObject splashScreen = MenuController.Instance.GetSplashScreen ();
			splashScreen.GetComponent<DownloadProgressController> ().DisplayProgress ();

			if (VisitController.Instance.IsInVisit) {
				AssetBundlesController.OnSingleAssetBundleLoaded += LoadVisitSaveGame;
			} else {
				AssetBundlesController.OnSingleAssetBundleLoaded += LoadServerSaveGame;
			}
		} else if (!VisitController.Instance.IsInVisit) {
			LoadServerSaveGame ();
		} else {
			LoadVisitSaveGame ();
		}
	}

	public void MergeDebugSave(JSONObject sourceSave)
	{
		TextAsset debugSaveText = NanoResources.Load<TextAsset>("Config/DebugSave");
		string debugString = debugSaveText.text;
		JSONObject debugSave = new JSONObject(debugString);
		sourceSave.Merge(debugSave);
		log.DR("APPEND DEBUG SAVE Merged JSON: '<i>" + sourceSave.ToString(true) + "</i>'");
	}

    private int UserLevel(JSONObject save)
    {
        var userLevel = 1;

        var userJSON = save["user"];
        var levelFromLevelObjects = userJSON.GetIntField("level", 1);

        if (!VisitController.Instance.IsInVisit)
        {
            var maxLevelInSave = MaxLevelInSave(save);

            // For your own restaurant the level is raised to the highest unlock level of any
            // content in the save. This makes the bundles for every saved item required, even when
            // the stored level is lower. For a visit, only the content-derived level is used.
            userLevel = Mathf.Max(levelFromLevelObjects, maxLevelInSave);
        }
        else if (VisitController.Instance.IsInVisit)
        {
            userLevel = MaxLevelInSave(save);
        }
        else
        {
            userLevel = levelFromLevelObjects;
        }

        return userLevel;
    }

    private int MaxLevelInSave(JSONObject save)
    {
        var level = 1;

        var gameProfile = ApplicationController.Instance.GameProfile;
        var initialLevelIds = ApplicationController.Instance.Parameters.initialLevelProfileIds;

        Action<JSONObject> checkLevelOnMapObject = lvlObjects =>
        {
            lvlObjects.keys?.ForEach(k =>
            {
                var mapObj = lvlObjects[k];
                var profileId = mapObj.GetIntField("profileId", 0);
                var mapObjProfile = gameProfile.GetProfile<MapObjectProfile>(profileId);
                // Profiles listed as initial never raise the level, whatever their unlock level.
                if (mapObjProfile.LevelUnlock > level && !initialLevelIds.Contains(profileId))
                {
                    level = mapObjProfile.LevelUnlock;
                }
            });
        };

        var restaurantObjects = save["restaurant"]["levelObjects"];
        checkLevelOnMapObject(restaurantObjects);

        if (save.HasField("inventory"))
        {
            var inventoryObjects = save["inventory"]["los"];
            checkLevelOnMapObject(inventoryObjects);
            // "cols" and "food" are keyed by product id, so they are checked against
            // ProductProfile. An unknown product counts as level 0.
            level = Math.Max(level, MaxLevelInJson(save["inventory"]["cols"], false));
            level = Math.Max(level, MaxLevelInJson(save["inventory"]["food"], false));
        }

        // The lut keys of the tile and wall planes are map object profile ids.
        level = Math.Max(level, MaxLevelInJson(save["tilePlane"]["lut"]));
        level = Math.Max(level, MaxLevelInJson(save["wallPlaneX"]["lut"]));
        level = Math.Max(level, MaxLevelInJson(save["wallPlaneZ"]["lut"]));
        level = Math.Max(level, MaxLevelForCustmerOrders(save["restaurant"]["levelObjects"])); //Customer orders

        Debug.Log("Max level in save: " + level);

        return level;
    }

    private int MaxLevelInJson(JSONObject jsonObject, bool  isMapObject = true)
    {
        var level = 1;
        var gameProfile = ApplicationController.Instance.GameProfile;
        var initialLevelIds = ApplicationController.Instance.Parameters.initialLevelProfileIds;

        jsonObject.keys?.ForEach(k =>
        {
            // Every key must be an integer string, or int.Parse throws.
            var profileId = int.Parse(k);
            var requiredLevel = 0;
            if (isMapObject)
            {
                var profile = gameProfile.GetProfile<MapObjectProfile>(profileId);
                requiredLevel = profile.LevelUnlock;
            }
            else
            {
                var profile = gameProfile.GetProfile<ProductProfile>(profileId);
                if (profile != null)
                    requiredLevel = profile.UnlockLevel;
            }
                
            if (requiredLevel > level && !initialLevelIds.Contains(profileId))
            {
                level = requiredLevel;
            }
        });

        return level;
    }

    private int MaxLevelForCustmerOrders(JSONObject levelObjects) 
    {
        var level = 1;
        var gameProfile = GameProfile.Instance;

        var keys = levelObjects.keys;
        keys.ForEach(k =>
        {
            var mapObj = levelObjects[k];
            if (mapObj.HasField("seats"))
            {
                var seats = mapObj["seats"];
                foreach (var seat in seats.list)
                {
                    var seatOrder = seat["order"]; 
                    // A seat without an order is skipped. Each order key is a product id.
                    if (seatOrder != null)
                    {
                        seatOrder.keys.ForEach(ok => 
                        {
                            int productId = Int32.Parse(ok);
                            ProductProfile profile = gameProfile.GetProfile<ProductProfile>(productId);
                            if (profile != null && profile.UnlockLevel > level)
                            {
                                level = profile.UnlockLevel;
                            }
                        });
                    }
                }
            }
        });

        Debug.Log("Max level in customer orders " + level);

        return level;
    }

    public void LoadInitialCurrencies(int hard, int soft, int exp)
    {
        PlayerState.Resources.HardCurrency = hard;
        PlayerState.Resources.SoftCurrency = soft;
        PlayerState.Resources.Experience = exp;
    }

	private void LoadObjects(JSONObject objectsJSON)
	{
		log.D("Loading {0} level objects.", objectsJSON.Count);
		for (int i = 0; i < objectsJSON.Count; i++)
		{
			JSONObject obj = objectsJSON[i];
			MapObjectController mapObj = MapObjectController.CreateObject(obj.GetIntField("profileId", 0), obj["uid"].str);

			if (mapObj != null)
			{
				// A missing coordinate becomes -1.
				Vector2 pos = new Vector2(obj.GetIntField("x", -1), obj.GetIntField("y", -1));
                mapObj.SetRotation(obj.GetIntField("orientation", 0));
				mapObj.State.SetMapPosition(pos);

				TileMapController.Instance.SaveMapObject(mapObj);
                mapObj.transform.localPosition = mapObj.State.GetSnapPosition(mapObj.State.GetMapSnapPosition());

                if (mapObj is ApplianceController)
				{
                    OrdersController.Instance.AddAvailableAppliance(mapObj.Profile.ProfileId);
                }
                if (mapObj is IngredientProductionBuildingController)
	            {
	                if (mapObj.IsUnlocked)
	                {
	                    OrdersController.Instance.AddAvailableFactory(mapObj.Profile.ProfileId);
	                }
	            }
			}

		    OrdersController.Instance.Refresh();
		}
	}

	private void LoadInitialWalls(JSONObject wallsJSON, int orientation)
	{
		for (int i = 0; i < wallsJSON.Count; i++)
		{
			JSONObject wall = wallsJSON[i];
			MapObjectController mapObj = MapObjectController.CreateObject(wall.GetIntField("profileId", 0), null);
			mapObj.State.SetMapPosition(new Vector2(wall.GetIntField("x", -1), wall.GetIntField("y", -1)));
			mapObj.SetRotation(orientation);

			// The wall is kept only through the wallpaper registration. It is taken off the object
			// map straight afterwards.
			TileMapController.Instance.SaveWallpaperToMap(mapObj as WallpaperController);
			TileMapController.Instance.RemoveObjectFromMap(mapObj);
		}
	}

    private void LoadInitialWallDecorations(JSONObject objectsJSON, int orientation)
    {
        if (objectsJSON == null || objectsJSON.keys == null)
        {
            // No wall objects
            return;
        }

        var wallObjectKeys = objectsJSON.keys;
        for (int i = 0; i < wallObjectKeys.Count; ++i)
        {
            JSONObject obj = objectsJSON[wallObjectKeys[i]];
            MapObjectController mapObj = MapObjectController.CreateObject(obj.GetIntField("profileId", 0), null);
            mapObj.State.SetMapPosition(new Vector2(obj.GetIntField("x", -1), obj.GetIntField("y", -1)));
            mapObj.SetRotation(orientation);

            TileMapController.Instance.SaveWallpaperToMap(mapObj as WallpaperController);
            TileMapController.Instance.RemoveObjectFromMap(mapObj);
        }
    }

	private void LoadInitialTiles(JSONObject tilesJSON)
	{
		for (int i = 0; i < tilesJSON.Count; i++)
		{
			JSONObject tile = tilesJSON[i];
			MapObjectController mapObj = MapObjectController.CreateObject(tile.GetIntField("profileId", 0), null);
			mapObj.State.SetMapSnapPosition(new Vector2(tile.GetIntField("x", -1), tile.GetIntField("y", -1)));
			TileMapController.Instance.SaveTileToMap(mapObj as TileController);
		}
	}

	public void LoadOfflineSaveGame(JSONObject save)
	{
        foreach (var expandId in GameController.Instance.Parameters.unlockedExpandsList)
        {
            RestaurantAreaManager.Instance.AddUnlockedExpand(expandId);
        }
        RestaurantAreaManager.Instance.OnInitialSaveGameLoaded();

		// The offline format stores arrays, and each object's uid is inside it. The server format
		// is keyed by uid instead.
		LoadObjects(save["los"]);
		LoadInitialTiles(save["tiles"]);
		// X walls use rotation 1 and Z walls use rotation 0, the same as in LoadAllWalls.
		LoadInitialWalls(save["wallX"], 1);
		LoadInitialWalls(save["wallZ"], 0);
		LoadInitialWalls (save ["wallDecorationX"], 1);
		LoadInitialWalls (save ["wallDecorationZ"], 0);
		LimitedAssetState.Setup();

	    newItemsState = new NewUnlockedItemsState();
	    newItemsState.Init();
	}

	private void LoadServerSaveGame()
	{
		int userLevel = UserLevel (tmpSave);
		// This handler runs after every single bundle load. It does nothing until all bundles
		// needed for the level are cached, then unsubscribes so the load happens once.
		if (AssetBundlesController.Instance.AreAllRequiredBundlesCached (userLevel)) {
			AssetBundlesController.OnSingleAssetBundleLoaded -= LoadServerSaveGame;
			LoadPlayerState(tmpSave["user"]);
			// This is cleared first so nothing treats achievements as loaded before the delayed
			// LoadAchievements runs.
			this.PlayerState.Stats.Achievements.DidLoad = false;
			// These loaders run in order only because of their rising delays. Level objects must
			// be on the map before LoadTasks looks buildings up by uid. LoadSaveFinishingActions,
			// at the largest delay, clears tmpSave, so any step scheduled after it would read
			// null.
			CoroutineRunner.Run(delay: 0.01f, action: new UnityEngine.Events.UnityAction(LoadAchievements));
			InventoryLoaded = false;
			CoroutineRunner.Run(delay: 0.02f, action: new UnityEngine.Events.UnityAction(LoadInventory));
			LevelObjectsLoaded = false;
			CoroutineRunner.Run(delay: 0.03f, action: new UnityEngine.Events.UnityAction(LoadLevelObjects));
			TasksLoaded = false;
			CoroutineRunner.Run(delay: 0.04f, action: new UnityEngine.Events.UnityAction(LoadTasks));
			TilesLoaded = false;
			CoroutineRunner.Run(delay: 0.05f, action: new UnityEngine.Events.UnityAction(LoadTiles));
			WallsLoaded = false;
			CoroutineRunner.Run(delay: 0.06f, action: new UnityEngine.Events.UnityAction(LoadAllWalls));

			CoroutineRunner.Run(delay: 0.07f, action: new UnityEngine.Events.UnityAction(LoadSaveFinishingActions));
		}
	}
	private void LoadVisitSaveGame()
	{
		int userLevel = UserLevel (tmpSave);
		// Same once-only check as the server path: it waits until every required bundle is cached,
		// then unsubscribes.
		if (AssetBundlesController.Instance.AreAllRequiredBundlesCached (userLevel)) 
		{
		    // Visit loading runs synchronously and skips inventory, tasks and achievements.
		    UnsubscribeFromLoadVisitSaveGame();
			LoadVisitPlayerState(tmpSave["user"]);
			LoadVisitLevelObjects();
			LoadTiles();
			LoadAllWalls();
			LoadVisitSaveFinishingActions();
		}
	}

	private void LoadSaveFinishingActions()
	{
		// Nothing may read tmpSave after this point.
		tmpSave = null;
		UnityEngine.Debug.Log("<color=orange>SAVE GAME LOADED</color>");

		LimitedAssetState.Setup();
		newItemsState = new NewUnlockedItemsState();
		newItemsState.Init();

		GameController.Instance.IsSavegameLoaded = true;
		EventManager.EventBus.Publish(SavegameLoaded.Instance);
	}

	private void LoadVisitSaveFinishingActions()
	{
		tmpSave = null;
		GameController.Instance.IsSavegameLoaded = true;
		EventManager.EventBus.Publish(SavegameLoaded.Instance);
		EventManager.EventBus.Publish(VisitSavegameLoaded.Instance);
	}

    public void UnsubscribeFromLoadVisitSaveGame()
    {
        AssetBundlesController.OnSingleAssetBundleLoaded -= LoadVisitSaveGame;
    }

	private void LoadPlayerState(JSONObject state)
	{
		this.PlayerState.Stats.SetLevel(state.GetIntField("level", 1), false);
		this.PlayerState.Stats.AddStylePoints(state.GetIntField("likeability", 0));
		this.PlayerState.Stats.StylePointsLimit = state.GetIntField("likeabilityLimit", 0);

		StashController.Instance.Capacity = state.GetIntField("unlockedStashCap", 0);
		FoodStashController.Instance.Capacity = state.GetIntField ("unlockedFoodStashCap", 0);

		this.PlayerState.Stats.TimeCreated = state.GetDoubleField("t_created", -1);
		this.PlayerState.Stats.SessionNum = state.GetIntField("sesNum", 0);
        this.PlayerState.Stats.SessionNumForVer = state.GetIntField("sesNumCurrent", 0);
		this.PlayerState.Stats.LTVInCents = state.GetIntField("ltv", 0);
		this.PlayerState.Stats.RewardedVideoIndex = state.GetIntField("videoIdx", 0);
		var saleInfo = state.GetField("saleInfo");
		this.PlayerState.Stats.LastPurchaseTs = saleInfo.GetDoubleField("lastPurchaseTs", -1);
		this.PlayerState.Stats.LastSalePurchaseTs = saleInfo.GetDoubleField("lastSalePurchaseTs", -1);

		this.PlayerState.Version = state.GetStringField("version", "0.1");
		this.PlayerState.Stats.ToolXpLowerThreshold = state.GetIntField("toolXpThreshold", 0);

		// Areas and expands
		JSONObject unlockedAreas = state.GetField("unlockedAreas");
		foreach (JSONObject obj in unlockedAreas.list)
		{
			int areaId = (int)obj.i;
			this.TileMapState.AddUnlockedArea(areaId);
		}
		JSONObject unlockingAreas = state.GetField("unlockingAreas");
		foreach (var key in unlockingAreas.keys)
		{
			// The key is an area id and the value is the time its unlock ends.
			double timeEnd = unlockingAreas.GetDoubleField(key, 0);

			AreaProfile areaProfile = ApplicationController.Instance.GameProfile.GetProfile<AreaProfile>(Int32.Parse(key));
			areaProfile.State.TimeEnd = timeEnd;
		}

        var unlockedExpands = state.GetField("unlockedExpands");
        foreach (JSONObject obj in unlockedExpands.list)
        {
            var expandId = (int)obj.i;
            RestaurantAreaManager.Instance.AddUnlockedExpand(expandId);
        }
        RestaurantAreaManager.Instance.OnSaveGameLoaded();
	}

	private void LoadVisitPlayerState(JSONObject state)
	{
		JSONObject unlockedAreas = state.GetField("unlockedAreas");
		foreach (JSONObject obj in unlockedAreas.list)
		{
			int areaId = (int)obj.i;
			this.TileMapState.AddUnlockedArea(areaId);
		}

		var unlockedExpands = state.GetField("unlockedExpands");
		foreach (JSONObject obj in unlockedExpands.list)
		{
			var expandId = (int)obj.i;
			RestaurantAreaManager.Instance.AddUnlockedExpand(expandId);
		}

        RestaurantAreaManager.Instance.LoadRestaurantDividers();
        this.PlayerState.Stats.SetLevel(state.GetIntField("level", 1), false);
	}

	private void LoadAchievements()
	{
		this.PlayerState.Stats.Achievements.LoadAchievements (tmpSave["achievements"]);
	}

	private void LoadInventory()
	{
		JSONObject invJson = tmpSave["inventory"];

		// Currency
		this.PlayerState.Resources.Experience = invJson.GetIntField("xp", 0);
		this.PlayerState.Resources.HardCurrency = invJson.GetIntField("hard", 0);
		this.PlayerState.Resources.SoftCurrency = invJson.GetIntField("soft", 0);
		
		// Stash containers
		StashController.Instance.LoadSavegame(invJson.GetObjectField("cols", JSONObject.Type.OBJECT));
		StorageController.Instance.LoadSavegame(invJson.GetObjectField("los", JSONObject.Type.OBJECT));
		FoodStashController.Instance.LoadSavegame(invJson.GetObjectField("food", JSONObject.Type.OBJECT));

		InventoryLoaded = true;
	}

	private void LoadLevelObjects()
	{
        // Uses the level set earlier by LoadPlayerState.
        OrdersController.Instance.RefreshBuckets(PlayerState.Instance.Stats.Level);

		JSONObject levelObjs = tmpSave["restaurant"]["levelObjects"];
		if (levelObjs == null || levelObjs.keys == null)
		{
			return;
		}

		// Maps a table uid to a dictionary from seat index to seat JSON. It holds seats that have
		// an assigned timestamp, which are turned into orders only after every level object has
		// been created.
		Dictionary<string, Dictionary<int, JSONObject>> assignedSeats = new Dictionary<string, Dictionary<int, JSONObject>>();

		List<string> keys = levelObjs.keys;
		log.D("Loading {0} level objects.", levelObjs.Count);

        for (int i = 0; i < keys.Count; i++)
		{
			JSONObject obj = levelObjs[keys[i]];
			MapObjectController mapObj = LoadLevelObject(obj, keys[i]);

		    if (mapObj is ProductionBuildingController)
		    {
				var productionBuildingController = mapObj as ProductionBuildingController;
                JSONObject state = obj["state"];
                int numSlots = 0;
                if(state != null)
                {
                    // A saved slot count of 0 falls back to the profile's initial count. Without a
                    // "state" object, NumSlots is left untouched.
                    numSlots = state.GetIntField("numSlots", 0);
                    if (numSlots == 0)
                    {
                        numSlots = productionBuildingController.Profile.InitialNumberOfSlots;
                    }
                    productionBuildingController.State.NumSlots = numSlots;
                }

				if (mapObj is ApplianceController)
				{
					OrdersController.Instance.AddAvailableAppliance(mapObj.Profile.ProfileId);
				}
                if (mapObj is IngredientProductionBuildingController)
				{
					if (mapObj.IsUnlocked)
					{
						OrdersController.Instance.AddAvailableFactory(mapObj.Profile.ProfileId);
					}
				}
				if (mapObj is ProductionTreeController)
				{
					var timestamps = obj["collectTimestamps"];
					((ProductionTreeController)mapObj).LoadWithTimestamps(timestamps);
				}
				if (mapObj is FactoryController && !(mapObj is ProductionTreeController))
				{
					var locked = obj["locked"];
					// The saved "locked" flag is applied only when there is no "state" object. An
					// unreadable value counts as locked.
					if (state == null && locked != null)
					{
						bool isLocked = obj.GetBoolField("locked", true);
						mapObj.IsOpen = !isLocked;
					}
				}
			}

			if (mapObj is TableSetController)
			{
				JSONObject seats = obj["seats"];
				// j counts every seat in the list, including empty ones, so it stays equal to the
				// seat's position at the table.
				int j = 0;
				foreach (JSONObject seat in seats.list)
				{
				    int customerId = seat.GetIntField("customerId", -1);
					double seatedTimestamp = seat.GetDoubleField("seatedTimestamp", 0);
					double assignedTimestamp = seat.GetDoubleField("assignedTimestamp", 0);
                    var tipBonus = seat.GetIntField("tipBonus", 0);

					// A seated customer who is not yet assigned gets a live order. If the saved
					// order is missing or empty, ord stays null, but the customer is still seated.
					if (seatedTimestamp != 0 && assignedTimestamp == 0)
					{
						JSONObject order = seat.GetField("order");
						Order ord = null;
						if (order != null && order.keys.Count != 0)
						{
							ord = new Order();
                            ord.Init(customerId, (TableSetController)mapObj);

							foreach (string productId in order.keys)
							{
                                int amt = order.GetIntField(productId, 0);
								ord.AddRecipe(int.Parse(productId), amt);
							}

							ord.SetType();
							ord.SetBucket();

							OrdersController.Instance.AddOrder(ord);
						}

						SpawnController.Instance.seatedCustomers.Add(new SeatedCustomer(mapObj.State.Uid, seatedTimestamp, ord, customerId, j, tipBonus));
					}
					else if (assignedTimestamp != 0)
					{
						if (!assignedSeats.ContainsKey(mapObj.State.Uid))
						{
							assignedSeats[mapObj.State.Uid] = new Dictionary<int, JSONObject>()
							{
								{ j, seat }
							};
						}
						else
						{
							assignedSeats[mapObj.State.Uid][j] = seat;
						}
					}
					j++;
				}
			}
		}

		//order assigned
		foreach (string tableId in assignedSeats.Keys)
		{
			foreach (int j in assignedSeats[tableId].Keys)
			{
				var seat = assignedSeats[tableId][j];
				JSONObject order = seat.GetField("order");
				int customerId = seat.GetIntField("customerId", -1);
                var tipBonus = seat.GetIntField("tipBonus", 0);

                // A missing customer id is replaced with a fixed default id.
                if (customerId == -1)
                {
                    customerId = 62001;
                }

                Order ord = new Order();
                // Assigned orders are built without a table and kept inactive.
                ord.Init(customerId);
				foreach (string productId in order.keys)
				{
                    int amt = order.GetIntField(productId, 0);
					ord.AddRecipe(int.Parse(productId), amt);
				}

				ord.SetType();
				ord.SetBucket();
				ord.IsActive = false;

				SpawnController.Instance.assignedCustomers.Add(new SeatedCustomer(tableId, seat.GetDoubleField("assignedTimestamp", 0), ord, customerId, j, tipBonus));
			}
		}

		OrdersController.Instance.Refresh();
		LevelObjectsLoaded = true;
	}

	private void LoadVisitLevelObjects()
	{
		JSONObject levelObjs = tmpSave["restaurant"]["levelObjects"];
		if (levelObjs == null || levelObjs.keys == null)
		{
			return;
		}
		
		List<string> keys = levelObjs.keys;

		for (int i = 0; i < keys.Count; i++)
		{
			JSONObject obj = levelObjs[keys[i]];
			MapObjectController mapObj = LoadLevelObject(obj, keys[i]);

			if (mapObj is TableSetController)
			{
				JSONObject seats = obj["seats"];
				int j = 0;
				foreach (JSONObject seat in seats.list)
				{
					int customerId = seat.GetIntField("customerId", -1);
					double seatedTimestamp = seat.GetDoubleField("seatedTimestamp", 0);
                    var tipBonus = seat.GetIntField("tipBonus", 0);

					// Visitors see only customers with a positive id and seated time, and without
					// orders.
					if (customerId > 0 && seatedTimestamp > 0)
					{
                        SpawnController.Instance.seatedCustomers.Add(new SeatedCustomer(mapObj.State.Uid, seatedTimestamp, null, customerId, j, tipBonus));
					}
					
					j++;
				}
			}
		}
	}

	private MapObjectController LoadLevelObject(JSONObject jsonObj, string objUid)
	{
		MapObjectController mapObj = MapObjectController.CreateObject(jsonObj.GetIntField("profileId", 0), null);
		if (mapObj != null)
		{
			mapObj.State.SetUid(objUid);
			Vector2 pos = new Vector2(jsonObj.GetIntField("x", -1), jsonObj.GetIntField("y", -1));
            mapObj.SetRotation(jsonObj.GetIntField("orientation", 0));
			mapObj.State.SetMapPosition(pos);

			TileMapController.Instance.SaveMapObject(mapObj);
            mapObj.transform.localPosition = mapObj.State.GetSnapPosition(mapObj.State.GetMapSnapPosition());
			
			// The construction time may be stored at the top level or inside "state". The
			// top-level value wins.
			bool unpacking = jsonObj.HasField("constructedTimestamp") || (jsonObj.HasField("state") && jsonObj["state"].HasField("constructedTimestamp"));
			if(unpacking)
			{
				double constructedTime = jsonObj.HasField("constructedTimestamp") ? 
                    jsonObj.GetDoubleField("constructedTimestamp", -1) :
                    jsonObj["state"].GetDoubleField("constructedTimestamp", -1);
				if (constructedTime > 0)
				{
					// This is negative once the construction time has passed. For example,
					// constructed at 1000 with the server time at 940 leaves 60.
					double timeLeft = constructedTime - ELVIVEX.Time.CurrentTimeServer;
					mapObj.SetUnpacking(true, timeLeft, constructedTime);
				}
				else
				{
					// A non-positive saved time clears unpacking.
					mapObj.SetUnpacking(false, double.PositiveInfinity, double.PositiveInfinity);
				}
			}
		}
		
		return mapObj;
	}

	private void LoadTasks()
	{
		JSONObject tasks = tmpSave["tasks"];
		for (int i = 0; i < tasks.Count; i++)
		{
			JSONObject task = tasks[i];
			double tStart = task.GetDoubleField("start", -1);
			double tEnd = task.GetDoubleField("end", -1);
			string buildingUid = task.GetStringField("uid", null);
			int productId = task.GetIntField("target", -1);
			int taskId = task.GetIntField("idx", -1);

			// This is a direct cast, so a uid that names an object which isn't a production
			// building throws. A uid with no object gives null, and that task is skipped.
			ProductionBuildingController b = (ProductionBuildingController) TileMapController.Instance.Map.GetMapObjectForUid(buildingUid);
			if (b != null)
			{
				ProductProfile p = ApplicationController.Instance.GameProfile.GetProfile<ProductProfile>(productId);
				b.AddToProductionFromTasks(p, tStart, tEnd, taskId);
			}
		}

		TasksLoaded = true;
	}

	private void LoadTiles()
	{
		JSONObject tiles = tmpSave["tilePlane"];
		Dictionary<int, int> _lut = new Dictionary<int, int>(); // lookup table for profile ids
		
		JSONObject lut = tiles["lut"];
		for (int i = 0; i < lut.keys.Count; i++)
		{
			string key = lut.keys[i];
			// The saved "lut" maps a profile id key to the small byte id used in the data. This
			// inverts it so a byte can be turned back into a profile id. If two profiles share a
			// byte id, Add throws.
			_lut.Add(lut.GetIntField(key, 0), Int32.Parse(key));
		}

		string data = tiles.GetStringField("data", null);
		byte[] bytes = Convert.FromBase64String(data);
		// The tile plane holds one byte per cell, stored row by row. Cell (2, 5) is at 2*50+5 =
		// 105. A byte of 0 means the cell has no tile.
		byte[] buf = decompressAndDecode(bytes, 50 * 50);

		for (int i = 0; i < 50; i++)
		{
			for (int j = 0; j < 50; j++)
			{
				int id = buf[i*50+j];
				if (id != 0)
				{
					// Every nonzero byte must appear in the lut, or the dictionary lookup throws.
					int profileId = _lut[id];

					MapObjectController tile = MapObjectController.CreateObject(profileId, null);
					tile.State.SetMapSnapPosition(new Vector2(i, j));
					TileMapController.Instance.SaveTileToMap(tile as TileController);
				}
			}
		}

		TilesLoaded = true;
	}

	/// <summary>
	/// Reads the whole stream in 4096-byte chunks until Read returns 0. The output size is whatever
	/// the stream holds.
	/// </summary>
	private static byte[] decompressAndDecode(byte[] data)
	{
		using (Ionic.Zlib.ZlibStream zlibStream = new Ionic.Zlib.ZlibStream(new System.IO.MemoryStream(data), Ionic.Zlib.CompressionMode.Decompress))
		{
			using (System.IO.MemoryStream buf = new System.IO.MemoryStream())
			{
				int read = 0;
				byte[] b = new byte[4096];
				do
				{
					read = zlibStream.Read(b, 0, 4096);
					if (read > 0)
					{
						buf.Write(b, 0, read);
					}
				} while (read > 0);

				return buf.ToArray();
			}
		}
	}

	/// <summary>
	/// The result is sized up front and reading stops at length bytes. Extra decompressed data is
	/// ignored. A shorter stream leaves the remaining bytes at 0, which the loaders treat as empty
	/// cells.
	/// </summary>
	private static byte[] decompressAndDecode(byte[] data, int length)
	{
		byte[] result = new byte[length];
		using (Ionic.Zlib.ZlibStream zlibStream = new Ionic.Zlib.ZlibStream(new System.IO.MemoryStream(data), Ionic.Zlib.CompressionMode.Decompress))
		{
			int total = 0;
			int read;
			while (total < length && (read = zlibStream.Read(result, total, length - total)) > 0)
			{
				total += read;
			}
		}
		return result;
	}

	private void LoadAllWalls()
	{
		LoadWalls(tmpSave["wallPlaneX"], 1);
		LoadWalls(tmpSave["wallPlaneZ"], 0);
	}

	private void LoadWalls(JSONObject wallsJSON, int rotation)
	{
		Dictionary<int, int> _lut = new Dictionary<int, int>(); // lookup table for profile ids

		JSONObject lut = wallsJSON["lut"];
		for (int i = 0; i < lut.keys.Count; i++)
		{
			string key = lut.keys[i];
			_lut.Add(lut.GetIntField(key, 0), Int32.Parse(key));
		}

		string data = wallsJSON.GetStringField("data", null);
		byte[] bytes = Convert.FromBase64String(data);
		// Each wall cell takes two bytes, so the buffer is 50 rows of 100 bytes. The X wall byte
		// is at even offsets and the Z wall byte is at odd ones. For example, cell (3, 7) reads X
		// from 3*100+14 = 314 and Z from 315.
		byte[] buf = decompressAndDecode(bytes, 50 * 100);

		// All X walls are placed first, then all Z walls, and both get the rotation passed for
		// this plane.
		for (int i = 0; i < 50; i++)
		{
			for (int j = 0; j < 50; j++)
			{
				int idX = buf[i * 100 + j * 2];
				if (idX != 0)
				{
					int profileIdX = _lut[idX];

					MapObjectController wall = MapObjectController.CreateObject(profileIdX, null);
					wall.State.SetMapPosition(new Vector2(i, j));
					wall.SetRotation(rotation);

					TileMapController.Instance.SaveWallpaperToMap(wall as WallpaperController);
					TileMapController.Instance.RemoveObjectFromMap(wall);
				}
			}
		}

		for (int i = 0; i < 50; i++)
		{
			for (int j = 0; j < 50; j++)
			{
				int idZ = buf[i * 100 + j * 2 + 1];
				if (idZ != 0)
				{
					int profileIdZ = _lut[idZ];
					
					MapObjectController wall = MapObjectController.CreateObject(profileIdZ, null);
					wall.State.SetMapPosition(new Vector2(i, j));
					wall.SetRotation(rotation);
					
					TileMapController.Instance.SaveWallpaperToMap(wall as WallpaperController);
					TileMapController.Instance.RemoveObjectFromMap(wall);
				}
			}
		}

		WallsLoaded = true;
	}

	public bool SaveGameExists()
    {
        return false;
    }

    public void LoadDebug()
    {
    }

	public static GameState Instance
	{
		get { return GameController.Instance.GameState; }
	}

    public TileMapState TileMapState
    {
        get { return mapState; }
    }

    public PlayerState PlayerState
    {
        get { return playerState; }
    }

	public LimitedAssetState LimitedAssetState
	{
		get { return limitedAssetState; }
	}

    public NewUnlockedItemsState NewItemsState
    {
        get { return newItemsState; }
    }
}
