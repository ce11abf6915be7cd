using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Base of every object placed on the restaurant map. It holds the object's state, builds and
/// positions its view (a model with main, ground and shadow planes and a nav mesh obstacle), and
/// answers taps, long taps (edit mode) and placement. CreateObject picks the controller and state
/// class from the profile's asset name.
/// </summary>
public class MapObjectController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
	IBeginDragHandler, IDragHandler, IEndDragHandler {

	/// <summary>
	/// A press held at least this long (game seconds) is a long tap.
	/// </summary>
	public const float LONG_TAP_SECONDS = 0.5f;

	/// <summary>
	/// DOTween id of the bounce on tap; killing it puts the scale back through ResetScale.
	/// </summary>
	protected const string OBJECT_SCALE_TWEEN = "ObjectScaleTween";

	/// <summary>
	/// Child that holds the planes; ChairController reads "ElevatedPlane2" and "NavMesh" under it.
	/// </summary>
	public const string MODEL_NAME = "Model";
	public const string MAIN_PLANE = "MainPlane";
	public const string GROUND_PLANE = "GroundPlane";
	public const string SHADOW_PLANE = "ShadowPlane";
	public const string ELEVATED_PLANE = "ElevatedPlane2";
	public const string NAV_MESH = "NavMesh";

	private static readonly Log log = Log.GetLogger("MapObject");

	#region States and references

	protected MapObjectState state;

	/// <summary>
	/// Setting the state refreshes the view from it.
	/// </summary>
	public MapObjectState State {
		get { return state; }
		set {
			state = value;
			RefreshState();
		}
	}

	public MapObjectProfile Profile {
		get { return state.Profile; }
	}

	protected TileMapController tileMapController;

	public TileMapController TileMapController {
		get {
			if (tileMapController == null) {
				tileMapController = TileMapController.Instance;
			}
			return tileMapController;
		}
	}

	protected Parameters parameters;

	protected Material materialTexture;
	protected Material materialTile;
	protected Material materialShadow;

	/// <summary>
	/// Object carrying the NavMeshObstacle that keeps walking characters off this object.
	/// </summary>
	protected GameObject navMeshObject;

	private Vector3 originalScale = Vector3.one;

	private ProgressBar progressBar;

	private float pointerDownTime = -1f;
	private int longTapFrame = -1;

	#endregion

	/// <summary>
	/// False for a building that still has to be activated (a locked factory).
	/// </summary>
	public bool IsOpen { get; set; }

	public virtual bool IsUnlocked {
		get { return IsOpen; }
	}

	public bool IsInPlacementMode { get; private set; }

	#region Creation

	/// <summary>
	/// Creates the object for a profile with a fresh state of the matching kind, under the map.
	/// The uid, when given, replaces the generated one. Returns null for an unknown profile.
	/// </summary>
	public static MapObjectController CreateObject(int profileId, string uid = null) {
		MapObjectProfile profile = GameProfile.Instance.GetProfile<MapObjectProfile>(profileId);
		if (profile == null) {
			log.E("No map object profile {0}", profileId);
			return null;
		}

		string assetName = profile.AssetName ?? string.Empty;

		GameObject view = CreateView(assetName);
		Type controllerType = ControllerTypeForAsset(assetName);
		MapObjectController controller = (MapObjectController)(view.GetComponent(controllerType) ?? view.AddComponent(controllerType));

		MapObjectState objectState = CreateState(profileId, assetName);
		objectState.SetupObject(0);
		if (uid != null) {
			objectState.SetUid(uid);
		}

		view.transform.SetParent(controller.TileMapController.MapRoot, false);
		controller.State = objectState;

		return controller;
	}

	/// <summary>
	/// The view of the asset from MapObjects/, or a plain model with the standard planes.
	/// </summary>
	protected static GameObject CreateView(string assetName) {
		GameObject prefab = NanoResources.Load<GameObject>("MapObjects/" + assetName);
		if (prefab != null) {
			return Instantiate(prefab);
		}

		GameObject root = new GameObject(assetName);
		GameObject model = new GameObject(MODEL_NAME);
		model.transform.SetParent(root.transform, false);
		foreach (string plane in new[] { MAIN_PLANE, GROUND_PLANE, SHADOW_PLANE, ELEVATED_PLANE, NAV_MESH }) {
			new GameObject(plane).transform.SetParent(model.transform, false);
		}
		return root;
	}

	/// <summary>
	/// Keywords are tested in the same order as the storage uses for states.
	/// </summary>
	private static Type ControllerTypeForAsset(string assetName) {
		if (assetName.Contains("AvatarItem")) return typeof(AvatarItem);
		if (assetName.Contains("factory")) return typeof(FactoryController);
		if (assetName.Contains("productiontree")) return typeof(ProductionTreeController);
		if (assetName.Contains("appliance")) return typeof(ApplianceController);
		if (assetName.Contains("buffet")) return typeof(BuffetTableController);
		if (assetName.Contains("stash")) return typeof(StorageElementController);
		if (assetName.Contains("storage")) return typeof(StorageElementController);
		if (assetName.Contains("iorder")) return typeof(ItemOrderController);
		if (assetName.Contains("divider")) return typeof(DividerController);
		if (assetName.Contains("plot")) return typeof(IngredientPlotController);
		if (assetName.Contains("table")) return typeof(TableSetController);
		if (assetName.Contains("chair")) return typeof(ChairController);
		if (assetName.Contains("door")) return typeof(WallpaperController);
		if (assetName.Contains("tile")) return typeof(TileController);
		if (assetName.Contains("wallpaper")) return typeof(WallpaperController);
		if (assetName.Contains("window")) return typeof(WallpaperController);
		if (assetName.Contains("wdecor")) return typeof(WallpaperController);
		return typeof(MapObjectController);
	}

	/// <summary>
	/// Same keyword order as StorageController, so an object keeps its state kind between the map
	/// and the storage.
	/// </summary>
	private static MapObjectState CreateState(int profileId, string assetName) {
		if (assetName.Contains("factory")) return new FactoryState(profileId);
		if (assetName.Contains("productiontree")) return new FactoryState(profileId);
		if (assetName.Contains("appliance")) return new ApplianceState(profileId);
		if (assetName.Contains("buffet")) return new BuffetTableState(profileId);
		if (assetName.Contains("stash")) return new StashShelvesState(profileId);
		if (assetName.Contains("storage")) return new StorageBuildingState(profileId);
		if (assetName.Contains("iorder")) return new ItemOrderState(profileId);
		if (assetName.Contains("divider")) return new DividerState(profileId);
		if (assetName.Contains("plot")) return new IngredientProductionBuildingState(profileId);
		if (assetName.Contains("table")) return new TableSetState(profileId);
		if (assetName.Contains("chair")) return new ChairState(profileId);
		if (assetName.Contains("door")) return new WallpaperState(profileId) { IsWallpaperDoor = true };
		if (assetName.Contains("tile")) return new TileState(profileId);
		if (assetName.Contains("wallpaper")) return new WallpaperState(profileId);
		if (assetName.Contains("window")) return new WindowState(profileId);
		if (assetName.Contains("fdecor")) return new DecorationState(profileId);
		if (assetName.Contains("wdecor")) return new DecorationState(profileId);
		if (assetName.Contains("obstacle")) return new ObstacleState(profileId);
		if (assetName.Contains("animalfarm")) return new AnimalFarmState(profileId);
		return new MapObjectState(profileId);
	}

	#endregion

	#region Unity

	/// <summary>
	/// An object that goes while under construction takes its bar with it.
	/// </summary>
	protected virtual void OnDestroy() {
		if (progressBar != null) {
			progressBar.Close();
		}
	}

	void Awake() {
		IsOpen = true;
		originalScale = transform.localScale;
		if (ApplicationController.Instance != null) {
			parameters = ApplicationController.Instance.Parameters;
		}

		Transform model = transform.childCount > 0 ? transform.GetChild(0) : transform;
		Transform navMesh = model.Find(NAV_MESH);
		navMeshObject = navMesh != null ? navMesh.gameObject : gameObject;

		Material baseMaterial = NanoResources.Load<Material>("Materials/MapObject");
		materialTexture = new Material(baseMaterial);
		materialTile = new Material(baseMaterial);
		materialShadow = new Material(baseMaterial);

		OnAwoken();
	}

	/// <summary>
	/// Runs at the end of Awake, once the references are set.
	/// </summary>
	protected virtual void OnAwoken() {
	}

	#endregion

	#region Pointer input

	/// <summary>
	/// A press starts timing for a long tap.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData) {
		pointerDownTime = Time.unscaledTime;
	}

	/// <summary>
	/// A release after LONG_TAP_SECONDS is a long tap, routed through the TouchController.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData) {
		if (pointerDownTime >= 0f && Time.unscaledTime - pointerDownTime >= LONG_TAP_SECONDS) {
			longTapFrame = Time.frameCount;
			TouchController.Instance.LongTap(this, eventData);
		}
		pointerDownTime = -1f;
	}

	/// <summary>
	/// A click is a tap on this object, routed through the TouchController (which hands it to the
	/// placement handler while an object is being placed); the click that ends a long tap in the
	/// same frame is not.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		if (longTapFrame != Time.frameCount) {
			TouchController.Instance.Tap(this, eventData);
		}
	}

	/// <summary>
	/// Drags go to the mode's handler (placing moves the object); in normal mode they do nothing here.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData) {
		if (TouchController.Instance.TapHandler != null) {
			TouchController.Instance.TapHandler.OnBeginDrag(eventData);
		}
	}

	public void OnDrag(PointerEventData eventData) {
		if (TouchController.Instance.TapHandler != null) {
			TouchController.Instance.TapHandler.OnDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData) {
		if (TouchController.Instance.TapHandler != null) {
			TouchController.Instance.TapHandler.OnEndDrag(eventData);
		}
	}

	#endregion

	#region Inherited methods

	/// <summary>
	/// Renames the object and reapplies textures, rotation, position and obstacle.
	/// </summary>
	public virtual void RefreshState() {
		if (state == null) {
			return;
		}
		RefreshName();
		LoadTextures();
		UpdateShaderProperties();
		UpdatePosition();
		UpdateNavMeshObstacleSafe();
	}

	/// <summary>
	/// Names the object after its asset and uid (the uid may be set after creation).
	/// </summary>
	public virtual void RefreshName() {
		name = string.Format("{0}_{1}", Profile.AssetName, state.Uid);
	}

	/// <summary>
	/// Bounces the object and announces the tap.
	/// </summary>
	public virtual void OnTap(PointerEventData data, GameObject exactObjectTapped = null) {
		BounceObject();
		EventManager.EventBus.Publish(new MapObjectTapped(Profile.ProfileId, null, 1, state.Uid));
	}

	/// <summary>
	/// Picks the object up for moving: placement mode with the edit buttons, as when it comes out
	/// of the storage. Nothing is picked up while visiting.
	/// </summary>
	public virtual void OnLongTap(PointerEventData data = null) {
		if (VisitController.Instance.IsInVisit) {
			return;
		}

		EnteringPlacementMode();
		TouchController.Instance.OnNormalModeEntered += ExitingPlacementMode;

		PlacementTapController tapHandler = new PlacementTapController(this);
		TouchController.Instance.TapHandler = tapHandler;
		EditObjectController.Instance.ShowButtons(State);
		tapHandler.RefreshConstructionMenu();
	}

	public virtual void BounceObject() {
		DOTween.Kill(OBJECT_SCALE_TWEEN);
		gameObject.transform.DOPunchScale(new Vector3(0.15F, 0.15F, 0.15F), 0.4f, 0, 0f).SetId(OBJECT_SCALE_TWEEN)
		.OnKill(ResetScale);
	}

	protected void ResetScale() {
		transform.localScale = originalScale;
	}

	/// <summary>
	/// Logs a short message over the object (there is no speech bubble to draw it in).
	/// </summary>
	public void ShowMessage(string message, float duration = 2f) {
		log.D("{0}: {1} ({2}s)", name, message, duration);
	}

	public virtual void EnteringPlacementMode() {
		IsInPlacementMode = true;
		BounceObject();
	}

	/// <summary>
	/// Leaves placement mode and drops the placement-time subscriptions (normal-mode entry and
	/// construction cancel), so they fire once per placement.
	/// </summary>
	public virtual void ExitingPlacementMode() {
		IsInPlacementMode = false;
		TouchController.Instance.OnNormalModeEntered -= ExitingPlacementMode;
		EventManager.OnConstructionCancelClicked -= CancelConstruction;
		UpdatePosition();
		UpdateNavMeshObstacleSafe();
	}

	/// <summary>
	/// Marks an object that is being placed from the shop or the storage; it stays in placement mode
	/// until the player confirms or cancels.
	/// </summary>
	public void PlacingfromShopOrStorage() {
		EnteringPlacementMode();
	}

	/// <summary>
	/// Runs once the object has its state and position after being placed.
	/// </summary>
	public virtual void PostInit() {
		UpdateShaderProperties();
		UpdateNavMeshObstacleSafe();
	}

	/// <summary>
	/// The placement was cancelled: the object leaves the map; an object taken out of the storage
	/// goes back there.
	/// </summary>
	public virtual void CancelConstruction() {
		ExitingPlacementMode();
		TileMapController.Instance.RemoveObjectFromMap(this);
		if (state.ObjectPlacementState == MapObjectState.ObjectState.FROM_STORAGE) {
			StorageController.Instance.Add(state);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Told before the object with this uid goes to the storage; the caller (the edit buttons' Store)
	/// does the storing and then calls ObjectStored.
	/// </summary>
	public virtual void StoringObject(string storedObjectUid) {
		log.D("Storing {0}", storedObjectUid);
	}

	/// <summary>
	/// Runs when the object has been taken off the map into the storage.
	/// </summary>
	public virtual void ObjectStored() {
		IsInPlacementMode = false;
	}

	/// <summary>
	/// The object was moved on the map (or placed at start when moveOnStart is true).
	/// </summary>
	public virtual void ObjectMoved(bool moveOnStart = true) {
		UpdatePosition();
		UpdateNavMeshObstacleSafe();
	}

	#endregion

	#region Business logic

	/// <summary>
	/// Rotation is kept in the state; the planes and the obstacle follow it.
	/// </summary>
	public void SetRotation(int rotation) {
		state.SetRotation(rotation);
		UpdateShaderProperties();
		UpdateNavMeshObstacleSafe();
	}

	/// <summary>
	/// An object being unpacked cannot be used until endTime (server time); timeLeft is the
	/// remaining seconds, after which the unpacking ends by itself.
	/// </summary>
	public void SetUnpacking(bool unpacking, double timeLeft, double endTime) {
		CancelInvoke("FinishUnpacking");
		state.IsUnpacking = unpacking && timeLeft > 0d;
		state.UnpackingEndTime = endTime;
		if (state.IsUnpacking) {
			Invoke("FinishUnpacking", (float)timeLeft);
			ShowProgressBar(timeLeft, endTime);
		}
	}

	private void FinishUnpacking() {
		state.IsUnpacking = false;
		state.UnpackingEndTime = double.PositiveInfinity;
		if (progressBar != null) {
			progressBar.FinishProgress();
			progressBar.Close();
			progressBar = null;
		}
	}

	/// <summary>
	/// A bar over the object counting down to endTime; a tap on it offers to skip for gems.
	/// </summary>
	private void ShowProgressBar(double timeLeft, double endTime) {
		if (progressBar == null) {
			progressBar = Instantiate(NanoResources.Load<GameObject>("Menus/ProgressBar")).GetComponent<ProgressBar>();
			progressBar.name = "ProgressBar_" + state.Uid;
		}
		ProgressBar bar = progressBar;
		bar.Init(gameObject, Vector2.zero, timeLeft, endTime, () =>
			bar.OpenAdditional(SkipUnpacking, GameProfile.Instance.GetAllProfiles<SkipCostProfile>(), null, transform.position));
		bar.CalculateRotationOffset(state.Rotation);
	}

	/// <summary>
	/// The skip menu's purchase: the price in hard currency ends the unpacking now.
	/// </summary>
	private void SkipUnpacking(int price) {
		PlayerState.Instance.Resources.Subtract(new ResourceDictionary(hard: price));
		CancelInvoke("FinishUnpacking");
		FinishUnpacking();
	}

	/// <summary>
	/// Places the transform on the state's snap position under the map.
	/// </summary>
	protected void UpdatePosition() {
		Vector2 snap = state.GetMapSnapPosition();
		if (snap.x > -1f) {
			transform.localPosition = state.GetSnapPosition(snap);
		}
	}

	#endregion

	#region View

	/// <summary>
	/// Loads the three plane textures of the asset and hands each to SetShaderProperties.
	/// </summary>
	protected void LoadTextures() {
		string asset = Profile.AssetName;
		SetShaderProperties("main", NanoResources.Load<Texture>(string.Format("MapObjects/{0}/{0}_main", asset)));
		SetShaderProperties("ground", NanoResources.Load<Texture>(string.Format("MapObjects/{0}/{0}_ground", asset)));
		SetShaderProperties("shadow", NanoResources.Load<Texture>(string.Format("MapObjects/{0}/{0}_shadow", asset)));
	}

	/// <summary>
	/// The plane name decides the material: "main", then "ground", anything else the shadow.
	/// </summary>
	protected virtual void SetShaderProperties(string planeName, Texture texture) {
		if (planeName.Contains("main")) {
			materialTexture.SetTexture("_MainTex", texture);
		}
		else if (planeName.Contains("ground")) {
			materialTile.SetTexture("_MainTex", texture);
		}
		else {
			materialShadow.SetTexture("_MainTex", texture);
		}
	}

	/// <summary>
	/// Reapplies the materials after a rotation; subclasses pick texture cells first.
	/// </summary>
	protected virtual void UpdateShaderProperties() {
		SetMeshesMaterial(materialTexture, materialTile, materialShadow);
	}

	/// <summary>
	/// Gives the main, ground and shadow planes their materials (kept as state; nothing is drawn).
	/// </summary>
	protected void SetMeshesMaterial(Material main, Material tile, Material shadow) {
		materialTexture = main;
		materialTile = tile;
		materialShadow = shadow;
	}

	/// <summary>
	/// Makes sure the obstacle exists before a subclass sizes it.
	/// </summary>
	private void UpdateNavMeshObstacleSafe() {
		if (navMeshObject == null || state == null) {
			return;
		}
		if (navMeshObject.GetComponent<NavMeshObstacle>() == null) {
			navMeshObject.AddComponent<NavMeshObstacle>();
		}
		UpdateNavMeshObstacle();
	}

	/// <summary>
	/// Sizes the obstacle to the footprint; odd rotations swap the sides.
	/// </summary>
	protected virtual void UpdateNavMeshObstacle() {
		NavMeshObstacle obs = navMeshObject.GetComponent<NavMeshObstacle>();
		if (state.Rotation % 2 == 1) {
			obs.size = new Vector3(state.SizeZ, 1, state.SizeX);
		}
		else {
			obs.size = new Vector3(state.SizeX, 1, state.SizeZ);
		}
		obs.center = Vector3.zero;
		obs.carving = true;
	}

	#endregion
}
