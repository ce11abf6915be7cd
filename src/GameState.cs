/*
 * Turns a save JSON into live game state, either for the player's own restaurant or for a friend's
 * restaurant being visited. OnSaveGameReceived keeps the save in tmpSave and works out a level
 * from it. It passes that level to AssetBundlesController, then loads at once if every required
 * bundle is cached. Otherwise it subscribes a loader to the per-bundle callback, and that loader
 * checks the cache again on every bundle and unsubscribes once all are present. The own-restaurant
 * path schedules each section on CoroutineRunner with rising delays and ends by clearing tmpSave
 * and publishing SavegameLoaded. The visit path runs a reduced set of the same loaders
 * synchronously. Tiles and walls arrive as base64, zlib-compressed 50×50 grids of one-byte codes
 * that a per-plane lookup table maps back to profile ids.
 */
using UnityEngine;
using System.Collections.Generic;
using Cheftown2;

/// <summary>
/// Owns the map, player, limited-asset and new-item state objects that the properties at the bottom
/// expose; Instance reaches this object through GameController rather than creating one.
/// </summary>
public partial class GameState : ELVIVEX.ISaveGame {

	private static readonly Log log = Log.GetLogger("GS");

	private TileMapState mapState;
	private PlayerState playerState;
	private LimitedAssetState limitedAssetState;
	private NewUnlockedItemsState newItemsState;
	
	/// <summary>
	/// Holds the pending save between OnSaveGameReceived and the delayed loaders; every loader
	/// reads it, so it must stay set until a finishing action nulls it.
	/// </summary>
	private JSONObject tmpSave;

	
	/// <summary>
	/// Each of these flags is set false just before its loader is scheduled and set true when that
	/// loader ends (AvatarLoaded takes the loader's success result instead).
	/// </summary>
	private bool AvatarLoaded;
	private bool AvatarInventoryLoaded;
	private bool UnlockedAvatarComponentsLoaded;
	private bool InventoryLoaded;
	private bool LevelObjectsLoaded;
	private bool WallsLoaded;
	private bool TilesLoaded;
	private bool TasksLoaded;

	/// <summary>
	/// Unlike tmpSave, this reference is kept after loading finishes.
	/// </summary>
	public JSONObject userSave;


	/// <summary>
	/// newItemsState is not created here, so NewItemsState returns null until a finishing action or
	/// the offline load runs.
	/// </summary>
	public GameState() {
		this.mapState = new TileMapState();
		this.playerState = new PlayerState();
		this.limitedAssetState = new LimitedAssetState();
		// Map state is loaded from its own source only when it holds no objects yet.
		if (this.mapState.GetAllMapObjects().Count == 0) {
			this.mapState.load();
		}
	}

	//COMPUTING=================================================================
	
	public JSONObject SavegameJSON() { return new JSONObject(); }

	/// <summary>
	/// Entry point for a freshly received save; both paths end up in a loader that reads tmpSave,
	/// so it is set before any branch.
	/// </summary>
	public void OnSaveGameReceived(JSONObject save)
	{
		userSave = save;
        tmpSave = save;

        int lvl = UserLevel(save);
        
		AssetBundlesController assetController = AssetBundlesController.Instance;
		assetController.SetUserLevel(lvl);
		// During a visit the bundle controller is told to fetch only what the computed level
		// requires.
		assetController.downloadOnlyRequiredByUserLevel = VisitController.Instance.IsInVisit;
		assetController.StartLoadingBundles();

		// When bundles are missing, the chosen loader is hooked to OnSingleAssetBundleLoaded; each
		// arrival reruns it, and it does nothing until AreAllRequiredBundlesCached passes, at
		// which point it unsubscribes itself.
		if (!assetController.AreAllRequiredBundlesCached(lvl))
        {
            GameObject splashScreen = MenuController.Instance.GetSplashScreen();
            DownloadProgressController progressController = splashScreen.GetComponent<DownloadProgressController>();
            progressController.DisplayProgress();

            if (VisitController.Instance.IsInVisit)
            {
                AssetBundlesController.OnSingleAssetBundleLoaded += LoadVisitSaveGame;
            }
            else
            {
                AssetBundlesController.OnSingleAssetBundleLoaded += LoadServerSaveGame;
            }
        }
		else if(!VisitController.Instance.IsInVisit)
        {
            this.LoadServerSaveGame();
		}
		else
		{
            this.LoadVisitSaveGame();
		}
    }

	/// <summary>
	/// Parses the Config/DebugSave text asset and merges it into sourceSave in place, so the
	/// caller's object is changed.
	/// </summary>
	public void MergeDebugSave(JSONObject sourceSave)
	{
		string b64 = NanoResources.Load<TextAsset>("Config/DebugSave").text;
		JSONObject bundle = new JSONObject(b64, -2, false, false);
		sourceSave.Merge(bundle);
		
		log.DR("APPEND DEBUG SAVE Merged JSON: '<i>"+sourceSave.ToString(true)+"</i>'");
	}

	/// <summary>
	/// For the player's own restaurant the result is the larger of the stored user level and the
	/// highest unlock level found in the save's contents. During a visit only the contents count.
	/// Example: user level 5 with a placed item that unlocks at 8 gives 8 at home, and 8 while
	/// visiting as well.
	/// </summary>
	private int UserLevel(JSONObject save)
	{
		int lvl = 1;
		JSONObject user = save["user"];
		int userLvl = user.GetIntField("level", 1);

		if (!VisitController.Instance.IsInVisit)//no visit we use max in the save
		{
			int saveLvl = this.MaxLevelInSave(save);
			lvl = Mathf.Max(userLvl, saveLvl);
		}
		else if (VisitController.Instance.IsInVisit)// be are visiting friend
		{
			lvl = this.MaxLevelInSave(save);
		}
		else
		{
			lvl = userLvl;
		}
		
		return lvl;
	}


	/// <summary>
	/// Scans placed objects, stored objects, stash and food stash, the tile and wall lookup tables
	/// and the customer orders, keeping the highest unlock level. Profiles listed in
	/// initialLevelProfileIds are ignored, and the floor is 1.
	/// </summary>
	private int MaxLevelInSave(JSONObject save)
	{
		
		int level = 1;
		GameProfile profile = ApplicationController.Instance.GameProfile;
		HashSet<int> openIds = ApplicationController.Instance.Parameters.initialLevelProfileIds;



		// The delegate writes to the captured local level, so each call raises the running maximum
		// rather than returning a value.
		System.Action<JSONObject> profileLevelExtractor = delegate(JSONObject lvlObjects) 
		{
			
			
			List<string> keyList = lvlObjects.keys;
			// A section with no keys contributes nothing.
			if (keyList !=  null) {
				keyList.ForEach(delegate(string k) {
					JSONObject levelObject = lvlObjects[k];
					int profId = levelObject.GetIntField("profileId", 0);
					MapObjectProfile prof = profile.GetProfile<MapObjectProfile> (profId);

					if (prof.LevelUnlock > level && !openIds.Contains(profId)) {
						level = prof.LevelUnlock;
					}
				});
			}
			
			
		};


		JSONObject levelObjects = save["restaurant"]["levelObjects"];
		profileLevelExtractor(levelObjects);
		
		if(save.HasField("inventory"))
		{
			levelObjects = save["inventory"]["los"];
			profileLevelExtractor (levelObjects);
			
			// Stash and food entries are looked up as product profiles, so unknown ids there count
			// as level 0 instead of being dereferenced.
			level =  System.Math.Max(level, MaxLevelInJson(save["inventory"]["cols"], false));
			level =  System.Math.Max(level, MaxLevelInJson(save["inventory"]["food"], false));
		}
		
		// The keys of each lookup table are the profile ids of the tiles or walls in that plane.
		level =  System.Math.Max(level, MaxLevelInJson(save["tilePlane"]["lut"]));
		level =  System.Math.Max(level, MaxLevelInJson(save["wallPlaneX"]["lut"]));
		level =  System.Math.Max(level, MaxLevelInJson(save["wallPlaneZ"]["lut"]));
		level =  System.Math.Max(level, MaxLevelForCustmerOrders(save["restaurant"]["levelObjects"]));
		
		Debug.Log("Max level in save: " + level);
		return level;
	}


	/// <summary>
	/// Every key of jsonObject must parse as an integer profile id, because int.Parse throws
	/// otherwise. Map-object ids read LevelUnlock, and product ids read UnlockLevel, with a missing
	/// product counting as 0.
	/// </summary>
	private int MaxLevelInJson(JSONObject jsonObject, bool isMapObject = true)
	{

		int level = 1;
		GameProfile profile = ApplicationController.Instance.GameProfile;
		HashSet<int> openIds = ApplicationController.Instance.Parameters.initialLevelProfileIds;
		
		List<string> keyList = jsonObject.keys;
		if (keyList !=  null) {
			keyList.ForEach(delegate(string k) {
				int profId = int.Parse (k);
				int profLevel = 0;

				if (isMapObject) {
					MapObjectProfile prof = profile.GetProfile<MapObjectProfile> (profId);
					profLevel = prof.LevelUnlock;
				} else {
					ProductProfile prof = profile.GetProfile<ProductProfile> (profId);
					if(prof != null)
					{
						profLevel = prof.UnlockLevel;
					}
				}

				if (profLevel > level && !openIds.Contains(profId)) {
					level = profLevel;
				}
			});
		}
		return level;
	}

	/// <summary>
	/// Reads the order dictionary of every seat on objects that have a seats field. Each order key
	/// is a product id, and the highest UnlockLevel among found profiles wins. Unlike the other
	/// scans, this one does not skip initialLevelProfileIds.
	/// </summary>
	private int MaxLevelForCustmerOrders(JSONObject levelObjects)
	{
		int level = 1;
		GameProfile profile = GameProfile.Instance;
		
		List<string> keyList = levelObjects.keys;
		keyList.ForEach(delegate(string k) {
			JSONObject levelObject = levelObjects[k];
			if (levelObject.HasField("seats"))//Table Set
			{
				JSONObject seats = levelObject["seats"];
				foreach(JSONObject seat in seats.list)
				{
					JSONObject order = seat["order"];
					if (order != null) 
					{
						List<string> ordKeyList = order.keys;
			
						ordKeyList.ForEach(delegate(string ok) 
						{
							int profId = int.Parse (ok);
							
							ProductProfile prof = profile.GetProfile<ProductProfile> (profId);
			        
							if (prof != null && prof.UnlockLevel > level) 
							{
								level = prof.UnlockLevel;
							}
						});
					}
				}

			}
		});
		
		Debug.Log("Max level in customer orders " + level);
		return level;
	
	}

	/// <summary>
	/// Assigns the three values directly, replacing whatever the resources held.
	/// </summary>
	public void LoadInitialCurrencies(int hard, int soft, int exp)

	{
		this.PlayerState.Resources.HardCurrency = hard;
		this.PlayerState.Resources.SoftCurrency = soft;
		this.PlayerState.Resources.Experience = exp;
	}

	/// <summary>
	/// Reads an array of objects, each carrying its own uid, profile id, grid position (default -1)
	/// and orientation. Entries whose object cannot be created are skipped.
	/// </summary>
	private void LoadObjects(JSONObject objectsJSON) {

		log.D("Loading {0} level objects.", objectsJSON.Count);

		for (var i = 0; i < objectsJSON.Count; i++) {

			var jsonObj = objectsJSON [i];

			// CREATE OBJECT
			MapObjectController mapObject = MapObjectController.CreateObject (
				jsonObj.GetIntField ("profileId", 0),
				jsonObj ["uid"].str
			);

			if (mapObject != null) {

				// POSITION OBJECT
				Vector2 mapPosition = new Vector2 (
					                      jsonObj.GetIntField ("x", -1),
					                      jsonObj.GetIntField ("y", -1)
				                      );
				
				// Rotation and map position are set before SaveMapObject, and the transform is
				// snapped only after the object is registered on the map.
				mapObject.SetRotation(jsonObj.GetIntField ("orientation", 0));
				mapObject.State.SetMapPosition(mapPosition);
				TileMapController.Instance.SaveMapObject(mapObject);
				mapObject.transform.localPosition = mapObject.State.GetSnapPosition(mapObject.State.GetMapSnapPosition());

				// Appliances and unlocked ingredient buildings are announced to OrdersController
				// so orders can use them.
				if(mapObject is ApplianceController){
					OrdersController.Instance.AddAvailableAppliance(mapObject.Profile.ProfileId);
				}

				if(mapObject is IngredientProductionBuildingController){
					if(mapObject.IsUnlocked){
						OrdersController.Instance.AddAvailableFactory(mapObject.Profile.ProfileId);
					}
				}

			}

			OrdersController.Instance.Refresh();
		}
	}

	/// <summary>
	/// Orientation is 1 for the X wall plane and 0 for the Z plane, as the callers pass it. Each
	/// piece is stored as wallpaper and then removed from the map-object registry, so it exists
	/// only as wallpaper.
	/// </summary>
	private void LoadInitialWalls(JSONObject wallsJSON, int orientation) {

		for (var i = 0; i < wallsJSON.Count; i++) {

			var jsonObj = wallsJSON [i];

			// CREATE OBJECT
			MapObjectController wall = MapObjectController.CreateObject (
				jsonObj.GetIntField ("profileId", 0)
			);

			wall.State.SetMapPosition(new Vector2 (
				jsonObj.GetIntField ("x", -1),
				jsonObj.GetIntField ("y", -1)
			));
			wall.SetRotation(orientation);
			
			TileMapController.Instance.SaveWallpaperToMap( wall as WallpaperController );
			TileMapController.Instance.RemoveObjectFromMap(wall);

		}
	}


	/// <summary>
	/// Same placement as LoadInitialWalls but over a keyed object, and it returns early when the
	/// object or its keys are null.
	/// </summary>
	private void LoadInitialWallDecorations(JSONObject objectsJSON, int orientation)
	{
		if (objectsJSON == null || objectsJSON.keys == null)
		{
			return;
		}

		var keys = objectsJSON.keys;
		for (var i = 0; i < keys.Count; i++)
		{
			var jsonObj = objectsJSON [keys[i]];

			// CREATE OBJECT
			MapObjectController decoration = MapObjectController.CreateObject(jsonObj.GetIntField ("profileId", 0));

			decoration.State.SetMapPosition(new Vector2 (
				jsonObj.GetIntField ("x", -1),
				jsonObj.GetIntField ("y", -1)
			));
			decoration.SetRotation(orientation);
			TileMapController.Instance.SaveWallpaperToMap(decoration as WallpaperController);
			TileMapController.Instance.RemoveObjectFromMap(decoration);
		}
	}

	/// <summary>
	/// Uses SetMapSnapPosition directly, so x and y are taken as grid cells rather than converted
	/// from a map position.
	/// </summary>
	private void LoadInitialTiles(JSONObject tilesJSON) {
		
		for (var i = 0; i < tilesJSON.Count; i++) {
			
			var jsonObj = tilesJSON [i];
			
			// CREATE OBJECT
			MapObjectController tile = MapObjectController.CreateObject(jsonObj.GetIntField ("profileId", 0));
			
			tile.State.SetMapSnapPosition(new Vector2 (
				jsonObj.GetIntField ("x", -1),
				jsonObj.GetIntField ("y", -1)
				));
			TileMapController.Instance.SaveTileToMap(tile as TileController);
		}
		
	}

	/// <summary>
	/// Synchronous load from a different layout (los, tiles, wallX/wallZ and decoration arrays).
	/// Expands from the game parameters are registered before OnInitialSaveGameLoaded. This path
	/// neither sets IsSavegameLoaded nor publishes SavegameLoaded.
	/// </summary>
	public void LoadOfflineSaveGame(JSONObject save) {

		foreach(int areaID in GameController.Instance.Parameters.unlockedExpandsList)
		{
			RestaurantAreaManager.Instance.AddUnlockedExpand(areaID);
		}
		
		RestaurantAreaManager.Instance.OnInitialSaveGameLoaded();


		LoadObjects(save ["los"]);
		LoadInitialTiles(save ["tiles"]);
		LoadInitialWalls(save ["wallX"], 1);
		LoadInitialWalls(save ["wallZ"], 0);
        LoadInitialWallDecorations(save["wallDecorationX"], 1);
        LoadInitialWallDecorations(save["wallDecorationZ"], 0);
       	this.LimitedAssetState.Setup();
       	this.newItemsState = new NewUnlockedItemsState();
       	this.newItemsState.Init();
	}

    /// <summary>
    /// Runs both directly and as the bundle callback, so it recomputes the level from tmpSave and
    /// does nothing while any required bundle is still uncached.
    /// </summary>
    private void LoadServerSaveGame()
    {
		int lvl = UserLevel(tmpSave);
		
		if (AssetBundlesController.Instance.AreAllRequiredBundlesCached(lvl)) 
		{
            //////////////
            // UNSUBSCRIBE FROM SAME BUNDLE CALLBACK
            //////////////
            AssetBundlesController.OnSingleAssetBundleLoaded -= LoadServerSaveGame;
			
			
			//////////////
			// PLAYER
			//////////////
			LoadPlayerState(tmpSave["user"]);

			//////////////
			// ACHIEVEMENTS
			//////////////
			PlayerState.Stats.Achievements.DidLoad = false;
			// The rising delays fix the order in which the sections run. Tasks (0.040) come after
			// level objects (0.030) because LoadTasks looks buildings up by uid on the map. The
			// finishing step must stay last because it nulls tmpSave, which every earlier loader
			// reads.
			CoroutineRunner.Run(null, 0.01f, LoadAchievements);

			//////////////
			// AVATAR
			//////////////
			AvatarLoaded = false;
			CoroutineRunner.Run(null, 0.015f, LoadAvatars);

			//////////////
			// AVATAR INVENTORY
			//////////////
			AvatarInventoryLoaded = false;
			CoroutineRunner.Run(null, 0.020f, LoadAvatarInventory);

			//////////////
			// AVATAR COMPONENTS
			//////////////
			UnlockedAvatarComponentsLoaded = false;
			CoroutineRunner.Run(null, 0.0225f, LoadUnlockedAvatarComponents);


			//////////////
			// INVENTORY
			//////////////
			InventoryLoaded = false;
			CoroutineRunner.Run(null, 0.025f, LoadInventory);

			//////////////
			// LEVEL OBJECTS
			//////////////
			LevelObjectsLoaded = false;
			CoroutineRunner.Run(null, 0.030f, LoadLevelObjects);

			//////////////
			// Tasks
			//////////////
			TasksLoaded = false;
			CoroutineRunner.Run(null, 0.040f, LoadTasks);


			//////////////
			// TILES
			//////////////
			TilesLoaded = false;
			CoroutineRunner.Run(null, 0.050f, LoadTiles);

			//////////////
			// WALLS
			//////////////
			WallsLoaded = false;
			CoroutineRunner.Run(null, 0.060f, LoadAllWalls);

			//////////////
			// Finish loading
			//////////////
			CoroutineRunner.Run(null, 0.070f, LoadSaveFinishingActions);
		}
    }


	/// <summary>
	/// Loads only what a visitor sees: unlocked areas and expands, level, placed objects with
	/// seated customers, tiles and walls. Achievements, avatar, inventory and tasks are skipped.
	/// All steps run synchronously in the order written.
	/// </summary>
	private void LoadVisitSaveGame()
	{
		int lvl = UserLevel(tmpSave);
		
		if (AssetBundlesController.Instance.AreAllRequiredBundlesCached(lvl))
		{
			// Unsubscribing first keeps later bundle arrivals from running the visit load a second
			// time.
			UnsubscribeFromLoadVisitSaveGame ();

			//////////////
			// PLAYER
			//////////////
			LoadVisitPlayerState(tmpSave["user"]);

			//////////////
			// LEVEL OBJECTS
			//////////////
			LoadVisitLevelObjects();
			
			//////////////
			// TILES
			//////////////
			LoadTiles();
			
			//////////////
			// WALLS
			//////////////
			LoadAllWalls();
			

			//////////////
			// Finish loading
			//////////////
			LoadVisitSaveFinishingActions();
		}
		
	}
	
	
	/// <summary>
	/// Clearing tmpSave here means no loader may be scheduled to run after this one.
	/// </summary>
	private void LoadSaveFinishingActions()
	{
		// CLEAN UP
		tmpSave = null;

		Debug.Log("<color=orange>SAVE GAME LOADED</color>");
		
		// The new-items state is created fresh on every load, replacing any earlier instance.
		this.LimitedAssetState.Setup();
		this.newItemsState = new NewUnlockedItemsState();
		this.newItemsState.Init();

		GameController.Instance.IsSavegameLoaded = true;
		EventManager.EventBus.Publish<SavegameLoaded>(SavegameLoaded.Instance);
	}

	/// <summary>
	/// Unlike the own-restaurant finish, this one does not set up limited assets or new items. It
	/// publishes SavegameLoaded before VisitSavegameLoaded.
	/// </summary>
	private void LoadVisitSaveFinishingActions()
	{


		// CLEAN UP
		tmpSave = null;

		GameController.Instance.IsSavegameLoaded = true;
		EventManager.EventBus.Publish<SavegameLoaded>(SavegameLoaded.Instance);
        EventManager.EventBus.Publish<VisitSavegameLoaded>(VisitSavegameLoaded.Instance);
	}

	/// <summary>
	/// Public so a pending visit load can be cancelled from outside before its bundles arrive.
	/// </summary>
	public void UnsubscribeFromLoadVisitSaveGame()
	{
		AssetBundlesController.OnSingleAssetBundleLoaded -= LoadVisitSaveGame;
	}
    

	/// <summary>
	/// Copies the user section into stats, stash capacities and areas. The saleInfo, unlockedAreas,
	/// unlockingAreas and unlockedExpands fields must be present, because their results are
	/// dereferenced without checks.
	/// </summary>
	private void LoadPlayerState(JSONObject state)
	{
		this.PlayerState.Stats.SetLevel(state.GetIntField("level", 1), false);
		this.PlayerState.Stats.AddStylePoints(state.GetIntField("likeability", 0));
		this.PlayerState.Stats.StylePointsLimit = state.GetIntField("likeabilityLimit", 0);
		
		StashController.Instance.Capacity = state.GetIntField("unlockedStashCap", 0);
		FoodStashController.Instance.Capacity = state.GetIntField("unlockedFoodStashCap", 0);
		this.PlayerState.Stats.TimeCreated = state.GetDoubleField("t_created", -1);
		this.PlayerState.Stats.SessionNum = state.GetIntField("sesNum", 0);
		this.PlayerState.Stats.SessionNumForVer = state.GetIntField("sesNumCurrent", 0);
		this.PlayerState.Stats.LTVInCents = state.GetIntField("ltv", 0);
		this.PlayerState.Stats.RewardedVideoIndex = state.GetIntField("videoIdx", 0);
		this.PlayerState.Stats.LastPurchaseTs = state.GetField("saleInfo").GetDoubleField("lastPurchaseTs", -1);
		this.PlayerState.Stats.LastSalePurchaseTs = state.GetField("saleInfo").GetDoubleField("lastSalePurchaseTs", -1);
		this.PlayerState.Version = state.GetStringField("version", "0.1");
		this.PlayerState.Stats.ToolXpLowerThreshold = state.GetIntField("toolXpThreshold", 0);
		
		JSONObject unlockedAreaSave = state.GetField("unlockedAreas");
		foreach (JSONObject jsonArea in unlockedAreaSave.list)
		{
			int areaID = (int)jsonArea.i;
			
			this.TileMapState.AddUnlockedArea(areaID);
		}

		JSONObject unlockingAreasSave = state.GetField("unlockingAreas");
		// Each key is an area profile id, and its number is written to that profile's
		// State.TimeEnd.
		foreach (string key in unlockingAreasSave.keys)
		{
			double timeLeft = unlockingAreasSave.GetDoubleField(key, 0);
			AreaProfile areaProfile = ApplicationController.Instance.GameProfile.GetProfile<AreaProfile>(int.Parse(key));
			areaProfile.State.TimeEnd = timeLeft;
		}

		JSONObject unlockedExpandsSave = state.GetField("unlockedExpands");
		foreach (JSONObject expand in unlockedExpandsSave.list)
		{
			int areaID = (int)expand.i;
			RestaurantAreaManager.Instance.AddUnlockedExpand(areaID);
		}
		// OnSaveGameLoaded is called only after every saved expand has been added.
		RestaurantAreaManager.Instance.OnSaveGameLoaded();
		
		
	}

	/// <summary>
	/// A visit reads only unlocked areas, expands and level. Restaurant dividers are loaded once
	/// all expands are added.
	/// </summary>
	private void LoadVisitPlayerState(JSONObject state)
	{
		
		JSONObject unlockedAreaSave = state.GetField("unlockedAreas");
		foreach (JSONObject jsonArea in unlockedAreaSave.list)
		{
			int areaID = (int)jsonArea.i;
			
			this.TileMapState.AddUnlockedArea(areaID);
		}


		JSONObject unlockedExpandsSave = state.GetField("unlockedExpands");
		foreach (JSONObject expand in unlockedExpandsSave.list)
		{
			int areaID = (int)expand.i;
			RestaurantAreaManager.Instance.AddUnlockedExpand(areaID);
		}
		RestaurantAreaManager.Instance.LoadRestaurantDividers();
		
		this.PlayerState.Stats.SetLevel(state.GetIntField("level", 1), false);
	}


	private void LoadAchievements()
	{
		PlayerState.Stats.Achievements.LoadAchievements(tmpSave["achievements"]);
	}
	/// <summary>
	/// AvatarLoaded takes LoadAvatar's return value, so it stays false when that call reports
	/// failure.
	/// </summary>
	private void LoadAvatars()
	{
		log.D ("<LOAD AVATARS> PlayerState.Avatar:[{0}]", PlayerState.Avatar);
		log.D ("<LOAD AVATARS> tmpSave:[{0}]", tmpSave);
		log.D ("<LOAD AVATARS> tmpsSave['avatar']:[{0}]", tmpSave["avatar"]);
		
		AvatarLoaded = PlayerState.Avatar.LoadAvatar(tmpSave["avatar"]);
	}
	
	/// <summary>
	/// Avatar parts, skins and dyes are all collected through AddAvatarPart into one dictionary,
	/// which is then added to the resources in a single call.
	/// </summary>
	private void LoadAvatarInventory()
	{


		JSONObject inventory = tmpSave["inventory"];
		ResourceDictionary dictionary = new ResourceDictionary();
		JSONObject j_avatarParts = inventory.GetObjectField("avatarParts", JSONObject.Type.ARRAY);
		for (int i = 0; i < j_avatarParts.list.Count; i++) 
		{   
			JSONObject entry = j_avatarParts.list[i];
			dictionary.AddAvatarPart( (int) entry.n);
		}
		JSONObject j_avatarSkins = inventory.GetObjectField("avatarSkins", JSONObject.Type.ARRAY);
		for (int i = 0; i < j_avatarSkins.list.Count; i++) 
		{   
			JSONObject entry = j_avatarSkins.list[i];
			dictionary.AddAvatarPart( (int) entry.n);
		}	
		JSONObject j_avatarDyes = inventory.GetObjectField("dyes", JSONObject.Type.ARRAY);
		for (int i = 0; i < j_avatarDyes.list.Count; i++) 
		{   
			JSONObject entry = j_avatarDyes.list[i];
			dictionary.AddAvatarPart( (int) entry.n);
		}
		
		this.PlayerState.Resources.Add(dictionary, true);
		
		AvatarInventoryLoaded = true;
	}

	/// <summary>
	/// Lock states are refreshed first so that the unlock and progress calls below have entries to
	/// act on. A missing or null questlikes section still marks the step finished.
	/// </summary>
	private void LoadUnlockedAvatarComponents()
	{
		AvatarManager.Instance.UpdateLockedAvatarComponents();

		JSONObject savedUnlockedComponents = tmpSave["user"]["questlikes"];
		log.D ("Load unlocked avatar components: {0}", savedUnlockedComponents);
		
		if (savedUnlockedComponents == null || savedUnlockedComponents.IsNull) 
		{
			UnlockedAvatarComponentsLoaded = true;
			return;
		}

		for (int index=0; index<savedUnlockedComponents.keys.Count; index++)
		{
			string avatarComponentId = savedUnlockedComponents.keys[index];
			int ace_id = int.Parse(avatarComponentId);

			// Limit this to accessory category (items like glasses, headwear etc).
			if (ace_id / 1000 < 10 || ace_id / 1000 > 14) 
			{
				continue;
			}
			
			JSONObject unlockedComponent = savedUnlockedComponents.GetObjectField(avatarComponentId, JSONObject.Type.NULL);
			log.D("Locked avatar: {0} = {1}", ace_id, unlockedComponent);
			
			// A null value means the component is fully unlocked. An object value means it is
			// still in progress and carries a step and objective amounts.
			if (unlockedComponent == null || unlockedComponent.IsNull)
			{
				AvatarManager.Instance.UnlockAvatarComponent(ace_id);
			}
			else
            {
                int step = unlockedComponent.GetIntField("step", -1);
				// A step of 0 or more marks the quest as started, and a missing step (-1) leaves
				// it unchanged.
				if (step >= 0)
				{
					AvatarComponentLockState state = AvatarManager.Instance.GetLockState(ace_id);
					if (state != null)
					{
						state.QuestlikeStarted = true;
					}
				}
				

				JSONObject objectives = unlockedComponent.GetObjectField("objectives", JSONObject.Type.ARRAY);
				// The objective at array position c is applied as the progress amount for
				// objective index c.
				for (int c = 0; c < objectives.list.Count; c++)
				{
				    int amount = (int)objectives.list[c].i;
				    AvatarManager.Instance.UpdateAvatarComponentLockState(ace_id, c, amount);
                }
			}
		}
		
		UnlockedAvatarComponentsLoaded = true;
		
	}
	
	/// <summary>
	/// XP and both currencies are overwritten, not added. The cols, los and food sections go to the
	/// stash, storage and food stash controllers in that order.
	/// </summary>
	private void LoadInventory()
	{
		JSONObject inventory = tmpSave["inventory"];
		
		// XP
		this.PlayerState.Resources.Experience = inventory.GetIntField("xp", 0);
		
		// CURRENCY
		this.PlayerState.Resources.HardCurrency = inventory.GetIntField("hard", 0);
		this.PlayerState.Resources.SoftCurrency = inventory.GetIntField("soft", 0);
		
		// STASH
		StashController.Instance.LoadSavegame(inventory.GetObjectField("cols", JSONObject.Type.OBJECT));
		
		// STORAGE
		StorageController.Instance.LoadSavegame(inventory.GetObjectField("los", JSONObject.Type.OBJECT));
		
		// FOOD STASH
		FoodStashController.Instance.LoadSavegame(inventory.GetObjectField("food", JSONObject.Type.OBJECT));

		InventoryLoaded = true;
	}	
	
	/// <summary>
	/// Works in two passes. The first creates every object, restores production, factory and tree
	/// state and rebuilds customers already seated. It also collects seats that only have an
	/// assigned customer, keyed by table uid and seat index. The second pass turns those collected
	/// seats into inactive orders for SpawnController.assignedCustomers, and OrdersController is
	/// refreshed once at the end.
	/// </summary>
	private void LoadLevelObjects()
	{
		// Order buckets are rebuilt for the current player level before any saved order calls
		// SetBucket.
		OrdersController.Instance.RefreshBuckets(global::PlayerState.Instance.Stats.Level);
		
		JSONObject levelObjects = tmpSave["restaurant"]["levelObjects"];



		if (levelObjects == null || levelObjects.keys == null) {
			return;
		}
		
		var seats = new Dictionary<string, Dictionary<int, JSONObject>>();
		
		// Iterate each object.
		var keys = levelObjects.keys;
		
		log.D("Loading {0} level objects.", levelObjects.Count);

		for (var i = 0; i < keys.Count; i++) {

			var jsonObj = levelObjects [keys [i]];

			MapObjectController toPlace = LoadLevelObject (jsonObj, keys[i]);
			
			// A null result from LoadLevelObject fails every is-check below, so objects that could
			// not be created are skipped.
			if (toPlace is ProductionBuildingController) {
				ProductionBuildingController building = toPlace as ProductionBuildingController;
				JSONObject state = jsonObj ["state"];
				int numSlots = 0;
				if (state != null) {
					numSlots = state.GetIntField ("numSlots", 0);
					// A saved slot count of 0 falls back to the profile's initial count. The count
					// is written only when a state object exists.
					if (numSlots == 0) {
						numSlots = building.Profile.InitialNumberOfSlots;
					}
					building.State.NumSlots = numSlots;
				}

				// Appliance and factory registration is reached only for objects that are also
				// production buildings.
				if(toPlace is ApplianceController){
					OrdersController.Instance.AddAvailableAppliance(toPlace.Profile.ProfileId);
				}
				
				if(toPlace is IngredientProductionBuildingController){
					if(toPlace.IsUnlocked){
						OrdersController.Instance.AddAvailableFactory(toPlace.Profile.ProfileId);
					}
				}
				
				if (toPlace is ProductionTreeController) {
					
					// LOAD SAVED TREE
					JSONObject tsmp = jsonObj ["collectTimestamps"];
					
					((ProductionTreeController)toPlace).LoadWithTimestamps (tsmp);
					
				}
				
				if (toPlace is FactoryController && !(toPlace is ProductionTreeController)) {
					JSONObject locked = jsonObj ["locked"];
					// The locked flag is applied only to factories saved without a state object.
					// For example, locked true sets IsOpen to false.
					if (state == null && locked != null) {
						bool lck = jsonObj.GetBoolField ("locked", true);
						toPlace.IsOpen = !lck;
					}
				}
			}

			if(toPlace is TableSetController)
			{
				JSONObject seatsJson = jsonObj["seats"];
				int seatNum = 0;

				foreach(JSONObject seat in seatsJson.list)
				{
					int cid = seat.GetIntField("customerId", -1);
					double seatedTimestamp = seat.GetDoubleField("seatedTimestamp", 0d);
					double assignedTimestamp = seat.GetDoubleField("assignedTimestamp", 0d);
					int tipBonus = seat.GetIntField("tipBonus", 0);
					
					// A seat with a seated timestamp and no assigned timestamp is a customer
					// already at the table. Any nonzero assigned timestamp sends the seat to the
					// second pass, whatever its seated value. A seat with both at zero is skipped.
					if(seatedTimestamp != 0d && assignedTimestamp == 0d)
					{
						JSONObject orderObj = seat.GetField("order");
						
						Order order = null;
						// An empty or missing order leaves order null, and the customer is still
						// seated without one.
						if(orderObj != null && orderObj.keys.Count != 0)
						{
							order = new Order();
							order.Init(cid, toPlace as TableSetController);
							foreach (string key in orderObj.keys) 
							{
								int amount = orderObj.GetIntField(key, 0);
								order.AddRecipe(int.Parse(key), amount);
							}
							
							order.SetType();
							order.SetBucket();
							OrdersController.Instance.AddOrder(order);
						}
						SpawnController.Instance.seatedCustomers.Add(
							new SeatedCustomer(
								toPlace.State.Uid, 
								seatedTimestamp, 
								order, 
								cid, 
								seatNum,
								tipBonus
							)
						);
					}
					else if(assignedTimestamp != 0)
					{
						if(!seats.ContainsKey(toPlace.State.Uid))
						{
							seats[toPlace.State.Uid] = new Dictionary<int, JSONObject>{ { seatNum, seat } };
						}
						else
						{
							seats[toPlace.State.Uid][seatNum] = seat;
						}
					}					

					// seatNum rises for every seat, including skipped ones, so the index always
					// matches the seat's position in the array.
					seatNum++;
				}
			}
		}

		foreach (string uid in seats.Keys) {
			foreach (int seatId in seats[uid].Keys) {
				
				var jsonObj = seats[uid][seatId];
				var orderObj = jsonObj.GetObjectField("order", JSONObject.Type.NULL);

				int cid = jsonObj.GetIntField ("customerId", -1);
				int tipBonus = jsonObj.GetIntField ("tipBonus", 0);
				// A seat without a customer id gets the fixed id 62001.
				if (cid == -1) {
					cid = SpawnController.DEFAULT_CUSTOMER_ID;
				}
				
				Order order = new Order();
				// These orders are built without a table, marked inactive and not added to
				// OrdersController.
				order.Init(cid, null);
				foreach (string recipeKey in orderObj.keys) 
				{
					int amount = orderObj.GetIntField(recipeKey, 0);
					order.AddRecipe(int.Parse(recipeKey), amount);
				}

				order.SetType();
				order.SetBucket();
				order.IsActive = false;
				
				SpawnController.Instance.assignedCustomers.Add(new SeatedCustomer(uid,
				     jsonObj.GetDoubleField("assignedTimestamp", 0d),
				     order,
				     cid,
				     seatId,
				     tipBonus
				));
			}
		}

		OrdersController.Instance.Refresh();

		LevelObjectsLoaded = true;
	}

	/// <summary>
	/// Creates the placed objects and adds seated customers with a positive id and seated
	/// timestamp, without orders. No production, factory, tree or assigned-seat state is restored.
	/// </summary>
	private void LoadVisitLevelObjects()
	{
		JSONObject levelObjects = tmpSave["restaurant"]["levelObjects"];
		
		
		
		if (levelObjects == null || levelObjects.keys == null) {
			return;
		}

		// Iterate each object.
		var keys = levelObjects.keys;

		for (var i = 0; i < keys.Count; i++) {

			var jsonObj = levelObjects [keys [i]];

			MapObjectController toPlace = LoadLevelObject (jsonObj, keys[i]);
			
			if(toPlace is TableSetController)
			{
				JSONObject seatsJson = jsonObj["seats"];
				int seatNum = 0;
				
				foreach(JSONObject seat in seatsJson.list)
				{
					int cid = seat.GetIntField("customerId", -1);
					double seatedTimestamp = seat.GetDoubleField("seatedTimestamp", 0d);
					int tipBonus = seat.GetIntField("tipBonus", 0);
										
					if(cid > 0 && seatedTimestamp > 0d)
					{
						SpawnController.Instance.seatedCustomers.Add(
							new SeatedCustomer(
								toPlace.State.Uid, 
								seatedTimestamp, 
								null, 
								cid, 
								seatNum,
								tipBonus
							)
						);
					}					
					
					seatNum++;
				}
			}
		}
	}

	/// <summary>
	/// Creates one object from its profile id and takes its uid from the dictionary key, then
	/// positions it the same way LoadObjects does. It returns null when CreateObject returns null.
	/// </summary>
	private MapObjectController LoadLevelObject(JSONObject jsonObj, string objUid) {

		MapObjectController mapObject = MapObjectController.CreateObject (
			jsonObj.GetIntField ("profileId", 0)
		);
		
		if (mapObject != null) {
			
			mapObject.State.SetUid(objUid);

			
			// POSITION OBJECT
			Vector2 mapPosition = new Vector2 (
				jsonObj.GetIntField ("x", -1),
				jsonObj.GetIntField ("y", -1)
				);
			
			mapObject.SetRotation(jsonObj.GetIntField ("orientation", 0));
			mapObject.State.SetMapPosition(mapPosition);
			TileMapController.Instance.SaveMapObject(mapObject);
			mapObject.transform.localPosition = mapObject.State.GetSnapPosition(mapObject.State.GetMapSnapPosition());


			// A top-level constructedTimestamp takes precedence over one nested in state.
			if(jsonObj.HasField("constructedTimestamp") || 
			   (jsonObj.HasField("state") && jsonObj["state"].HasField("constructedTimestamp")))
			{
				double timestamp = jsonObj.HasField("constructedTimestamp") ? 
					jsonObj.GetDoubleField("constructedTimestamp", -1d) : 
						jsonObj["state"].GetDoubleField("constructedTimestamp", -1d);

				if(timestamp > 0d)
				{		
					// The remaining time is the stored timestamp minus the current server time.
					// For example, 1000 against a server time of 940 gives 60, and a timestamp
					// already passed gives a negative value.
					double timeRemaining = timestamp - ELVIVEX.Time.CurrentTimeServer;
					mapObject.SetUnpacking(true, timeRemaining, timestamp);
				}else
				{
					// A timestamp of zero or less marks the object as not unpacking, with both
					// times set to infinity.
					mapObject.SetUnpacking(false, double.PositiveInfinity, double.PositiveInfinity);
				}
			}
			
		}
		
		return mapObject;
	}


	/// <summary>
	/// Each task names a building by uid and a target product profile. A task whose building is no
	/// longer on the map is skipped, so this must run after LoadLevelObjects has registered the
	/// objects.
	/// </summary>
	private void LoadTasks()
	{
		JSONObject tasks = tmpSave["tasks"];

		for (int i = 0; i < tasks.Count; i++) 
		{


			JSONObject task = tasks[i];

			double start = task.GetDoubleField("start", -1);
			double end = task.GetDoubleField("end", -1);
			string uid = task.GetStringField("uid", null);
			int target = task.GetIntField("target", -1);
			int idx = task.GetIntField("idx", -1);

			
			ProductionBuildingController mapObject = (ProductionBuildingController)TileMapController.Instance.Map.GetMapObjectForUid(uid);
			
			if(mapObject != null) // is the object still there?
			{
				ProductProfile prodObj = ApplicationController.Instance.GameProfile.GetProfile<ProductProfile> (target);
				mapObject.AddToProductionFromTasks(prodObj, start, end, idx);
			}
		}

		TasksLoaded = true;
		
	}	

	private void LoadTiles()
	{

		JSONObject tiles = tmpSave["tilePlane"];

		// The saved table maps a profile-id key to a one-byte code, and this loop reverses it to
		// code→profile id. For example, key "7" with value 3 gives tileLut[3] = 7. Two keys
		// sharing a code make Dictionary.Add throw.
		Dictionary<int, int> tileLut = new Dictionary<int, int>();

		JSONObject lut = tiles ["lut"];
		
		for (int i = 0; i < lut.keys.Count; i++) 
		{ 
			string key = lut.keys[i];
			tileLut.Add(lut.GetIntField(key, 0), int.Parse(key));
		}
		
		
		string d64 = tiles.GetStringField("data", null);

		byte[] data = System.Convert.FromBase64String (d64);
		// The decoded grid is 2500 bytes in row-major order, so the cell (i, j) is at i*50+j. For
		// example, index 51 is (1, 1), and a byte of 0 means an empty cell.
		byte[] plain = decompressAndDecode (data);

		for (int i = 0; i < 50; ++i) {
			for (int j = 0; j < 50; ++j) {
				int cur = plain [i * 50 + j];
				if (cur != 0) 
				{
					MapObjectController tile = MapObjectController.CreateObject(tileLut[cur]);
				
					tile.State.SetMapSnapPosition(new Vector2 (	i, j ));					
					TileMapController.Instance.SaveTileToMap(tile as TileController);
				}
			}
		}


		TilesLoaded = true;
	}

	/// <summary>
	/// Inflates zlib-wrapped data by reading 4096-byte chunks until Read returns 0 and collecting
	/// them in a memory stream, whose bytes are returned.
	/// </summary>
	private static byte[] decompressAndDecode(byte[] data) {
		
		
		using (Ionic.Zlib.ZlibStream decompressionStream =
		       new Ionic.Zlib.ZlibStream(new System.IO.MemoryStream(data), Ionic.Zlib.CompressionMode.Decompress))
		{
			using (var decompressedStream = new System.IO.MemoryStream())
			{
				
				int byteReadFromCompressedStream = 0;
				byte[] decompressBuffer = new byte[4096];
				
				do
				{
					byteReadFromCompressedStream = decompressionStream.Read (decompressBuffer, 0, 4096);
					if (byteReadFromCompressedStream > 0)
					{
						decompressedStream.Write(decompressBuffer, 0, byteReadFromCompressedStream);
					}
				}
				while (byteReadFromCompressedStream > 0);
				
				return decompressedStream.ToArray ();
			}
		}
		
		
	}
	
	/// <summary>
	/// The X plane is placed with rotation 1 and the Z plane with rotation 0.
	/// </summary>
	private void LoadAllWalls()
	{
		this.LoadWalls(tmpSave["wallPlaneX"], 1);
		this.LoadWalls(tmpSave["wallPlaneZ"], 0);
	}	
	
	/// <summary>
	/// Uses the same reversed lookup table as LoadTiles. Each of the 2500 cells holds two bytes, so
	/// the grid is 5000 bytes. The first pass reads the even byte at i*100+j*2 and the second pass
	/// the odd byte after it, so the cell (2, 3) uses bytes 203 and 204. Every piece is stored as
	/// wallpaper and then removed from the map-object registry.
	/// </summary>
	private void LoadWalls(JSONObject wallsJSON, int rotation) {
		
		Dictionary<int, int> wallLut = new Dictionary<int, int>();
		
		JSONObject lut = wallsJSON["lut"];
		
		for (int i = 0; i < lut.keys.Count; i++) 
		{ 
			string key = lut.keys[i];
			wallLut.Add(lut.GetIntField(key, 0), int.Parse(key));
		}
		
		string d64 = wallsJSON.GetStringField("data", null);
		
		byte[] data = System.Convert.FromBase64String (d64);
		byte[] plain = decompressAndDecode (data);

		for (int i = 0; i < 50; ++i) {
			
			
			for (int j = 0; j < 50; ++j) {
				
				
				int cur = plain [i * 100 + j * 2];
				
				
				if (cur != 0) 
				{
					MapObjectController wall = MapObjectController.CreateObject(wallLut[cur]);
				
					WallpaperController wallpaper = wall as WallpaperController;
					wall.State.SetMapPosition(new Vector2 (	i, j ));					
					wall.SetRotation(rotation);

					TileMapController.Instance.SaveWallpaperToMap(wallpaper);
					TileMapController.Instance.RemoveObjectFromMap(wall);

				}
				
			}
			
		}
		
		for (int i = 0; i < 50; ++i) {
			for (int j = 0; j < 50; ++j) {
				
				
				int cur = plain [i * 100 + j * 2 + 1];

				if (cur != 0) 
				{

					MapObjectController wall = MapObjectController.CreateObject(wallLut[cur]);
					
					WallpaperController wallpaper = wall as WallpaperController;

					wall.State.SetMapPosition(new Vector2 (	i, j ));				
					wall.SetRotation(rotation);
					
					TileMapController.Instance.SaveWallpaperToMap(wallpaper);
					TileMapController.Instance.RemoveObjectFromMap(wall);

				}				
			}
		}

		WallsLoaded = true;
	}
	
	
	
	/// <summary>
	/// Always returns false.
	/// </summary>
	public bool SaveGameExists() { return false; }
	
	// debug
	public void LoadDebug() {
		
	}
	
	
	
	/// <summary>
	/// Resolves through GameController on every access, so it returns whatever GameState that
	/// controller currently holds.
	/// </summary>
	public static GameState Instance {
		get {
			return GameController.Instance.GameState;
		}
	}	
	
	public TileMapState TileMapState {
		get { return this.mapState; }
	}
	
	public PlayerState PlayerState {
		get { return this.playerState; }
	}
	
	public LimitedAssetState LimitedAssetState {
		get { return this.limitedAssetState; }
	}

	
	/// <summary>
	/// Null until LoadSaveFinishingActions or LoadOfflineSaveGame creates it; the visit path never
	/// does.
	/// </summary>
	public NewUnlockedItemsState NewItemsState {
		get { return this.newItemsState; }
	}
    


}
