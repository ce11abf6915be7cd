/*
 * Counts how often quest help has been used for a few kinds of quest objective, with a cap for
 * each. Entries are built at Awake with a LessThan limit and a count restored from PlayerPrefs;
 * entries already at their limit are dropped. When an objective event or a skip arrives,
 * GetGuideDataForObjective converts the objective and picks a matching entry still under its
 * limit. HandleEvent then increments that entry's count, saves it and removes the entry once the
 * limit is reached. GetGuideDataForObjective can also be called directly to query an objective.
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

public class QuestGuideManager : SubscribingMonoBehaviour
{
    private Log _log = Log.GetLogger("QGM", new Color(0.66f, 0.63f, 1f));

	/// <summary>
	/// The prefix differs from GIND_, so quest counts never share keys with indicator counts.
	/// </summary>
	private const string PP_KEY_FORMAT = "QG_[{0}|{1}|{2}]";

	[SerializeField]
	private List<GuideIndicatorEventData> _eventList;

	private List<string> _potentialPlayerPrefKeys;

	void Awake()
	{
		Init();
	}

    /// <summary>
    /// Objective subscriptions are made on enable, after Awake has built the entries.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        SubscribeEvents();
    }

    public void Init()
	{
		_potentialPlayerPrefKeys = new List<string>();

		_eventList = new List<GuideIndicatorEventData>();

		// Entries and their saved counts load here, before any save event arrives.
		SetupData();

		this.subscribe<SavegameLoaded>(EventBus.Receive<SavegameLoaded>(), HandleSavegameLoaded);
	}

	private void HandleSavegameLoaded(SavegameLoaded savegameLoaded)
	{
		UpdateState();
	}

	private void SubscribeEvents()
	{
        this.subscribe<Objective>(EventBus.Receive<Objective>(), HandleEvent);
        this.subscribe<QuestObjectiveSkipped>(EventBus.Receive<QuestObjectiveSkipped>(), HandleObjectiveSkipped);
	}
	
	/// <summary>
	/// Each entry holds an event type, a LessThan limit, a target id and target info. Example:
	/// BuyItem with limit 2 and info ApplianceProfile offers help for the first two appliance
	/// purchases; the ExpandArea entries match only target ids 71006 and 71005.
	/// </summary>
	public void SetupData()
	{
		// Upgrade/Get new appliance
		AddData(new GuideIndicatorEventData(GameEventType.BuyItem, 2, TutorialTriggers.QuantifierRelation.LessThan, 0, typeof(ApplianceProfile).Name));
		// Expand Market
        AddData(new GuideIndicatorEventData(GameEventType.ExpandArea, 1, TutorialTriggers.QuantifierRelation.LessThan, 71006, string.Empty));
		// Expand Patio
        AddData(new GuideIndicatorEventData(GameEventType.ExpandArea, 1, TutorialTriggers.QuantifierRelation.LessThan, 71005, string.Empty));
		// Get new Tables/Table Top
		AddData(new GuideIndicatorEventData(GameEventType.BuyItem, 1, TutorialTriggers.QuantifierRelation.LessThan, 0, ShopMenu.Category.TableSets.ToString()));
		// Upgrade Production Trees
        AddData(new GuideIndicatorEventData(GameEventType.IngredientCollected, 2, TutorialTriggers.QuantifierRelation.LessThan, 0, typeof(ProductionTreeProfile).Name));
	}

	public void AddData(GuideIndicatorEventData data)
	{
		_log.D("ADD DATA: {0}", data);

		_eventList.Add(data);
        _potentialPlayerPrefKeys.Add(PPK(data.EventType, data.TargetId, data.TargetInfo));

		// A missing key gives 0, which is under every limit here.
		data.CurrentQuantity = FetchSavedData(data.EventType, data.TargetId, data.TargetInfo);

		// The count has already reached the limit, so the entry is not kept.
		if(!data.RequirementsMet)
		{
			_log.D("\tAlready done. Remove from list..");
			_eventList.Remove(data);
		}
	}

	private void UpdateState()
	{
	}

	private void HandleObjectiveSkipped(QuestObjectiveSkipped @event)
	{
		// A skipped objective is counted the same as a completed one.
		HandleEvent(@event.QuestObjective);
	}

	private void HandleEvent(Objective objective)
	{
        QuestObjective qObjective = objective as QuestObjective;

        // Objectives that are not QuestObjective instances are ignored.
        if(qObjective == null)
        {
            return;
        }

        var data = GetGuideDataForObjective(qObjective);
        
        if(data == null)
        {
            return;
        }
			
        // The entry from _eventList, not the converted objective, holds the persisted count.
        var trackedEvent = data.ConvertedEvent;

        _log.D("Handle event. Current Qty:{0}", trackedEvent.CurrentQuantity);
        trackedEvent.CurrentQuantity ++;

        _log.D("Handle event. New Qty:{0}", trackedEvent.CurrentQuantity);

        SyncEventData(trackedEvent.EventType, trackedEvent.CurrentQuantity, trackedEvent.TargetId, trackedEvent.TargetInfo);

        _log.D("Handle event {0}", objective.Type);

        // With LessThan 2, the count goes from 0 to 1 and the entry stays, then from 1 to 2 and
        // the entry is removed.
        if(!trackedEvent.RequirementsMet)
        {
            _eventList.Remove(trackedEvent);
            _log.D("\tRequirement met");
        }
	}

    /// <summary>
    /// Scans every entry and keeps the last match, not the first; returns null when nothing
    /// matches.
    /// </summary>
    public QuestGuideData GetGuideDataForObjective(QuestObjective objective)
    {
        QuestGuideData retVal = null;

        GuideIndicatorEventData eventFromObjective = ConvertObjectiveToEventData(objective);

        for(int i = 0; i < _eventList.Count; i ++)
        {
            GuideIndicatorEventData potentialEvent = _eventList[i];

            if(eventFromObjective.EventType != potentialEvent.EventType)
            {
                continue;
            }

            bool targetDataMatches = CompareTargetData(potentialEvent.TargetId, eventFromObjective.TargetId, 
                potentialEvent.TargetInfo, eventFromObjective.TargetInfo);

            // Add extra check for max stash production check.
            if( potentialEvent.EventType == GameEventType.IngredientCollected 
                && potentialEvent.TargetInfo == typeof(ProductionTreeProfile).Name)
            {
                // For the production-tree entry, the objective's TargetId is read as a product id.
                // If the building that makes it sits in a locked area, the entry is skipped even
                // when the target matches.
                var gameProfile = ApplicationController.Instance.GameProfile;
                var productProfile = gameProfile.GetProfile<ProductProfile>(eventFromObjective.TargetId);
                if(productProfile != null)
                {
                    var searchedMObj = GameState.Instance.TileMapState.GetAllMapObjects<IngredientProductionBuildingState>()
                        .FirstOrDefault(x => x.Profile.ProfileId == productProfile.ApplianceId);

                    if(searchedMObj != null)
                    {
                        var mapPos = searchedMObj.GetMapPosition();
                        bool inLockedArea = AreaManager.Instance.IsTileInLockedArea((int)mapPos.x, (int)mapPos.y);
                        if(inLockedArea)
                        {
                            _log.D("Appliance is in locked area. Skipping..");
                            continue;
                        }
                    }
                    
                }
            }

            if(!targetDataMatches)
            {
                continue;
            }

            // Entries already at their limit are passed over.
            if(!potentialEvent.RequirementsMet)
            {
                continue;
            }

            retVal = new QuestGuideData();
            retVal.EventType = objective.Type;
            retVal.EventData = eventFromObjective;
            retVal.ConvertedEvent = potentialEvent;
        }

        _log.D("GET GUIDE FOR Q.OBJECTIVE: {0} => {1}", objective, retVal);

        return retVal;
    }

    /// <summary>
    /// The converted data carries the objective's required count with Equals; only its type, id and
    /// info take part in matching.
    /// </summary>
    private GuideIndicatorEventData ConvertObjectiveToEventData(QuestObjective objective)
    {
        var eventType = objective.Type;
        var targetId = objective.TargetId;
        var targetInfo = objective.TargetInfo;

        // Objectives name the table category "TableSet" while the entry stores
        // ShopMenu.Category.TableSets as a string, so the info is rewritten so the two compare
        // equal.
        if(targetInfo == "TableSet")
        {
            targetInfo = ShopMenu.Category.TableSets.ToString();
        }
        
        var requiredQty = objective.RequiredCount;

        return new GuideIndicatorEventData(eventType, requiredQty, TutorialTriggers.QuantifierRelation.Equals, 
            targetId, targetInfo);
    }
        
    /// <summary>
    /// Tries an exact match of id and info first. Otherwise, when the info names a profile type,
    /// the class of the objective target's profile is compared by name, ignoring case; for a
    /// product, its appliance's profile class is compared instead. Example: info
    /// ProductionTreeProfile matches an objective on a product whose ApplianceId belongs to a
    /// ProductionTreeProfile.
    /// </summary>
    private bool CompareTargetData(int eventTargetId, int objectiveTargetId, string eventTargetInfo, string objectiveTargetInfo)
    {
        if(eventTargetId == objectiveTargetId && eventTargetInfo == objectiveTargetInfo)
        {
            return true;
        }

        // Check per profile types
        if(eventTargetInfo.ToLower().Contains("profile"))
        {
            bool eventTargetIdIsProfile = CheckProfileCategory(objectiveTargetId, eventTargetInfo);
            if(eventTargetIdIsProfile)
            {
                return true;
            }

            var gameProfile = ApplicationController.Instance.GameProfile;

            var profile = gameProfile.GetProfileWithId(objectiveTargetId);
            bool isProduct = profile is ProductProfile;
            _log.D("ObjectiveTargetId:{0} is{1} ProductProfile", objectiveTargetId, (isProduct ? string.Empty : "n't"));

            if(profile is ProductProfile)
            {
                int applianceId = ((ProductProfile)profile).ApplianceId;

                bool applianceIsProfile = CheckProfileCategory(applianceId, eventTargetInfo);

                if(applianceIsProfile)
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Compares the exact runtime class name, so a subclass of the named type does not match; an
    /// unknown id gives false.
    /// </summary>
    private bool CheckProfileCategory(int profileId, string profileCategoryName)
    {
        var gameProfile = ApplicationController.Instance.GameProfile;

        var profile = gameProfile.GetProfileWithId(profileId);

        if(profile == null)
        {
            return false;
        }

        string profileCategory = profile.GetType().Name.ToLower();
        string categoryName = profileCategoryName.ToLower();

        bool profileCategoryMatch = profileCategory == categoryName;

        _log.D("Check profile category {0} -> {1} => {2}", profileId, profileCategoryName, profileCategoryMatch);

        return profileCategoryMatch;
    }

	// PLAYER PREF STUFF
	#region PlayerPrefs Handling

	private int FetchSavedData(GameEventType eventType, int targetId = 0, string targetInfo = "")
	{
		string key = PPK(eventType, targetId, targetInfo);

		int quantity = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : 0;

		_log.D("FETCH: {0} => {1}", key, quantity);

		return quantity;
	}

	private void SyncEventData(GameEventType eventType, int quantity, int targetId = 0, string targetInfo = "")
	{
		string key = PPK(eventType, targetId, targetInfo);

		_log.D("SYNC: {0} => {1}", key, quantity);

		PlayerPrefs.SetInt(key, quantity);
		// Saved on every increment.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Editor action that deletes every key AddData read, including keys of entries dropped at
	/// load.
	/// </summary>
	[ContextMenu("CLEAR PP")]
	public void ClearEventData()
	{
		_potentialPlayerPrefKeys.ForEach(PlayerPrefs.DeleteKey);
	}

	private string PPK(GameEventType eventType, int targetId = 0, string targetInfo = "")
	{
		return string.Format(PP_KEY_FORMAT, eventType, targetId, targetInfo);
	}

	#endregion
}

/// <summary>
/// Result of one lookup: the objective's type, the objective converted to event data, and the
/// tracked entry whose count HandleEvent advances.
/// </summary>
public class QuestGuideData
{
    public GameEventType EventType;
    public GuideIndicatorEventData EventData;

    public GuideIndicatorEventData ConvertedEvent;
}
