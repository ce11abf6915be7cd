/*
 * Routes game occurrences to listeners through two channels: a UniRx message broker with reactive
 * properties built from its messages, and a static C# event per occurrence raised by TriggerEvent.
 * TriggerEvent takes an EventsEnum value plus a positional object array, casts the entries to the
 * types that case expects, and invokes the matching event when it has subscribers. For many cases
 * it also forwards the data to OnlineGameBridge.Instance. Most forwarding cases notify local
 * subscribers before the bridge, but LevelObjectStored and LevelObjectSold call the bridge first.
 * ExpandAreaResizer separately sizes a UI rectangle in whole tile units.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Cheftown2;
using ELVIVEX;
using UniRx;

/// <summary>
/// Centralized manager for time-based and other game events. Other game scripts register delegate methods to their events, which are then invoked after certain amount of time, or after the player responds to certain actions.
/// </summary>
public static class EventManager {
    /// <summary>
    /// Declared before EventBus because static field initializers run in textual order and the
    /// broker is constructed with this logger.
    /// </summary>
    private static readonly Log log
        = Log.GetLogger("EM", Color.magenta);
    /// <summary>
    /// Savegame and MainGameState subscribe to this broker in their own initializers. It must stay
    /// declared above them, or those initializers would call Receive on a still-null field and type
    /// initialization would fail.
    /// </summary>
    public static readonly LoggingMessageBroker EventBus
        = new LoggingMessageBroker(log, null);

    /// <summary>
    /// Holds the serverSavegame from the most recent OnlineSavegameReceived message. Until the
    /// first such message arrives it keeps the default value, null.
    /// </summary>
    public static readonly ReactiveProperty<JSONObject> Savegame
        = new ReactiveProperty<JSONObject>(
            EventBus.Receive<OnlineSavegameReceived>()
                .Select(osgr => osgr.serverSavegame));

    /// <summary>
    /// Each SavegameLoaded message on EventBus sets this to whatever GameState.Instance is at that
    /// moment. The message content itself is not read.
    /// </summary>
    public static readonly ReactiveProperty<GameState> MainGameState
        = EventBus.Receive<SavegameLoaded>()
            .Select(_ => GameState.Instance)
            .ToReactiveProperty();


    public enum CurrencySpentEnum {
        BuildingBuilt,
        PlacementItemBought,
        DecorationBought,
        MealAllBought,
        ComplexAllBought,
        ExpandAreaUnlocked,
        StaffHired,
        ObstacleRemoved,
        InstantCook,
        InstantIngredientProduction,
        UpgradeStash,
        UpgradeFoodStash,
        UpgradeTableSet,
        ScooterUnlock,
        QuestObjectiveSkipped,
        Other
    };

    /// <summary>
    /// Selects the case in TriggerEvent. A value with no case in the switch, such as
    /// GameSceneLoaded, ObstacleRemoved or SavegameLoaded, makes TriggerEvent return without doing
    /// anything. Names do not always match the events they raise: StashUpgraded raises
    /// OnStashUpgrade, LevelObjectMoved raises OnItemMoved, StoredPlaced raises
    /// OnLevelObjectPlacedFromStorage and CustomerOrdered raises OnCustomerOrder.
    /// </summary>
    public enum EventsEnum {
        GameSceneLoaded,
        AreaUnlocked,
        AreaSkipped,
        ExpandUnlocked,
        CollectableSkiped,
        CustomerSatDown,
        CustomerUnseated,
        CustomersPositioned,
        FoodSkipped,
        CollectibleDiscarded,
        IngredientSold,
        LevelObjectBought,
        LevelObjectMoved,
        MapTapped,
        ObstacleRemoved,
        LevelObjectStored,
        StoredSold,
        StoredPlaced,
        PurchaseCompleted,
        TilePlaced,
        TileMoved,
        TileRemoved,
        WallMoved,
        WallRemoved,
        WallDecorationPlaced,
        WallDecorationMoved,
        WallDecorationSold,
        ChooseNewSavegame,
        NicknameValidationResponse,
        ConstructionObstructed,
        ConstructionClearToPlace,
        ConstructionCancelClicked, // either by close button, or by selecting another item to bought
        ConstructionTargetObjectChanged,
        ProductionBuildingStored,
        ConstructionPopupRefreshed,
        LevelUpScreenAppeared,
        LevelUpScreenClosed,
        NotEnoughResource,
        SoundSettingsChanged,
        StashFull,
        StashUpgraded,
        FoodStashFull,
        FoodStashUpgraded,
        AssetBought,
        AssetSold,
        LevelObjectSold,
        SavegameLoaded,
        ServingsIndicatorTap,
        CustomerOrdered,
        FoodCollected,
        FoodConsumed,
        ResourcesConverted,
        StashUpgradeResourceBought
    };

    /// <summary>
    /// Handler signatures for the events below. Several carry fewer values than TriggerEvent
    /// receives for the same occurrence; for example, FoodCollected leaves out the amount and
    /// LevelObjectBought leaves out the orientation.
    /// </summary>
    public delegate void AreaUnlockStarted(int profileId);
    public delegate void GameSceneLoaded();
    public delegate void AreaUnlocked(int profileId);
    public delegate void AreaSkipped(int profileId);
    public delegate void ExpandUnlocked(int profileId);
    public delegate void CollectableCollected(int index, string uid, int productId);
    public delegate void CollectableSkiped(int index, string uid, int productId);
    public delegate void CustomerSatDown(CustomerController customer);
    public delegate void CustomerUnseated(string chairUid, int seating);
    public delegate void CustomerBilled(string chairUid);
    public delegate void CustomersPositioned();
    public delegate void FoodSkipped(string applianceUid);
    public delegate void CollectibleDiscarded(int foodId);
    public delegate void IngredientSold(int ingredientId);
    public delegate void LevelObjectBought(string boughtObjectUid, int boughtObjectProfileId, Vector2 boughtObjectMapPosition);
    public delegate void LevelObjectMoved(string uid, Vector2 mapPosition, int orientation);
    public delegate void LevelObjectPlacedFromStorage(string storedObjectUid);
    public delegate void LevelObjectStored(string storedObjectUid);
    public delegate void LevelObjectSold(string uid);
    public delegate void MapTapped();
    public delegate void ObstacleRemoved(string uid);
    public delegate void PurchaseCompleted();
    public delegate void TilePlaced();
    public delegate void TileMoved();
    public delegate void TileRemoved();
    public delegate void WallPlaced();
    public delegate void WallMoved();
    public delegate void WallRemoved();
    public delegate void WallDecorationPlaced();
    public delegate void WallDecorationMoved();
    public delegate void WallDecorationSold();
    public delegate void AssetBought(MapObjectState asset);
    public delegate void AssetSold(int profileId);
    public delegate void NicknameValidationResponse(bool passed);
    public delegate void ConstructionObstructed();
    public delegate void ConstructionClearToPlace();
    public delegate void ConstructionCancelClicked();
    public delegate void ConstructionTargetObjectChanged();
    public delegate void ProductionBuildingStored(ProductionBuildingController targetObject);
    public delegate void ConstructionPopupRefreshed();
    public delegate void LevelUpScreenAppeared();
    public delegate void LevelUpScreenClosed();
    public delegate void NotEnoughResource();
    public delegate void SoundSettingsChanged();
    public delegate void StashFull();
    public delegate void StashUpgrade();
    public delegate void FoodStashFull();
    public delegate void FoodStashUpgrade();
    public delegate void UserLogin();
    public delegate void ServingsIndicatorTap(CustomerController customer);
    public delegate void CustomerOrdered(CustomerController customer);
    public delegate void FoodCollected(string applianceUid, int foodId);
    public delegate void FoodConsumed(int foodId);

    #region events

    /// <summary>
    /// Area unlock has started.
    /// </summary>
    public static event AreaUnlockStarted OnAreaUnlockStarted;
    /// <summary>
    /// Area has been unlocked. Player spent earned currency form audience.
    /// </summary>
    public static event AreaUnlocked OnAreaUnlocked;
    /// <summary>
    /// Area has been unlocked for a wooper
    /// </summary>
    public static event AreaSkipped OnAreaSkipped;
    /// <summary>
    /// Expand Area has been unlocked. Expand area is the area of the map that player can build facilities on. In order to expand to next area, player has to clear the obstacles between its boundaries and the next area
    /// </summary>
    public static event ExpandUnlocked OnExpandUnlocked;
    public static event CollectableCollected OnCollectableCollected;
    public static event CollectableSkiped OnCollectableSkiped;
    /// <summary>
    /// Customer has sat down in the restaurant
    /// </summary>
    public static event CustomerSatDown OnCustomerSatDown;
    /// <summary>
    /// Customer aplseted their meal and goes home
    /// </summary>
    public static event CustomerUnseated OnCustomerUnseated;
    /// <summary>
    /// Customer has paid their bill
    /// </summary>
    public static event CustomerBilled OnCustomerBilled;
    public static event CustomersPositioned OnCustomersPositioned;

    public static event FoodSkipped OnFoodSkipped;
    public static event CollectibleDiscarded OnCollectibleDiscarded;
    public static event IngredientSold OnIngredientSold;
    /// <summary>
    /// Player bought new level object (food shelf, oven, table, plats etc)
    /// </summary>
    public static event LevelObjectBought OnLevelObjectBought;
    /// <summary>
    /// Level object has been moved from its position
    /// </summary>
    public static event LevelObjectMoved OnItemMoved;
    /// <summary>
    /// Player removed level object to storage
    /// </summary>
    public static event LevelObjectStored OnLevelObjectStored;
    /// <summary>
    /// Level object has been placed from storage
    /// </summary>
    public static event LevelObjectPlacedFromStorage OnLevelObjectPlacedFromStorage;
    /// <summary>
    /// Player clicked on map
    /// </summary>
    public static event MapTapped OnMapTapped;
    /// <summary>
    /// Player removed obstacle from map
    /// </summary>
    public static event ObstacleRemoved OnObstacleRemoved;
    /// <summary>
    /// Player bought some offer
    /// </summary>
    public static event PurchaseCompleted OnPurchaseCompleted;
    /// <summary>
    /// Player logged in
    /// </summary>
    public static event UserLogin OnUserLogin;

    /// <summary>
    /// A tile has been added in the map or expand area
    /// </summary>
    public static event TilePlaced OnTilePlaced;
    /// <summary>
    /// A tile has been moved in the map or expand area
    /// </summary>
    public static event TileMoved OnTileMoved;
    /// <summary>
    /// A tile has been removed in the map or expand area
    /// </summary>
    public static event TileRemoved OnTileRemoved;
    /// <summary>
    /// A wall section has been added
    /// </summary>
    public static event WallPlaced OnWallPlaced;
    /// <summary>
    /// A wall section has been moved
    /// </summary>
    public static event WallMoved OnWallMoved;
    /// <summary>
    /// A wall sectoin has been removed
    /// </summary>
    public static event WallRemoved OnWallRemoved;
    /// <summary>
    /// A wall decoration has been added
    /// </summary>
    public static event WallDecorationPlaced OnWallDecorationPlaced;
    /// <summary>
    /// A wall decoration has been moved
    /// </summary>
    public static event WallDecorationMoved OnWallDecorationMoved;
    /// <summary>
    /// A wall decoration has been sold
    /// </summary>
    public static event WallDecorationSold OnWallDecorationSold;
    /// <summary>
    /// These construction events carry no data, and TriggerEvent raises each one with a single
    /// null-checked call that reads no arguments.
    /// </summary>
    public static event ConstructionObstructed OnConstructionObstructed;
    public static event ConstructionClearToPlace OnConstructionClearToPlace;
    public static event ConstructionCancelClicked OnConstructionCancelClicked;
    public static event ConstructionTargetObjectChanged OnConstructionTargetObjectChanged;
    public static event ProductionBuildingStored OnProductionBuildingStored;
    public static event ConstructionPopupRefreshed OnConstructionPopupRefreshed;
    public static event LevelUpScreenAppeared OnLevelUpScreenAppeared;
    public static event LevelUpScreenClosed OnLevelUpScreenClosed;
    public static event NotEnoughResource OnNotEnoughResource;
    public static event SoundSettingsChanged OnSoundSettingsChanged;
    public static event StashFull OnStashFull;
    public static event LevelObjectSold OnLevelObjectSold;
    public static event StashUpgrade OnStashUpgrade;
    public static event FoodStashFull OnFoodStashFull;
    public static event FoodStashUpgrade OnFoodStashUpgrade;
    public static event AssetBought OnAssetBought;
    public static event AssetSold OnAssetSold;
    public static event ServingsIndicatorTap OnServingsIndicatorTap;
    public static event CustomerOrdered OnCustomerOrder;
    public static event FoodCollected OnFoodCollected;
    public static event FoodConsumed OnFoodConsumed;
    #endregion

    /// <summary>
    /// Only code inside EventManager can set this value; other code can only read it.
    /// </summary>
    public static double GameStartReceivedTime {
        get; private set;
    }

    /// <summary>
    /// Callers must pass args in the exact order and boxed types each case unboxes. A boxed long
    /// where an int is expected throws InvalidCastException when that case reads it, and too few
    /// entries throws IndexOutOfRangeException. The null checks before each invocation are needed
    /// because an event with no subscribers is null. With params, calling with no extra arguments
    /// gives an empty array, not null.
    /// </summary>
    public static void TriggerEvent(EventsEnum _event, params object[] args) {
        switch (_event) {
            #region cases
            case EventsEnum.AreaUnlocked:
                // A variable declared in one case is scoped to the whole switch block. This
                // profileId is reused by AreaSkipped, as are uid and objectUid further down, so
                // moving or removing this declaration breaks the later cases.
                int profileId = (int)args[0];
                // The purchased-objects list goes only to the bridge; subscribers receive just the
                // profile id.
                var purchasedObjects = (List<Dictionary<string, object>>)args[1];
                if (OnAreaUnlocked != null) {
                    OnAreaUnlocked(profileId);
                }
                // The bridge is told after local handlers run, so an exception thrown by a handler
                // keeps the unlock from reaching the bridge.
                OnlineGameBridge.Instance.AreaUnlocked(profileId, purchasedObjects);
                Debug.Log("EventManager: AreaUnlocked");
                break;

            case EventsEnum.AreaSkipped:
                profileId = (int)args[0];
                if (OnAreaSkipped != null) {
                    OnAreaSkipped(profileId);
                }
                OnlineGameBridge.Instance.AreaSkipped(profileId);
                Debug.Log("EventManager: AreaSkipped");
                break;

            // Expects three arguments: slot index, uid and product id. All three are passed to
            // subscribers, and nothing is sent to the bridge here.
            case EventsEnum.CollectableSkiped:
                int index = (int)args[0];
                string uid = (string)args[1];
                int productId = (int)args[2];
                if (OnCollectableSkiped != null) {
                    OnCollectableSkiped(index, uid, productId);
                }
                Debug.Log("EventManager: CollectableSkiped");
                break;

            // The cast sits inside the null check, so an empty args array throws only when someone
            // is subscribed.
            case EventsEnum.CustomerSatDown:
                if (OnCustomerSatDown != null) {
                    OnCustomerSatDown((CustomerController)args[0]);
                }
                break;

            case EventsEnum.CustomerUnseated:
                string chairUid = (string)args[0];
                // The seat index is reported both to subscribers and to the bridge, together with
                // the chair uid.
                int seatingIndex = (int)args[1];
                if (OnCustomerUnseated != null) {
                    OnCustomerUnseated(chairUid, seatingIndex);
                }
                OnlineGameBridge.Instance.CustomerUnseated(chairUid, seatingIndex);
                break;

            case EventsEnum.CustomersPositioned:
                if (OnCustomersPositioned != null) {
                    OnCustomersPositioned();
                }
                break;

            case EventsEnum.FoodSkipped:
                // All three entries are unboxed, so callers must supply uid, profile id and amount
                // even though subscribers receive only the uid.
                string collectableUid = (string)args[0];
                int foodProfileId = (int)args[1];
                int amount = (int)args[2];
                if (OnFoodSkipped != null) {
                    OnFoodSkipped(collectableUid);
                }
                Debug.Log("EventManager: FoodSkipped");
                break;

            case EventsEnum.CollectibleDiscarded:
                // Subscribers get a single id, while the bridge gets the whole dictionary. Food
                // entries take priority over other collectibles: with food {12:3} and collectibles
                // {5:1}, subscribers get 12. When both collections are null or empty, idToDiscard
                // stays null and neither subscribers nor the bridge are notified.
                ResourceDictionary collectiblesToDiscard = (ResourceDictionary)args[0];
                int? idToDiscard = null;
                var ingredients = collectiblesToDiscard.GetFood();
                var resources = collectiblesToDiscard.GetCollectibles();
                if (ingredients != null && ingredients.Count > 0) {
                    // First() takes the first key in the dictionary's enumeration order, so when
                    // there are several entries only one id reaches subscribers.
                    idToDiscard = ingredients.Keys.First();
                } else if (resources != null && resources.Count > 0) {
                    idToDiscard = resources.Keys.First();
                }
                if (idToDiscard != null) {
                    if (OnCollectibleDiscarded != null) {
                        // The explicit cast unwraps the nullable, which the check above guarantees
                        // has a value.
                        OnCollectibleDiscarded((int)idToDiscard);
                    }
                    OnlineGameBridge.Instance.CollectibleDiscarded(collectiblesToDiscard);
                    Debug.Log("EventManager: CollectibleDiscarded");
                }
                break;

            case EventsEnum.IngredientSold:
                // The sold ingredient id goes both to subscribers and to the bridge.
                int ingredientId = (int)args[0];
                if (OnIngredientSold != null) {
                    OnIngredientSold(ingredientId);
                }
                OnlineGameBridge.Instance.IngredientSold(ingredientId);
                Debug.Log("EventManager: IngredientSold");
                break;


            case EventsEnum.LevelObjectBought:
                string boughtObjectUid = (string)args[0];
                int boughtObjectProfileId = (int)args[1];
                // Four entries are expected, and the orientation in args[3] goes only to the
                // bridge.
                Vector2 boughtObjectMapPosition = (Vector2)args[2];
                int boughtObjectOrientation = (int)args[3];
                MapObjectController boughtObjectMapObject = TileMapController.Instance.Map.GetMapObjectForUid(boughtObjectUid);

                if (OnLevelObjectBought != null) {
                    OnLevelObjectBought(boughtObjectUid, boughtObjectProfileId, boughtObjectMapPosition);
                }
                if (!TutorialController.Instance.IsRunning) {
                    OnlineGameBridge.Instance.LevelObjectBought(boughtObjectUid, boughtObjectProfileId, boughtObjectMapPosition, boughtObjectOrientation);
                } else {
                    //TUTORIAL

                    OnlineGameBridge.Instance.LevelObjectBought(boughtObjectUid, boughtObjectProfileId, boughtObjectMapPosition, boughtObjectOrientation);
                }

                Debug.Log("EventManager: LevelObjectBought");
                break;

            case EventsEnum.LevelObjectMoved:
                // The orientation arrives as a boxed int and is forwarded unchanged to OnItemMoved
                // and to the bridge.
                string uidToMove = (string)args[0];
                Vector2 mapPosition = (Vector2)args[1];
                int moveObjectOrientation = (int)args[2];
                if (OnItemMoved != null) {
                    OnItemMoved(uidToMove, mapPosition, moveObjectOrientation);
                }
                OnlineGameBridge.Instance.LevelObjectMoved(uidToMove, mapPosition, moveObjectOrientation);
                break;

            case EventsEnum.MapTapped:
                if (OnMapTapped != null) {
                    OnMapTapped();
                }
                break;

            case EventsEnum.LevelObjectStored:
                // Unlike most cases, the bridge is told before local subscribers run, so an
                // exception from the bridge call would keep OnLevelObjectStored from firing.
                string objectUid = (string)args[0];
                OnlineGameBridge.Instance.LevelObjectStored(objectUid);
                if (OnLevelObjectStored != null) {
                    OnLevelObjectStored(objectUid);
                }
                break;

            case EventsEnum.StoredPlaced:
                objectUid = (string)args[0];
                if (OnLevelObjectPlacedFromStorage != null) {
                    OnLevelObjectPlacedFromStorage(objectUid);
                }
                // The object's data in args[1] is read only after subscribers run, so a missing
                // second entry throws after OnLevelObjectPlacedFromStorage has already fired.
                Dictionary<string, object> moObjDictionary = (Dictionary<string, object>)args[1];

                OnlineGameBridge.Instance.StoredPlaced(objectUid, moObjDictionary);

                // Re-placed tables are registered with TribeController by exact runtime type, so
                // an instance of a TableController subclass does not match the typeof comparison.
                var objectOnMap = TileMapController.Instance.Map.GetMapObjectForUid(objectUid);
                if (objectOnMap.GetType() == typeof(TableController)) {
                    TribeController.Instance.AddTableToDict((TableController)objectOnMap);
                }

                break;

            case EventsEnum.TilePlaced:
                // The list of new tile records is forwarded to the bridge; subscribers are only
                // told that a placement happened.
                var newTiles = (List<Dictionary<string, object>>)args[0];
                if (OnTilePlaced != null) {
                    OnTilePlaced();
                }
                OnlineGameBridge.Instance.TilePlaced(newTiles);
                break;

            case EventsEnum.TileMoved:
                // Both the old and new positions are required for the bridge call, and OnTileMoved
                // carries neither of them.
                Vector2 originalPosition = (Vector2)args[0];
                Vector2 newPosition = (Vector2)args[1];
                if (OnTileMoved != null) {
                    OnTileMoved();
                }
                OnlineGameBridge.Instance.TileMoved(originalPosition, newPosition);
                break;

            case EventsEnum.TileRemoved:
                Vector2 tilePosition = (Vector2)args[0];
                if (OnTileRemoved != null) {
                    OnTileRemoved();
                }

                OnlineGameBridge.Instance.TileRemoved(tilePosition);
                break;

            case EventsEnum.WallMoved:
                // Wall sections reach the bridge as before and after dictionaries, while
                // OnWallMoved takes no parameters.
                Dictionary<string, object> originalSection = (Dictionary<string, object>)args[0];
                Dictionary<string, object> newSection = (Dictionary<string, object>)args[1];
                if (OnWallMoved != null) {
                    OnWallMoved();
                }
                OnlineGameBridge.Instance.WallMoved(originalSection, newSection);
                break;

            case EventsEnum.WallRemoved:
                // The section position and wall id are used only for the bridge call.
                Vector2 section = (Vector2)args[0];
                int wallId = (int)args[1];
                if (OnWallRemoved != null) {
                    OnWallRemoved();
                }

                OnlineGameBridge.Instance.WallRemoved(section, wallId);
                break;

            case EventsEnum.WallDecorationPlaced:
                // The wall profile id and a dictionary of extra placement data are forwarded to
                // the bridge after the parameterless event.
                int wallProfileId = (int)args[0];
                Dictionary<string, object> additionalData = (Dictionary<string, object>)args[1];

                if (OnWallDecorationPlaced != null) {
                    OnWallDecorationPlaced();
                }
                OnlineGameBridge.Instance.WallDecorationPlaced(wallProfileId, additionalData);
                break;

            case EventsEnum.WallDecorationMoved:
                // The first and second dictionaries are forwarded to the bridge in the same order
                // they arrive.
                Dictionary<string, object> odata = (Dictionary<string, object>)args[0];
                Dictionary<string, object> ndata = (Dictionary<string, object>)args[1];
                if (OnWallDecorationMoved != null) {
                    OnWallDecorationMoved();
                }

                OnlineGameBridge.Instance.WallDecorationMoved(odata, ndata);
                break;

            case EventsEnum.WallDecorationSold:
                // The map location and decoration id go only to the bridge.
                Vector2 mapLocation = (Vector2)args[0];
                int decorationId = (int)args[1];
                if (OnWallDecorationSold != null) {
                    OnWallDecorationSold();
                }
                OnlineGameBridge.Instance.WallDecorationSold(mapLocation, decorationId);
                break;

            case EventsEnum.ChooseNewSavegame:
                // Reads entries 0, 1 and 4, so callers must pass at least five arguments or this
                // case throws. It raises no event and calls no bridge method.
                string savegameZip = (string)args[0];
                string md5 = (string)args[1];
                List<TutorialMapObjectState> newStates = (List<TutorialMapObjectState>)args[4];
                Debug.Log("EventManager: ChooseSavegame");
                break;

            case EventsEnum.ConstructionObstructed:
                if (OnConstructionObstructed != null) {
                    OnConstructionObstructed();
                }
                break;

            case EventsEnum.ConstructionClearToPlace:
                if (OnConstructionClearToPlace != null) {
                    OnConstructionClearToPlace();
                }
                break;

            case EventsEnum.ConstructionCancelClicked:
                if (OnConstructionCancelClicked != null) {
                    OnConstructionCancelClicked();
                }
                break;

            case EventsEnum.ConstructionTargetObjectChanged:
                if (OnConstructionTargetObjectChanged != null) {
                    OnConstructionTargetObjectChanged();
                }
                break;

            case EventsEnum.ProductionBuildingStored:
                if (OnProductionBuildingStored != null) {
                    // The cast runs only when there are subscribers, so without them the argument
                    // is never inspected.
                    ProductionBuildingController productionBuilding = (ProductionBuildingController)args[0];
                    OnProductionBuildingStored(productionBuilding);
                }
                break;

            case EventsEnum.ConstructionPopupRefreshed:
                if (OnConstructionPopupRefreshed != null) {
                    OnConstructionPopupRefreshed();
                }
                break;

            case EventsEnum.NotEnoughResource:
                if (OnNotEnoughResource != null) {
                    OnNotEnoughResource();
                }
                break;

            case EventsEnum.SoundSettingsChanged:
                // Two arguments are required, a setting name and an enabled flag. Subscribers are
                // only signalled and are not given the values.
                string settingName = (string)args[0];
                bool isEnabled = (bool)args[1];
                if (OnSoundSettingsChanged != null) {
                    OnSoundSettingsChanged();
                }
                Debug.Log("EventManager: SoundSettingsChanged");
                break;

            case EventsEnum.StashFull:
                // One boxed int is required even though subscribers receive no data.
                int holdingAmount = (int)args[0];
                if (OnStashFull != null) {
                    OnStashFull();
                }
                Debug.Log("EventManager: StashFull");
                break;

            case EventsEnum.StashUpgraded:

                // Neither stash-upgrade case reads args, so both can be raised with no extra
                // arguments.
                if (OnStashUpgrade != null) {
                    OnStashUpgrade();
                }
                OnlineGameBridge.Instance.StashUpgraded();
                Debug.Log("EventManager: StashUpgrade");
                break;

            case EventsEnum.FoodStashFull:
                // A size argument is required because args[0] is unboxed unconditionally.
                int stashSize = (int)args[0];
                var propsDict = new Dictionary<string, object>();
                propsDict.Add("Name", EventsEnum.FoodStashFull.ToString());
                propsDict.Add("FoodStashSize", stashSize);
                if (OnFoodStashFull != null) {
                    OnFoodStashFull();
                }
                Debug.Log("EventManager: FoodStashFull");
                break;

            case EventsEnum.FoodStashUpgraded:

                if (OnFoodStashUpgrade != null) {
                    OnFoodStashUpgrade();
                }
                OnlineGameBridge.Instance.FoodStashUpgraded();
                Debug.Log("EventManager: FoodStashUpgrade");
                break;

            case EventsEnum.LevelUpScreenAppeared:

                if (OnLevelUpScreenAppeared != null) {
                    OnLevelUpScreenAppeared();
                }
                Debug.Log("EventManager: LevelUpScreenAppeared");
                // The level is read from GameState.Instance after subscribers run, so GameState
                // must already be loaded, and a handler that changes the level changes what
                // analytics receives.
                AnalyticsController.LevelUp(GameState.Instance.PlayerState.Stats.Level);
                break;

            case EventsEnum.LevelUpScreenClosed:

                if (OnLevelUpScreenClosed != null) {
                    OnLevelUpScreenClosed();
                }
                Debug.Log("EventManager: LevelUpScreenClosed");
                break;
            case EventsEnum.AssetBought:
                // Asset purchases and sales are reported only to local subscribers; neither case
                // calls the bridge.
                MapObjectState purchasedMapObject = (MapObjectState)args[0];
                if (OnAssetBought != null) {
                    OnAssetBought(purchasedMapObject);
                }
                Debug.Log("EventManager: AssetBought");
                break;
            case EventsEnum.AssetSold:
                int soldAssetProfileId = (int)args[0];
                if (OnAssetSold != null) {
                    OnAssetSold(soldAssetProfileId);
                }
                Debug.Log("EventManager: AssetSold");
                break;
            case EventsEnum.LevelObjectSold:
                string committedUid = (string)args[0];
                // As with LevelObjectStored, the bridge is called before subscribers.
                OnlineGameBridge.Instance.LevelObjectSold(committedUid);
                if (OnLevelObjectSold != null) {
                    OnLevelObjectSold(committedUid);
                }
                Debug.Log("EventManager: LevelObjectSold");
                break;

            case EventsEnum.ServingsIndicatorTap:
                CustomerController targetCustomerController = null;
                // This is the only case that tolerates a null or empty args array. Subscribers
                // then receive a null customer, so handlers must accept null.
                if (args != null && args.Length > 0) {
                    targetCustomerController = (CustomerController)args[0];
                }

                if (OnServingsIndicatorTap != null) {
                    OnServingsIndicatorTap(targetCustomerController);
                }
                break;
            case EventsEnum.CustomerOrdered:
                if (OnCustomerOrder != null) {
                    // The first argument must be a CustomerController, and it is cast only when
                    // someone is subscribed.
                    OnCustomerOrder((CustomerController)args[0]);
                }
                break;
            case EventsEnum.FoodCollected:
                uid = (string)args[0];
                // Three entries are required, since args[2] is unboxed, but subscribers get only
                // the appliance uid and the food id.
                var foodId = (int)args[1];
                var foodAmount = (int)args[2];
                if (OnFoodCollected != null) {
                    OnFoodCollected(uid, foodId);
                }
                Debug.Log("EventManager::FoodCollected");
                break;
            // The braces give this case its own scope, so its locals do not clash with names
            // declared elsewhere in the switch.
            case EventsEnum.ResourcesConverted: {
                    // The bridge receives the result of Copy() on the pack rather than the
                    // caller's instance.
                    var resourcePack = ((ResourceDictionary)args[0]).Copy();

                    var reason = (ConversionReason)args[1];
                    int value = 0;
                    // The third argument is optional: TriggerEvent(ResourcesConverted, pack,
                    // reason) sends value 0, while adding 25 as a third argument sends 25.
                    if (args.Length > 2) {
                        value = (int)args[2];
                    }

                    OnlineGameBridge.Instance.ResourcesConverted(resourcePack, reason, value);
                    if (resourcePack.soft > 0) {
                        int hardToSoft =
                           ApplicationController.Instance.Parameters.HardToSoftConversion;
                        int gainedSoft = resourcePack.soft;
                    }

                }
                break;
                #endregion

        }
    }

}
/// <summary>
/// Resizes the RectTransform registered as Main in the ObjectMap so that each dimension equals a
/// tile count times TileUnitSize.
/// </summary>
public class ExpandAreaResizer : MonoBehaviour {

	/// <summary>
	/// Size of one tile in RectTransform units, set in the Inspector. If left at 0, every size
	/// computed below is 0.
	/// </summary>
	[SerializeField]
	private int TileUnitSize; 

	/// <summary>
	/// Changes only the height and keeps the current width; with TileUnitSize 40, SetHeight(6)
	/// gives a height of 240. The Main rectangle is looked up again on every call.
	/// </summary>
	public void SetHeight(int height){
		RectTransform rect= gameObject.GetComponent<ObjectMap>().Get<RectTransform>("Main");
		rect.sizeDelta=new Vector2(rect.sizeDelta.x, height*TileUnitSize);
	}

	/// <summary>
	/// Works like SetHeight but for the width: with TileUnitSize 40, SetWidth(3) gives a width of
	/// 120 and leaves the height unchanged.
	/// </summary>
	public void SetWidth(int width){
		RectTransform rect= gameObject.GetComponent<ObjectMap>().Get<RectTransform>("Main");
		rect.sizeDelta=new Vector2(width*TileUnitSize, rect.sizeDelta.y);
	}

}
