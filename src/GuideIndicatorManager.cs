/*
 * Shows floating hint markers over map objects. Each GuideIndicatorData pairs a start and an end
 * GuideIndicatorEventData, and its marker is visible while the start condition holds and the end
 * condition does not. After a savegame loads, the manager builds the definitions, restores each
 * condition's count from PlayerPrefs, subscribes to game events, replays the current level and
 * shows any marker already due. Each incoming event is mapped to a GameEventType and counted on
 * every matching condition. The new count is saved at once, and the owning definitions are
 * re-checked so their markers are created or destroyed.
 */
using Cheftown2;
using static EventManager;
using MsgPack.Serialization.CollectionSerializers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

public class GuideIndicatorManager : SubscribingMonoBehaviour
{ 
	private Log _log = Log.GetLogger("GIM", Color.magenta);


	/// <summary>
	/// Key for one persisted count, built from event type, target id and target info; the avatar
	/// item end condition becomes GIND_[MapObjectTapped|15001|]. Conditions with the same triple
	/// share one stored count.
	/// </summary>
	private const string PP_KEY_FORMAT = "GIND_[{0}|{1}|{2}]";

	/// <summary>
	/// Marker shell instantiated for each shown indicator. It must carry FollowGlobalPosition and
	/// an ObjectMap whose "Root" entry has a CanvasGroup and, for tappable markers, a Button.
	/// </summary>
	[SerializeField]
	private GameObject _indicatorPrefab;


	/// <summary>
	/// Live markers keyed by their definition. The presence of a key is what stops a definition
	/// from showing a second marker.
	/// </summary>
	private Dictionary<GuideIndicatorData, GameObject> _indicatorObjects;
	/// <summary>
	/// Definitions not yet finished, scanned by UpdateState; definitions already complete at load
	/// never enter.
	/// </summary>
	private List<GuideIndicatorData> _allIndicatorData;
	/// <summary>
	/// Definitions indexed by the event type of their start condition, so an event re-checks only
	/// the definitions it can affect.
	/// </summary>
	private Dictionary<GameEventType, List<GuideIndicatorData>> _indicatorsByStartEvent;
	private Dictionary<GameEventType, List<GuideIndicatorData>> _indicatorsByEndEvent;

	/// <summary>
	/// Every start and end condition of the registered definitions; HandleEvent searches it to
	/// decide which counts an event advances. Init replaces any contents set in the inspector.
	/// </summary>
	[SerializeField]
	private List<GuideIndicatorEventData> _eventList;

	/// <summary>
	/// Every key AddData has read, including keys of definitions dropped as finished, so
	/// ClearEventData can delete all of them.
	/// </summary>
	private List<string> _potentialPlayerPrefKeys;

	/// <summary>
	/// Set once the definitions and event subscriptions exist, so a later save load in the same
	/// session does not add them again.
	/// </summary>
	private bool _isSetUp;

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// Only creates containers and subscribes to the save event; definitions are built in
	/// HandleSavegameLoaded, after the save is loaded.
	/// </summary>
	public void Init()
	{
		_potentialPlayerPrefKeys = new List<string>();

		_allIndicatorData = new List<GuideIndicatorData>();

		_indicatorsByStartEvent = new Dictionary<GameEventType, List<GuideIndicatorData>>();
		_indicatorsByEndEvent	= new Dictionary<GameEventType, List<GuideIndicatorData>>();

		_eventList = new List<GuideIndicatorEventData>();

		_indicatorObjects 	= new Dictionary<GuideIndicatorData, GameObject>();

		this.subscribe<SavegameLoaded>(EventBus.Receive<SavegameLoaded>(), HandleSavegameLoaded);
	}

	private void HandleSavegameLoaded(SavegameLoaded savegameLoaded)
	{
		// While visiting, nothing is set up, so no definitions or event subscriptions exist.
		if(VisitController.Instance.IsInVisit)
		{
			return;
		}

		// Order matters: definitions must exist before the replayed level event is counted, and
		// counts must be restored before UpdateState compares them.
		if(!_isSetUp)
		{
			SetupData();
			SubscribeEvents();
			_isSetUp = true;
		}

		// Replays the current level as a level-up, so a level-gated marker appears at load without
		// waiting for the next level.
		HandleEvent(new PlayerLevelUp(GameState.Instance.PlayerState.Stats.Level));

		// Shows markers already due from saved counts, e.g. a collection counted in an earlier
		// session whose object was never tapped.
		UpdateState();
	}

	private void SubscribeEvents()
	{
		// Registered before the visit check, so markers are removed whenever a visit starts.
		this.subscribe<VisitStarting>(EventBus.Receive<VisitStarting>(), _ =>
		{
			HideAllIndicators();
		});

		if(VisitController.Instance.IsInVisit)
		{
			return;
		}

		this.subscribe<PlayerLevelUp>(EventBus.Receive<PlayerLevelUp>(), HandleEvent);

		this.subscribe<MapObjectTapped>(EventBus.Receive<MapObjectTapped>(), HandleEvent);
		this.subscribe<MenuOpened>(EventBus.Receive<MenuOpened>(), HandleEvent);
		this.subscribe<IngredientCollected>(EventBus.Receive<IngredientCollected>(), HandleEvent);
		this.subscribe<CollectableCollected>(EventBus.Receive<CollectableCollected>(), HandleEvent);
		this.subscribe<CollectableSkipped>(EventBus.Receive<CollectableSkipped>(), HandleEvent);
		this.subscribe<FoodCollected>(EventBus.Receive<FoodCollected>(), HandleEvent);
		this.subscribe<FoodSkipped>(EventBus.Receive<FoodSkipped>(), HandleEvent);
	}
	

	/// <summary>
	/// The first definition sets its start count from the event's ProfileId and needs it to reach
	/// AvatarItemIndicatorLevel; it then waits for a tap on map object 15001, and only its marker
	/// is tappable. The other two use the default threshold of 1, so the first ingredient or food
	/// collection shows a marker on 43001 or 42005 until that object is tapped.
	/// </summary>
	public void SetupData()
	{
		int avatarItemIndicatorLevel = ApplicationController.Instance.Parameters.AvatarItemIndicatorLevel;

		AddData(new GuideIndicatorData(GameEventType.LeveledUp, GameEventType.MapObjectTapped, 15001)
			.SetStartQuantity(avatarItemIndicatorLevel)
			.UseStartTargetIdAsQuantity()
			.SetEndFilter(15001)
			.EnableTap()
			.SetIcon("AvatarItem"));

		AddData(new GuideIndicatorData(GameEventType.IngredientCollected, GameEventType.MapObjectTapped, 43001)
			.SetEndFilter(43001)
			.SetIcon("StashChanged"));

		AddData(new GuideIndicatorData(GameEventType.FoodCollected, GameEventType.MapObjectTapped, 42005)
			.SetEndFilter(42005)
			.SetIcon("StashChanged"));
	}

	public void AddData(GuideIndicatorData data)
	{
		_log.D("ADD DATA: {0}", data);

		// Counts are restored first, so a definition whose start and end already hold is dropped
		// without being indexed; its keys are still recorded for clearing.
		data.Start.CurrentQuantity = FetchSavedData(data.Start.EventType, data.Start.TargetId, data.Start.TargetInfo);
		data.End.CurrentQuantity = FetchSavedData(data.End.EventType, data.End.TargetId, data.End.TargetInfo);

		_potentialPlayerPrefKeys.Add(PlayerPrefsKey(data.Start.EventType, data.Start.TargetId, data.Start.TargetInfo));
		_potentialPlayerPrefKeys.Add(PlayerPrefsKey(data.End.EventType, data.End.TargetId, data.End.TargetInfo));

		if(data.Start.RequirementsMet && data.End.RequirementsMet)
		{
			return;
		}

		// GuideIndicatorData defines no Equals, so Contains compares references and only rejects
		// the same instance added twice.
		if(!_allIndicatorData.Contains(data))
		{
			_allIndicatorData.Add(data);
		}

		var startEventType = data.Start.EventType;

		if(!_indicatorsByStartEvent.ContainsKey(startEventType))
		{
			_indicatorsByStartEvent[startEventType] = new List<GuideIndicatorData>();
		}

		_indicatorsByStartEvent[startEventType].Add(data);

		// Conditions are added even when another condition has the same key; each instance keeps
		// its own count in memory.
		_eventList.Add(data.Start);

		_log.D("\tStartEvent: {0}", data.Start);

		var endEventType = data.End.EventType;

		if(!_indicatorsByEndEvent.ContainsKey(endEventType))
		{
			_indicatorsByEndEvent[endEventType] = new List<GuideIndicatorData>();
		}

		_indicatorsByEndEvent[endEventType].Add(data);

		_eventList.Add(data.End);

		_log.D("\tEndEvent: {0}", data.End);
	}

	/// <summary>
	/// Shows every pending definition whose start holds, whose end does not, and which has no live
	/// marker yet.
	/// </summary>
	private void UpdateState()
	{
		for(int i = 0; i < _allIndicatorData.Count; i ++)
		{
			var dataOption = _allIndicatorData[i];
			var dataOptionStart = dataOption.Start;
			var dataOptionEnd = dataOption.End;

			if( dataOptionStart.RequirementsMet 
                && !dataOptionEnd.RequirementsMet
                && !_indicatorObjects.ContainsKey(dataOption))
			{
				ShowIndicator(dataOption);
			}
		}
	}

	/// <summary>
	/// Example: tapping object 43001 maps to MapObjectTapped; only the end condition filtered on
	/// 43001 passes CheckFilter, its count goes from 0 to 1 and meets the default &gt;=1, and
	/// HandleEndEvent hides that marker.
	/// </summary>
	private void HandleEvent(BaseGameEvent @event)
	{
		_log.D("HANDLE EVENT: {0}", @event);

		GameEventType eventType = GetEventType(@event.GetType());


		// ToList snapshots the matches before any count changes.
		var conditions = _eventList
            .Where(x => x.EventType == eventType && x.CheckFilter(@event))
            .ToList();


		for(int i = 0; i < conditions.Count; i ++)
		{
			var condition = conditions[i];

			int oldEventQuantity = condition.CurrentQuantity;

			// For a level-gated start, the count is overwritten with the event's ProfileId instead
			// of accumulated, so it holds a value rather than a number of events.
			if(condition.TargetIdIsQuantity)
			{
				condition.CurrentQuantity = @event.ProfileId;
			}
			else
			{
				condition.CurrentQuantity ++;
			}

			_log.D("\tmEvent: {0} oldQTy:{1}", condition, oldEventQuantity);

			// Written and saved on every change.
			SyncEventData(condition.EventType, condition.CurrentQuantity, condition.TargetId, condition.TargetInfo);

			// Both handlers run for every matched condition; each acts only on definitions whose
			// own Start or End is this exact instance.
			HandleStartEvent(condition);
			HandleEndEvent(condition);
		}
	}

	private void HandleStartEvent(GuideIndicatorEventData @event)
	{
		if(!_indicatorsByStartEvent.ContainsKey(@event.EventType))
		{
			return;
		}

        // Reference comparison on Start selects the owning definitions; the show test mirrors
        // UpdateState.
        GuideIndicatorData[] dataArray = _indicatorsByStartEvent[@event.EventType]
                .Where(x => x.Start == @event)
                .ToArray();

		for(int i = 0; i < dataArray.Length; i ++)
		{
			var data = dataArray[i];

			if( data.Start.RequirementsMet 
                && !data.End.RequirementsMet
                && !_indicatorObjects.ContainsKey(data))
			{
				ShowIndicator(data);
			}
		}
	}

	/// <summary>
	/// A marker is removed only when both conditions hold. An end condition met before the start
	/// leaves nothing to hide, and it also keeps the marker from ever being shown.
	/// </summary>
	private void HandleEndEvent(GuideIndicatorEventData @event)
	{
		if(!_indicatorsByEndEvent.ContainsKey(@event.EventType))
		{
			return;
		}

		_log.D("HANDLE END EVENT: {0}", @event);

        GuideIndicatorData[] dataArray = _indicatorsByEndEvent[@event.EventType]
                .Where(x => x.End == @event)
                .ToArray();

		for(int i = 0; i < dataArray.Length; i ++)
		{
			var data = dataArray[i];

			_log.D("\tMatching data: {0}", data);

			if(data.Start.RequirementsMet && data.End.RequirementsMet)
			{
				HideIndicator(data);
			}
		}
	}

	public void ShowIndicator(GuideIndicatorData indicatorData)
	{
		// If no map object carries IndicatorTargetId, the method returns without recording
		// anything, so a later start event or load can try again.
		var targetObj = GetTargetMapObject(indicatorData.IndicatorTargetId);

		_log.D("SHOW INDICATOR @ {0} => {1}", indicatorData.IndicatorTargetId, targetObj);

		if(targetObj == null)
		{
			return;
		}

		var indicatorObj = Instantiate(_indicatorPrefab);
		// Attached to the Reactions canvas layer; FollowGlobalPosition keeps it over the target's
		// transform, with offset scale bounds Min 1.5 and Max 0.5 tied to camera zoom.
		MenuController.Instance.AttachToCanvas(indicatorObj, CanvasLayer.Reactions);

		var follow = indicatorObj.GetComponent<FollowGlobalPosition>();
		follow.Target = targetObj.transform;
		follow.ScaleOffsetWithCameraZoom = true;
		follow.OffsetScaleMin = 1.5f;
		follow.OffsetScaleMax = 0.5f;
		follow.Active = true;

		var map = indicatorObj.GetComponent<ObjectMap>();
		var canvasGroup = map.Get<CanvasGroup>("Root");

		// Untappable markers neither block raycasts nor take input, so taps reach whatever lies
		// behind them.
		canvasGroup.blocksRaycasts = indicatorData.IndicatorTappable;
		canvasGroup.interactable = indicatorData.IndicatorTappable;
		
		// Instantiate indicator prefab.
		string prefabPath = indicatorData.IndicatorPrefabPath == null ? "Exclamation" : indicatorData.IndicatorPrefabPath;

		var buttonRoot = map.Get<Transform>("Root");
		// SetIcon("AvatarItem") loads Menus/GuideIndicators/GI_AvatarItem; a definition without an
		// icon falls back to GI_Exclamation.
		var prefabObj = Instantiate(NanoResources.Load<GameObject>(string.Format("Menus/GuideIndicators/GI_{0}", prefabPath)));
		prefabObj.transform.SetParent(buttonRoot, false);
		prefabObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		// AddButtonHandler
		var targetController = targetObj.GetComponent<MapObjectController>();
		// A tap on the marker is forwarded to the target's OnTap. Listeners are cleared first, so
		// only this target responds.
		if(targetController != null && indicatorData.IndicatorTappable)
		{
			var button = buttonRoot.GetComponent<Button>();

            button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() =>
            {
                targetController.OnTap(null, null);
            });
		}
			
		// Recorded for untappable markers too; this is the entry HideIndicator and the show checks
		// look up.
		_indicatorObjects[indicatorData] = indicatorObj;
	}

	public void HideIndicator(GuideIndicatorData indicatorData)
	{
		// The target lookup only feeds the log; removal works by definition, so a marker is
		// destroyed even when its map object is gone.
		var targetObj = GetTargetMapObject(indicatorData.IndicatorTargetId);

		_log.D("HIDE INDICATOR @ {0} => {1}", indicatorData.IndicatorTargetId, targetObj);

		if(_indicatorObjects.ContainsKey(indicatorData))
		{
			var marker = _indicatorObjects[indicatorData];
			_indicatorObjects.Remove(indicatorData);
			Destroy(marker);
		}
	}

	private void HideAllIndicators()
	{
		// Keys are copied first because HideIndicator removes entries from the dictionary being
		// walked.
		List<GuideIndicatorData> data = _indicatorObjects.Keys.ToList();

		foreach(var dataOption in data)
		{
			HideIndicator(dataOption);
		}
	}


	/// <summary>
	/// Returns the controller GameObject of the first map object whose profile id matches, or null
	/// when none does.
	/// </summary>
	private GameObject GetTargetMapObject(int targetId)
	{
		var mapObject = GameState.Instance.TileMapState.GetAllMapObjects()
			.FirstOrDefault(x => x.Profile.ProfileId == targetId);

		if(mapObject == null)
		{
			return null;
		}

		return mapObject.GetMapObjectController().gameObject;
	}

	// PLAYER PREF STUFF
	#region PlayerPrefs Handling

	private int FetchSavedData(GameEventType eventType, int targetId = 0, string targetInfo = "")
	{
		string key = PlayerPrefsKey(eventType, targetId, targetInfo);

		// A missing key reads as 0, the starting count for every condition.
		int quantity = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : 0;

		_log.D("FETCH: {0} => {1}", key, quantity);

		return quantity;
	}

	private void SyncEventData(GameEventType eventType, int quantity, int targetId = 0, string targetInfo = "")
	{
		string key = PlayerPrefsKey(eventType, targetId, targetInfo);

		_log.D("SYNC: {0} => {1}", key, quantity);

		PlayerPrefs.SetInt(key, quantity);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Editor context-menu action; it deletes only keys gathered by AddData in this session, so
	/// SetupData must have run.
	/// </summary>
	[ContextMenu("CLEAR PP")]
	public void ClearEventData()
	{
		_potentialPlayerPrefKeys.ForEach(PlayerPrefs.DeleteKey);
	}

	/// <summary>
	/// Collected and skipped variants map to the same type, so skipping an ingredient or food
	/// counts like collecting it. Any type not listed yields None.
	/// </summary>
	private GameEventType GetEventType(Type type)
	{
		GameEventType retVal = GameEventType.None;

		if(type == typeof(PlayerLevelUp))
		{
			retVal = GameEventType.LeveledUp;
		}
		else if(type == typeof(CollectableCollected))
		{
			retVal = GameEventType.IngredientCollected;
		}
		else if(type == typeof(CollectableSkipped))
		{
			retVal = GameEventType.IngredientCollected;
		}
		else if(type == typeof(FoodCollected))
		{
			retVal = GameEventType.FoodCollected;
		}
		else if(type == typeof(FoodSkipped))
		{
			retVal = GameEventType.FoodCollected;
		}
		else if(type == typeof(MenuOpened))
		{
			retVal = GameEventType.MenuOpened;
		}
		else if(type == typeof(MapObjectTapped))
		{
			retVal = GameEventType.MapObjectTapped;
		}

		return retVal;
	}

	private string PlayerPrefsKey(GameEventType eventType, int targetId = 0, string targetInfo = "")
	{
		return string.Format(PP_KEY_FORMAT, eventType, targetId, targetInfo);
	}

	#endregion
}

/// <summary>
/// One condition: the event type it listens to, an optional filter, a running count and the
/// Quantifier that tests the count. By default the test is &gt;=1, so a single matching event
/// satisfies it.
/// </summary>
[Serializable]
public class GuideIndicatorEventData
{
	public GameEventType EventType;

	public int TargetId;
	public string TargetInfo;

	public TutorialTriggers.Quantifier Evaluation;

	public int CurrentQuantity;

	/// <summary>
	/// When set, HandleEvent replaces the count with the event's ProfileId instead of adding one.
	/// </summary>
	public bool TargetIdIsQuantity { get; protected set; }

	[SerializeField]
	private bool _usingFilter;

	[SerializeField]
	private bool _usingTargetId;



	private Log _log = Log.GetLogger("GIM.E", new Color(0.85f, 0.43f, 1f));

	public GuideIndicatorEventData(GameEventType eventType, int quantity = 1, TutorialTriggers.QuantifierRelation @operator = TutorialTriggers.QuantifierRelation.GreaterThanOrEqual, int targetId = 0, string targetInfo = "")
	{
		this.EventType = eventType;
		this.Evaluation = new TutorialTriggers.Quantifier(@operator, quantity);

		this.TargetId = targetId;
		this.TargetInfo = targetInfo;
	}

	public bool RequirementsMet
	{
		get
		{
			return Evaluation.Validate(CurrentQuantity);
		}
	}

	public void EnableFilter(bool usingTargetId = true)
	{
		_usingFilter = true;
		_usingTargetId = usingTargetId;
	}

	public void UseTargetIdAsQuantity(bool use = true)
	{
		TargetIdIsQuantity = use;
	}

	/// <summary>
	/// Example: SetEndFilter(15001) lets a MapObjectTapped event pass only when its ProfileId is
	/// 15001. A targetInfo filter fails when InfoDict is null or lacks the key.
	/// </summary>
	public bool CheckFilter(BaseGameEvent @event)
	{
		if(!_usingFilter)
		{
			return true;
		}

		bool targetIdMatches = _usingTargetId && TargetId == @event.ProfileId;
		bool targetInfoMatches = !_usingTargetId && @event.InfoDict != null && @event.InfoDict.ContainsKey("targetInfo") && TargetInfo == @event.InfoDict["targetInfo"];

		bool passes = targetIdMatches || targetInfoMatches;

		_log.D("CHECK FILTER: Tid:{0} || Tinfo:{1} => {2}", targetIdMatches, targetInfoMatches, passes);

		return passes;
	}

	public override string ToString()
	{
		return string.Format("[GuideInd.EventData {0} TID:{1} TInfo:{2} ({3}{4}{5})]",
			this.EventType, this.TargetId, this.TargetInfo, this.CurrentQuantity, 
			TutorialTriggers.Quantifier.GetRelationOperator(this.Evaluation.Relation), this.Evaluation.Value);
	}
}

/// <summary>
/// Fluent definition of one marker. Each setter changes Start, End or a display option and returns
/// this so calls chain. Identity is by reference, which the manager's dictionaries rely on.
/// </summary>
public class GuideIndicatorData
{
	public string IndicatorPrefabPath { get; protected set; }
	public bool IndicatorTappable { get; protected set; }
	public int IndicatorTargetId { get; protected set; }

	public GuideIndicatorEventData Start;
	private bool _usingStartEventFilter;
	private bool _usingStartTargetId;

	public GuideIndicatorEventData End;
	private bool _usingEndEventFilter;
	private bool _usingEndTargetId;


	/// <summary>
	/// Both conditions start at &gt;=1 with no filter; the marker is untappable and has no icon
	/// until the setters change that.
	/// </summary>
	public GuideIndicatorData(GameEventType startEventType, GameEventType endEventType, int indicatorTargetId, string indicatorPrefabPath = null)
	{
		this.Start = new GuideIndicatorEventData(startEventType);
		this.End = new GuideIndicatorEventData(endEventType);

		this.IndicatorPrefabPath = indicatorPrefabPath;
		this.IndicatorTappable = false;
		this.IndicatorTargetId = indicatorTargetId;
	}

	#region Start Event

	public GuideIndicatorData SetStartQuantity(int quantity, TutorialTriggers.QuantifierRelation @operator = TutorialTriggers.QuantifierRelation.GreaterThanOrEqual)
	{
		// Replaces the whole Quantifier, so the relation and the value are always set together.
		this.Start.Evaluation = new TutorialTriggers.Quantifier(@operator, quantity);

		return this;
	}

	public GuideIndicatorData SetEndQuantity(int quantity, TutorialTriggers.QuantifierRelation @operator = TutorialTriggers.QuantifierRelation.GreaterThanOrEqual)
	{
		this.End.Evaluation = new TutorialTriggers.Quantifier(@operator, quantity);

		return this;
	}

	public GuideIndicatorData UseStartTargetIdAsQuantity()
	{
		this.Start.UseTargetIdAsQuantity();
		return this;
	}

	public GuideIndicatorData UseEndTargetIdAsQuantity()
	{
		this.End.UseTargetIdAsQuantity();
		return this;
	}

	/// <summary>
	/// The int overloads filter by ProfileId and the string overloads by InfoDict targetInfo. Each
	/// one also sets TargetId or TargetInfo, which become part of the PlayerPrefs key.
	/// </summary>
	public GuideIndicatorData SetStartFilter(int targetId)
	{
		this.Start.TargetId = targetId;
		this.Start.EnableFilter(true);

		return this;
	}

	public GuideIndicatorData SetStartFilter(string targetInfo)
	{
		this.Start.TargetInfo = targetInfo;
		this.Start.EnableFilter(false);

		return this;
	}

	#endregion

	#region End Event
	public GuideIndicatorData SetEndFilter(int targetId)
	{
		this.End.TargetId = targetId;
		this.End.EnableFilter(true);

		return this;
	}

	public GuideIndicatorData SetEndFilter(string targetInfo)
	{
		this.End.TargetInfo = targetInfo;
		this.End.EnableFilter(false);

		return this;
	}
	#endregion


	public GuideIndicatorData EnableTap()
	{
		this.IndicatorTappable = true;
		return this;
	}

	public GuideIndicatorData DisableTap()
	{
		this.IndicatorTappable = false;
		return this;
	}

	public GuideIndicatorData SetIcon(string prefabName)
	{
		this.IndicatorPrefabPath = prefabName;
		return this;
	}

	public override string ToString()
	{
		return string.Format("[GuideIndicatorData tID:{0} S:{1} E:{2}]", 
			this.IndicatorTargetId, this.Start.EventType, this.End.EventType);
	}
}
