/*
 * Holds furniture and buildings that are owned but not on the map, as a list of map object states.
 * The count in AmountFilled feeds the shared stash interface, and capacity is unlimited. Both save
 * loading and Add pick a concrete state class by testing the profile's asset name for keywords in
 * a fixed order, then append it through Add(MapObjectState), which updates the count and publishes
 * a +1 change. Remove, Sell and OpenItem take out the first state matching a profile id. OpenItem
 * then builds a map object controller from it, positions it at the screen centre, clamped to the
 * map if needed, and switches input to placement mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Cheftown2;

public class StorageController : BaseStashController {
  int _amountFilled;

  /// <summary>
  /// May hold several states with the same profile id. Lookups by profile id always act on the
  /// first one in list order.
  /// </summary>
  List<MapObjectState> _storage = new List<MapObjectState>();

  public StorageController()
  {
    ClearAll();
  }

  /// <summary>
  /// Always int.MaxValue, and the setter ignores assignments, so this storage never runs out of
  /// room.
  /// </summary>
  public override int Capacity {
    get { return int.MaxValue; }
    set { }
  }

  public override int CapacityAfterUpgrade {
    get { return Capacity; }
  }

  public override int AmountFilled {
    get { return _amountFilled; }
    protected set {
      _amountFilled = value;
      TriggerStashChanged(true, false);
    }
  }

  /// <summary>
  /// Always 0, and the setter discards values. ReserveAmount and UnreserveAmount therefore have no
  /// effect here.
  /// </summary>
  public override int AmountReserved {
    get { return 0; }
    protected set { }
  }

  public List<MapObjectState> StoredItems {
    get { return _storage; }
  }

  public static StorageController Instance {
    get { return GameController.Instance.StorageController; }
  }

  /// <summary>
  /// Only Empty or Partial; with unlimited capacity this never reports Full.
  /// </summary>
  public override BaseStashController.FillStage State {
    get {
      if (AmountFilled <= 0) {
        _state = FillStage.Empty;
      }
      else {
        _state = FillStage.Partial;
      }
      return _state;
    }
  }

  public override Sprite Icon {
    get {
      return IconMap.Instance.GetStorageIcon(State);
    }
  }

  public override StashType Type {
    get { return StashType.Storage; }
  }

  void ClearAll() {
    ClearAll(0);
  }

  /// <summary>
  /// The capacity argument is ignored. Only the list and the count are reset, and the count reset
  /// raises the stash-changed notification.
  /// </summary>
  public void ClearAll(int capacity) {
    AmountFilled = 0;
    _storage.Clear();
  }

  /// <summary>
  /// Each save key is the object's uid and maps to an object holding profileId and, for factories
  /// and appliances, a state object.
  /// </summary>
  public void LoadSavegame(JSONObject save) {
    ClearAll(100);

    if (save != null && save.keys != null) {
      foreach (string pKey in save.keys)
      {
        JSONObject mapObjJson = save[pKey];

        MapObjectState mapState = null;

        int profileId = mapObjJson.GetIntField("profileId", -1);

        MapObjectProfile mapProfile = ApplicationController.Instance.GameProfile.GetProfile<MapObjectProfile>(profileId); 
        string resPath = mapProfile.AssetName;

        // The tests use substring matching, and the first keyword that matches wins. An asset name
        // containing both "buffet" and "table" becomes a BuffetTableState. Every saved asset name
        // needs one of these keywords, or mapState is still null when SetUid is reached.
        if(resPath.Contains("factory"))
        {
          mapState = new FactoryState(profileId);
          mapState.SetupObject(0);

          JSONObject state = mapObjJson["state"];
          int numSlots = state.GetIntField("numSlots", 0);

          // A missing or zero numSlots is logged and replaced with 2 slots. The same rule is used
          // for appliances below.
          if(numSlots == 0) {
            Debug.LogError("numSlots not defined");
            numSlots = 2;
          }

          ((FactoryState)mapState).NumSlots = numSlots;
        }
        else if(resPath.Contains("productiontree"))
        {
          mapState = new FactoryState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("appliance"))
        {
          mapState = new ApplianceState(profileId);
          mapState.SetupObject(0);

          JSONObject state = mapObjJson["state"];
          int numSlots = state.GetIntField("numSlots", 0);

          if(numSlots == 0) {
            Debug.LogError("numSlots not defined");
            numSlots = 2;
          }

          ((ApplianceState)mapState).NumSlots = numSlots;
        }
        else if(resPath.Contains("buffet"))
        {
          mapState = new BuffetTableState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("stash"))
        {
          mapState = new StashShelvesState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("storage"))
        {
          mapState = new StorageBuildingState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("iorder"))
        {
          mapState = new ItemOrderState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("divider"))
        {
          mapState = new DividerState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("table"))
        {
          mapState = new TableSetState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("chair"))
        {
          mapState = new ChairState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("door"))
        {
          // Asset names containing "door" become wallpaper states marked as wallpaper doors.
          mapState = new WallpaperState(profileId);
          mapState.SetupObject(0);
          ((WallpaperState)mapState).IsWallpaperDoor = true;
        }
        else if(resPath.Contains("tile"))
        {
          mapState = new TileState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("wallpaper"))
        {
          mapState = new WallpaperState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("window"))
        {
          mapState = new WindowState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("fdecor"))
        {
          mapState = new DecorationState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("wdecor"))
        {
          mapState = new DecorationState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("obstacle"))
        {
          mapState = new ObstacleState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("animalfarm"))
        {
          mapState = new AnimalFarmState(profileId);
          mapState.SetupObject(0);
        }
        else if(resPath.Contains("AvatarItem"))
        {
          mapState = new MapObjectState(profileId);
          mapState.SetupObject(0);
        }

        // The saved uid is applied after SetupObject, so the restored object keeps its old
        // identity.
        mapState.SetUid(pKey);
        Add(mapState);
      }
    }
  }

  /// <summary>
  /// Uses the same keyword order as LoadSavegame, but sets no slot counts and no door flag. It
  /// returns the uid held by the new state after SetupObject.
  /// </summary>
  public string Add(int profileId)
  {
    MapObjectState mapState = null;

    MapObjectProfile mapProfile = ApplicationController.Instance.GameProfile.GetProfile<MapObjectProfile>(profileId);
    string resPath = mapProfile.AssetName;

    if(resPath.Contains("factory"))
      mapState = new FactoryState(profileId);
    else if(resPath.Contains("productiontree"))
      mapState = new FactoryState(profileId);
    else if(resPath.Contains("appliance"))
      mapState = new ApplianceState(profileId);
    else if(resPath.Contains("buffet"))
      mapState = new BuffetTableState(profileId);
    else if(resPath.Contains("stash"))
      mapState = new StashShelvesState(profileId);
    else if(resPath.Contains("storage"))
      mapState = new StorageBuildingState(profileId);
    else if(resPath.Contains("iorder"))
      mapState = new ItemOrderState(profileId);
    else if(resPath.Contains("divider"))
      mapState = new DividerState(profileId);
    else if(resPath.Contains("table"))
      mapState = new TableSetState(profileId);
    else if(resPath.Contains("chair"))
      mapState = new ChairState(profileId);
    else if(resPath.Contains("door"))
      mapState = new WallpaperState(profileId);
    else if(resPath.Contains("tile"))
      mapState = new TileState(profileId);
    else if(resPath.Contains("wallpaper"))
      mapState = new WallpaperState(profileId);
    else if(resPath.Contains("window"))
      mapState = new WindowState(profileId);
    else if(resPath.Contains("fdecor"))
      mapState = new DecorationState(profileId);
    else if(resPath.Contains("wdecor"))
      mapState = new DecorationState(profileId);
    else if(resPath.Contains("obstacle"))
      mapState = new ObstacleState(profileId);
    else if(resPath.Contains("animalfarm"))
      mapState = new AnimalFarmState(profileId);
    else if(resPath.Contains("AvatarItem"))
      mapState = new MapObjectState(profileId);

    mapState.SetupObject(0);
    Add(mapState);

    return mapState.Uid;
  }

  /// <summary>
  /// Adds the given state without checking for duplicates, bumps the count by one and publishes a
  /// change of +1.
  /// </summary>
  public void Add(MapObjectState moState)
  {
    _storage.Add(moState);

    AmountFilled = AmountFilled + 1;
    
    EventManager.EventBus.Publish<StorageItemAmountChanged>(
      new StorageItemAmountChanged(moState, 1)
    );
  }

  public bool Has(int profileId) {
    foreach (MapObjectState state in _storage)
      if(state.Profile.ProfileId == profileId)
        return true;

    return false;
  }

  /// <summary>
  /// Filters by runtime type. Subclasses of T are included, and the result is a new list.
  /// </summary>
  public List<MapObjectState> GetStoredItems<T>() where T : MapObjectState {
    List<MapObjectState> result = new List<MapObjectState>();

    foreach (MapObjectState state in _storage)
      if (state is T)
        result.Add(state);

    return result;
  }

  /// <summary>
  /// Removes the first state with the profile id. Returning straight after List.Remove means the
  /// foreach never advances over the changed list. A missing profile id throws, so callers test Has
  /// first.
  /// </summary>
  public MapObjectState Remove(int profileId)
  {
    foreach (MapObjectState state in _storage) {
      if (state.Profile.ProfileId == profileId) {
        _storage.Remove(state);

        AmountFilled = AmountFilled - 1;

        EventManager.EventBus.Publish<StorageItemAmountChanged>(
          new StorageItemAmountChanged(state, -1)
        );

        return state;
      }
    }

    throw new System.Exception("Missing map object with given profile id. Check with StorageController.Has before removing object from storage!");
  }

  /// <summary>
  /// Builds a fresh count per profile id on each call. For example, two states of profile 7 and one
  /// of profile 9 give {7: 2, 9: 1}.
  /// </summary>
  public override IEnumerable<KeyValuePair<int, int>> GetEnumerable()
  {
    Dictionary<int, int> result = new Dictionary<int, int>();

    foreach (MapObjectState state in _storage) {
      int key = state.Profile.ProfileId;

      if(!result.ContainsKey(key))
        result[key] = 0;

      result[key]++;
    }

    return result;
  }

  public MapObjectState GetStoredObjectState(int profileID)
  {
    foreach (MapObjectState state in _storage) {
      if (state.Profile.ProfileId == profileID) {
        return state;
      }
    }
    return null;
  }

  public override int GetAmount(int profileId)
  {
    int count = 0;

    foreach (MapObjectState state in _storage) {
      if (profileId == state.Profile.ProfileId)
        count++;
    }

    return count;
  }

  public override void ReserveAmount(int amount)
  {
    AmountReserved += amount;
  }

  public override void UnreserveAmount(int amount)
  {
    AmountReserved -= amount;
  }

  public override bool CanUpgrade()
  {
    return false;
  }

  public override ResourceDictionary GetUpgradeRequirements()
  {
    return null;
  }

  public override bool UpgradeRequirementsMet()
  {
    return false;
  }

  public override void Upgrade()
  {
  }

  /// <summary>
  /// Takes the first stored state for the profile out of storage, then reports the sale by its uid
  /// and passes the state to LimitedAssetState.
  /// </summary>
  public override void Sell (int profileId)
  {
    MapObjectState dataState = Instance.Remove(profileId);

    //should really be done from the decoration state
    EventManager.TriggerEvent(EventManager.EventsEnum.StoredSold, dataState.Uid);
    LimitedAssetState.Instance.AssetSold(dataState, true);
  }

  /// <summary>
  /// The stored state leaves storage before the controller exists. From here on the object lives
  /// only on the map and in the tile map state.
  /// </summary>
  public override void OpenItem (int profileId)
  {
    MapObjectState dataState = Instance.Remove(profileId);

    MapObjectController moc = MapObjectController.CreateObject(profileId);

    // Wallpaper and tile controllers are not hooked to placement mode exit or construction cancel.
    if(!(moc is WallpaperController) && !(moc is TileController))
    {
      moc.PlacingfromShopOrStorage();
      TouchController.Instance.OnNormalModeEntered += moc.ExitingPlacementMode;
      EventManager.OnConstructionCancelClicked += moc.CancelConstruction;
    }

    // Table sets keep the state their controller created and only take over the stored uid. Every
    // other controller adopts the stored state object itself.
    if(!(moc is TableSetController))
    {
      moc.State = dataState;
    }
    else
    {
      moc.State.SetUid(dataState.Uid);
    }

    TileMap map = moc.TileMapController.Map;
    // The viewport centre (0.5, 0.5) is converted to screen coordinates and then to a tile, so the
    // object first snaps under the middle of the screen.
    Vector3 touchCoordinates = Camera.main.ViewportToScreenPoint(new Vector3(0.5f, 0.5f, Camera.main.nearClipPlane));
    Vector2 tileCoordinates =  map.ScreenToTileCoordinates(touchCoordinates);
    moc.State.SetMapSnapPosition(tileCoordinates);
    moc.transform.localPosition = moc.State.GetSnapPosition();

    // If the snapped object sticks out of the map, it is moved to a clamped position derived from
    // the same screen point.
    if(PlacementTapController.IsTargetObjectOutsideMap(moc))
    {
      Vector2 convertedMapToSnappedPos = PlacementTapController.GetClampedMapPosition(touchCoordinates, moc);
      moc.State.SetMapPosition(convertedMapToSnappedPos);
      moc.transform.localPosition = moc.State.GetSnapPosition();
    }

    TileMapController.Instance.AddMapObjectToMap(moc);
    GameController.Instance.GameState.TileMapState.AddMapObject(moc.State);
    // Marked as coming from storage only after it has been added to the map and the saved tile map
    // state.
    moc.State.ObjectPlacementState = MapObjectState.ObjectState.FROM_STORAGE;

    // Taps now go to the placement handler for this object, and the edit buttons and construction
    // menu are shown for it.
    PlacementTapController tapHandler = new PlacementTapController(moc);
    TouchController.Instance.TapHandler = tapHandler;
    EditObjectController.Instance.ShowButtons(moc.State);
    tapHandler.RefreshConstructionMenu();

    bool snapPossible = TileMapController.Instance.Map.IsSnapPossible(moc, moc.State.GetMapPosition());

    // When the spot is blocked, blocking mode is set now and set again after 0.3 seconds.
    if(!snapPossible)
    {
      EditObjectController.Instance.SetBlockingMode();
      CoroutineRunner.Run(null, 0.3f, () => {
        EditObjectController.Instance.SetBlockingMode();
      });
    }

    moc.ObjectMoved(true);
    moc.PostInit();
  }
}
