/*
 * Owns the game's managers and starts them. It sits on the Game object of the Scene view, whose
 * ObjectMap holds the objects other code looks up and whose AvatarManager, GuideIndicatorManager
 * and QuestController carry the prefab fields the view sets; its SpawnController brings the
 * customers. Awake makes the managers that the files reach through GameController.Instance; Start
 * inits them in the order their callers need, asks the server for the save through OnlineGameBridge
 * and hands it to GameState, or loads the offline layout for a new player, and opens the HUD.
 */
using System;
using ELVIVEX;
using UniRx;
using UnityEngine;

public class GameController : MonoBehaviour
{
	private static readonly Log log = Log.GetLogger("GC");

	private const string OFFLINE_SAVE = "Config/OfflineSave";

	public static GameController Instance { get; private set; }

	public ObjectMap objectMap;

	public GameState GameState { get; private set; }

	public Parameters Parameters { get { return ApplicationController.Instance.Parameters; } }

	public StashController StashController { get; private set; }

	public FoodStashController FoodStashController { get; private set; }

	public StorageController StorageController { get; private set; }

	public AvatarManager AvatarManager { get; private set; }

	public NoticeBoardController NoticeBoardController { get; private set; }

	public FreebieController FreebieController { get; private set; }

	public GuideIndicatorManager GuideIndicators { get; private set; }

	public DevConsoleController DevConsoleController { get; private set; }

	public bool IsSavegameLoaded { get; set; }

	private IDisposable _savegameLoaded;

	void Awake()
	{
		Instance = this;
		objectMap = GetComponent<ObjectMap>();
		StashController = new StashController();
		FoodStashController = new FoodStashController();
		StorageController = new StorageController();
		GameState = new GameState();
		NoticeBoardController = new NoticeBoardController();
		FreebieController = new FreebieController();
		DevConsoleController = new DevConsoleController();
		AvatarManager = GetComponent<AvatarManager>();
		GuideIndicators = GetComponent<GuideIndicatorManager>();
	}

	void Start()
	{
		AvatarManager.Init();
		NoticeBoardController.Init();

		JSONObject save = OnlineGameBridge.Instance.GetSave();
		EventManager.EventBus.Publish(new OnlineSavegameReceived(save));
		TutorialController.Instance.OldSaveGameExists = save.HasField("user");
		if (save.HasField("user"))
		{
			log.D("Save received.");
			NoticeBoardController.SaveGameReceived(save);
			_savegameLoaded = EventManager.EventBus.Receive<SavegameLoaded>().Take(1).Subscribe(_ =>
			{
				NoticeBoardController.SaveGameLoaded();
				StartFreebieEvent();
			});
			GameState.OnSaveGameReceived(save);
		}
		else
		{
			log.D("No save: loading the offline layout.");
			JSONObject offline = new JSONObject(NanoResources.Load<TextAsset>(OFFLINE_SAVE).text);
			GameState.LoadOfflineSaveGame(offline);
			GameState.LoadInitialCurrencies(offline.GetIntField("hard", 0), offline.GetIntField("soft", 0), offline.GetIntField("exp", 0));
			OrdersController.Instance.RefreshBuckets(PlayerState.Instance.Stats.Level);
			MenuController.Instance.HideSplashScreen();
			StartFreebieEvent();
		}
		HudMenu.Create().Open();
	}

	/// <summary>
	/// Reads the free-gift profiles and starts the last one once the player's achievements are in.
	/// </summary>
	private void StartFreebieEvent()
	{
		if (FreebieController.FreebieEventsExist)
		{
			FreebieController.LoadState();
		}
	}

	void OnDestroy()
	{
		if (_savegameLoaded != null)
		{
			_savegameLoaded.Dispose();
		}
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
