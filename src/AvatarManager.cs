/*
 * Keeps the player's avatar look in step across the saved state, the avatar drawn on the map and
 * the chooser's preview, and tracks which parts, skins and dyes are still locked behind
 * objectives. Init must run first: it builds the preview camera, texture combiner and thumbnail
 * makers, then, outside a visit, listens for save loads, map objects and objective progress. A
 * save load builds one lock state per objective-gated profile, subscribes an OtherUnlockObjective
 * for each one still locked, and may schedule the chooser popup. Objective events come back
 * through UpdateAvatarComponentLockState, which moves a profile into the unlocked list once every
 * remaining count reaches zero.
 */
using UnityEngine;
using Cheftown2;
using System.Collections.Generic;
using System.Linq;
using System;

public class AvatarManager : SubscribingMonoBehaviour
{
	// CHEF CREATE
	[SerializeField]
	private GameObject _avatarCameraPrefab;
	/// <summary>
	/// Both are filled by CreateAvatarCamera from the instantiated camera prefab;
	/// SetAvatarMenuAppearance assumes Init has already run.
	/// </summary>
	private ObjectMap _avatarCameraObjMap;
	private SpineAvatar _avatarCameraSpine;
	
	/// <summary>
	/// Key under which the camera prefab's ObjectMap holds the preview SpineAvatar.
	/// </summary>
	private const string OMK_AV_CAM_SPINE = "SpineObject";
	
	[SerializeField]
	private SpineAvatar _avatarOnMap;
	
	/// <summary>
	/// Profile id of the map object that shows the player's avatar; RetrieveMapObjectReference and
	/// HandleMapObjectAdded both match on it.
	/// </summary>
	private const int AVATAR_ITEM_PROFILE_ID = 15001;
	
	
	[SerializeField]
	private GameObject _textureCombinerPrefab;
	private AvatarTextureCombine _textureCombiner;
	
	
	[SerializeField]
	private GameObject _hairThumbnailGenPrefab;
	private AvatarThumbnailGenerator _hairThumbGenerator;
	
	[SerializeField]
	private GameObject _eyesThumbnailGenPrefab;
	private AvatarThumbnailGenerator _eyesThumbGenerator;
	
	[SerializeField]
	private GameObject _outfitThumbnailGenPrefab;
	private AvatarThumbnailGenerator _outfitThumbGenerator;
	
	[SerializeField]
	private GameObject _skinThumbnailGenPrefab;
	private AvatarThumbnailGenerator _skinThumbGenerator;
	
	[SerializeField]
	private GameObject _dyeThumbnailGenPrefab;
	private AvatarThumbnailGenerator _dyeThumbGenerator;
	
	
	/// <summary>
	/// Handle for the pending 0.3 second wait that opens the popup; OpenAvatarPopup disposes it
	/// when it fires.
	/// </summary>
	private IDisposable _delayedMenu;
	
	private ObjectiveUpdater _objectiveUpdater;
	/// <summary>
	/// Profile ids that are fully unlocked; entries are never duplicated because
	/// UnlockAvatarComponent checks Contains before adding.
	/// </summary>
	private List<int> _unlockedAvatarComponents;
	/// <summary>
	/// One lock state per objective-gated profile, keyed by profile id; a profile with no
	/// OtherUnlock objective never gets an entry.
	/// </summary>
	private Dictionary<int, AvatarComponentLockState> _lockedAvatarComponents;
	
	private Log _logger = Log.GetLogger("AvMan", new Color(0.75f, 0.3f, 0.3f));
	
	
	/// <summary>
	/// Resolved through GameController on every access rather than held in a static field.
	/// </summary>
	public static AvatarManager Instance { get { return GameController.Instance.AvatarManager; } }
	
	public AvatarTextureCombine TextureCombiner { get { return _textureCombiner; } }
	public AvatarThumbnailGenerator HairThumbnailGenerator { get { return _hairThumbGenerator; } }
	public AvatarThumbnailGenerator EyesThumbnailGenerator { get { return _eyesThumbGenerator; } }
	public AvatarThumbnailGenerator OutfitThumbnailGenerator { get { return _outfitThumbGenerator; } }
	public AvatarThumbnailGenerator SkinThumbnailGenerator { get { return _skinThumbGenerator; } }
	public AvatarThumbnailGenerator DyeThumbnailGenerator { get { return _dyeThumbGenerator; } }
	
	/// <summary>
	/// The chooser is needed whenever the stored avatar does not report itself valid, which covers
	/// a player who has never picked a look.
	/// </summary>
	public bool ShouldOpenAvatarPopup { get { return !PlayerState.Instance.Avatar.IsValid; } }

	public List<int> UnlockedAvatarComponents { get { return _unlockedAvatarComponents; } set { _unlockedAvatarComponents = value; } }
	public Dictionary<int, AvatarComponentLockState> LockedAvatarComponents { get { return _lockedAvatarComponents; } set { _lockedAvatarComponents = value; } }
	
	
	
	/// <summary>
	/// Both collections are recreated here, so any lock progress held before Init is dropped. The
	/// builders run even during a visit, so the preview and thumbnails are always available, but
	/// event listening is skipped there.
	/// </summary>
	public void Init()
	{
		UnlockedAvatarComponents = new List<int>();
		LockedAvatarComponents = new Dictionary<int, AvatarComponentLockState>();

		CreateAvatarCamera();
		CreateTextureCombiner();
		CreateThumbnailGenerators();
		ClearThumbnailCacheFromDisk();
		
		if (VisitController.Instance.IsInVisit) return;
		
		var saveGameHandler = subscribe<SavegameLoaded>(EventManager.EventBus.Receive<SavegameLoaded>(), HandleSavegameLoaded);
		var mapObjectHandler = subscribe<TileMapObjectAdded>(EventManager.EventBus.Receive<TileMapObjectAdded>(), HandleMapObjectAdded);
		var unlockObjectiveHandler = subscribe<OtherUnlockObjectiveUpdated>(EventManager.EventBus.Receive<OtherUnlockObjectiveUpdated>(), HandleUnlockUpdated);
		var unlockObjectiveCompleteHandler = subscribe<OtherUnlockObjectiveCompleted>(EventManager.EventBus.Receive<OtherUnlockObjectiveCompleted>(), HandleUnlock);
		// A visit that starts after Init disposes the four handlers, so save loads and objective
		// progress in the visited town cannot touch this player's lock states.
		subscribe<VisitStarting>(EventManager.EventBus.Receive<VisitStarting>(), (_) => {
			_logger.D("Entering visit. Unsubscribing from usual events.");
			saveGameHandler.Dispose();
			mapObjectHandler.Dispose();
			unlockObjectiveHandler.Dispose();
			unlockObjectiveCompleteHandler.Dispose();
		});
		
		_logger.D("Initialized.");
	}
	
	
	/// <summary>
	/// Must run after the lock states exist, because each Subscribe method reads GetLockState to
	/// resume progress and mark the objective started.
	/// </summary>
	private void SetupObjectiveUpdater()
	{
		_objectiveUpdater = GetComponent<ObjectiveUpdater>();
		if (_objectiveUpdater == null) _objectiveUpdater = gameObject.AddComponent<ObjectiveUpdater>();
		
		SubscribeAvatarParts();
		SubscribeAvatarSkins();
		SubscribeDyes();
	}
	
	
	/// <summary>
	/// For each part with an unlock objective that is not yet unlocked, builds an
	/// OtherUnlockObjective at index 0 and hands it to the objective updater. Resumed progress is
	/// Quantity minus the stored remaining count: Quantity 10 with 4 remaining starts the objective
	/// at 6.
	/// </summary>
	private void SubscribeAvatarParts()
	{
		GameProfile gp = ApplicationController.Instance.GameProfile;
		
		List<AvatarPartProfile> avatarParts = gp.GetAllProfiles<AvatarPartProfile>();
		for (int i = 0; i < avatarParts.Count; i++)
		{
			AvatarPartProfile part = avatarParts[i];
			if (part.OtherUnlock == null) continue;
			if (part.OtherUnlock.Objective == null) continue;
			
			if (IsAvatarComponentUnlocked(part.ProfileId)) continue;
			
			var lockState = GetLockState(part.ProfileId);
			
			ObjectiveProfile objProf = part.OtherUnlock.Objective;
			OtherUnlockObjective objective = new OtherUnlockObjective(objProf, part.ProfileId, 0, lockState != null ? objProf.Quantity - lockState.RemainingCounts[0] : 0);
			
			_logger.D("SUBSCRIBE {0} for objective update {1}", part.ProfileId, objective);
			
			// The started event goes out only once per lock state; the flag stays set, so a later
			// save load subscribes again without a repeated start event.
			if (lockState != null && !lockState.QuestlikeStarted)
			{
				EventManager.EventBus.Publish(new OtherUnlockObjectiveStarted(objective));
				lockState.QuestlikeStarted = true;
			}
			
			_objectiveUpdater.SubscribeObjectiveForUpdate(objective, true);
		}
	}
	
	
	/// <summary>
	/// Same flow as SubscribeAvatarParts, applied to skin profiles.
	/// </summary>
	private void SubscribeAvatarSkins()
	{
		GameProfile gp = ApplicationController.Instance.GameProfile;
		
		List<AvatarSkinProfile> avatarSkins = gp.GetAllProfiles<AvatarSkinProfile>();
		for (int i = 0; i < avatarSkins.Count; i++)
		{
			AvatarSkinProfile skin = avatarSkins[i];
			if (skin.OtherUnlock == null) continue;
			if (skin.OtherUnlock.Objective == null) continue;
			
			if (IsAvatarComponentUnlocked(skin.ProfileId)) continue;
			
			var lockState = GetLockState(skin.ProfileId);
			
			ObjectiveProfile objProf = skin.OtherUnlock.Objective;
			OtherUnlockObjective objective = new OtherUnlockObjective(objProf, skin.ProfileId, 0, lockState != null ? objProf.Quantity - lockState.RemainingCounts[0] : 0);
			
			_logger.D("SUBSCRIBE {0} for objective update {1} ", skin.ProfileId, objective);
			
			if (lockState != null && !lockState.QuestlikeStarted)
			{
				EventManager.EventBus.Publish(new OtherUnlockObjectiveStarted(objective));
				lockState.QuestlikeStarted = true;
			}
			
			_objectiveUpdater.SubscribeObjectiveForUpdate(objective, true);
		}
	}
	
	
	/// <summary>
	/// Same flow as SubscribeAvatarParts, applied to dye profiles.
	/// </summary>
	private void SubscribeDyes()
	{
		GameProfile gp = ApplicationController.Instance.GameProfile;
		
		List<DyeProductProfile> dyes = gp.GetAllProfiles<DyeProductProfile>();
		for (int i = 0; i < dyes.Count; i++)
		{
			DyeProductProfile dye = dyes[i];
			if (dye.OtherUnlock == null) continue;
			if (dye.OtherUnlock.Objective == null) continue;
			
			if (IsAvatarComponentUnlocked(dye.ProfileId)) continue;
			
			var lockState = GetLockState(dye.ProfileId);
			
			ObjectiveProfile objProf = dye.OtherUnlock.Objective;
			OtherUnlockObjective objective = new OtherUnlockObjective(objProf, dye.ProfileId, 0, lockState != null ? objProf.Quantity - lockState.RemainingCounts[0] : 0);
			
			_logger.D("SUBSCRIBE {0} for objective update {1}", dye.ProfileId, objective);
			
			if (lockState != null && !lockState.QuestlikeStarted)
			{
				EventManager.EventBus.Publish(new OtherUnlockObjectiveStarted(objective));
				lockState.QuestlikeStarted = true;
			}
			
			_objectiveUpdater.SubscribeObjectiveForUpdate(objective, true);
		}
	}
	
	
	private void CreateAvatarCamera()
	{
		GameObject avatarCamera = Instantiate(_avatarCameraPrefab);
		_avatarCameraObjMap = avatarCamera.GetComponent<ObjectMap>();
		_avatarCameraSpine = _avatarCameraObjMap.Get<SpineAvatar>(OMK_AV_CAM_SPINE);
	}
	
	
	private void CreateTextureCombiner()
	{
		GameObject textureCombinerObject = Instantiate(_textureCombinerPrefab);
		_textureCombiner = textureCombinerObject.GetComponent<AvatarTextureCombine>();
	}
	
	
	/// <summary>
	/// Each of the five kinds gets its own generator instance, built from its own prefab and
	/// exposed through the matching property.
	/// </summary>
	private void CreateThumbnailGenerators()
	{
		GameObject hairThumbGeneratorObject = Instantiate(_hairThumbnailGenPrefab);
		_hairThumbGenerator = hairThumbGeneratorObject.GetComponent<AvatarThumbnailGenerator>();
		
		GameObject eyesThumbGeneratorObject = Instantiate(_eyesThumbnailGenPrefab);
		_eyesThumbGenerator = eyesThumbGeneratorObject.GetComponent<AvatarThumbnailGenerator>();
		
		GameObject outfitThumbGeneratorObject = Instantiate(_outfitThumbnailGenPrefab);
		_outfitThumbGenerator = outfitThumbGeneratorObject.GetComponent<AvatarThumbnailGenerator>();
		
		GameObject skinThumbGeneratorObject = Instantiate(_skinThumbnailGenPrefab);
		_skinThumbGenerator = skinThumbGeneratorObject.GetComponent<AvatarThumbnailGenerator>();
		
		GameObject dyeThumbGeneratorObject = Instantiate(_dyeThumbnailGenPrefab);
		_dyeThumbGenerator = dyeThumbGeneratorObject.GetComponent<AvatarThumbnailGenerator>();
	}
	
	
	/// <summary>
	/// Runs on every Init, before any thumbnail is requested, so old cached images on disk are
	/// removed first.
	/// </summary>
	private void ClearThumbnailCacheFromDisk()
	{
		AvatarThumbnailGenerator.DeleteOldThumbnailCacheFromDisk();
	}
	
	
	private void HandleSavegameLoaded(SavegameLoaded @event)
	{
		_logger.D("Handle savegame");
		
		// Lock states are rebuilt only when the dictionary is empty, so entries already present,
		// whether from an earlier load or from the public setter, are kept.
		if (LockedAvatarComponents.Count == 0) UpdateLockedAvatarComponents();
		
		SetupObjectiveUpdater();
		RetrieveMapObjectReference();
		
		OpenAvatarPopupIfNecessary();
	}
	
	/// <summary>
	/// Notice boards take priority over the tutorial: if any may appear, the popup waits for
	/// NoticeBoardClosed, opening then only if the avatar is still needed, and the tutorial check
	/// is skipped entirely.
	/// </summary>
	public void OpenAvatarPopupIfNecessary()
	{
		if (ShouldOpenAvatarPopup)
		{
			if (NoticeBoardController.Instance.PotentialNoticeBoardsExist)
			{
				subscribe<NoticeBoardClosed>(EventManager.EventBus.Receive<NoticeBoardClosed>(), (_) => { if (ShouldOpenAvatarPopup) ShowChooseAvatarPopup(); });
				return;
			}
			
			// The tutorial counts as running when there is no old save, or when the first tutorial
			// is neither complete nor being skipped.
			var tutorialRunning = !TutorialController.Instance.OldSaveGameExists || (!TutorialController.Instance.IsInitialTutorialComplete() && !TutorialController.Instance.IsTutorialBeingSkipped);
			if (tutorialRunning)
			{
				_logger.D("Tutorial Session => Schedule avatar popup after tutorial");
				subscribe<TutorialDone>(EventManager.EventBus.Receive<TutorialDone>(), (_) => ShowChooseAvatarPopup());
				return;
			}
			
			_logger.D("Tutorial done, open popup");
			ShowChooseAvatarPopup();
		}
	}
	
	
	/// <summary>
	/// Completion and progress both feed the same update with remaining = RequiredCount -
	/// CurrentCount; a completed objective normally gives 0, which unlocks the component.
	/// </summary>
	private void HandleUnlock(OtherUnlockObjectiveCompleted @event)
	{
		_logger.D("Other unlock objective completed for <b>{0}</b>", @event.Objective.ConnectedProfileId);
		UpdateAvatarComponentLockState(@event.Objective.ConnectedProfileId, @event.Objective.ObjectiveIndex, @event.Objective.RequiredCount - @event.Objective.CurrentCount);
	}
	
	private void HandleUnlockUpdated(OtherUnlockObjectiveUpdated @event)
	{
		_logger.D("Other unlock objective updated for <b>{0}</b> => new count = [{1}/{2}]", @event.Objective.ConnectedProfileId, @event.Objective.CurrentCount, @event.Objective.RequiredCount);
		UpdateAvatarComponentLockState(@event.Objective.ConnectedProfileId, @event.Objective.ObjectiveIndex, @event.Objective.RequiredCount - @event.Objective.CurrentCount);
	}
	
	/// <summary>
	/// Reacts only to the avatar map object, and only when a valid avatar exists to show on it.
	/// </summary>
	private void HandleMapObjectAdded(TileMapObjectAdded @event)
	{
		if (@event.MapObjectState.Profile.ProfileId == AVATAR_ITEM_PROFILE_ID && PlayerState.Instance.Avatar != null && PlayerState.Instance.Avatar.IsValid)
		{
			// RetrieveMapObjectReference may not be trigger AvatarItem to get awake
			RetrieveMapObjectReference();
			if (_avatarOnMap == null)
			{
				var avatarItem = @event.MapObjectState.GetMapObjectController() as AvatarItem;
				if (avatarItem != null)
				{
					_avatarOnMap = avatarItem.SpineAvatar;
				}
			}
			
			// The look is applied 0.2 seconds later rather than at once, giving the newly added
			// map object time to set itself up before its SpineAvatar is used.
			Utility.WaitForIt(0.2f, (_) => RefreshPlayerAvatar());
		}
	}
	
	public void RefreshPlayerAvatar()
	{
		SetAvatar(PlayerState.Instance.Avatar);
	}
	
	public void SetPlayerNickname(string nickname)
	{
		SetPlayerAvatarAndNickname(nickname, PlayerState.Instance.Avatar);
	}
	
	public void SetPlayerAvatar(AvatarState avatarData)
	{
		SetPlayerAvatarAndNickname(PlayerState.Instance.Nickname, avatarData);
	}
	
	/// <summary>
	/// Bought parts are packaged before SetAvatar because the package is a diff against the current
	/// avatar; once SetAvatar clones the new state in, the diff would be empty and nothing would be
	/// credited.
	/// </summary>
	public void SetPlayerAvatarAndNickname(string nickname, AvatarState avatarData)
	{
		ResourceDictionary bought = PackageBoughtParts(avatarData);
		PlayerState.Instance.Resources.Add(bought, true);
		
		SetAvatar(avatarData);
		
		// The appearance event is published only after the nickname is stored, so listeners read a
		// consistent state.
		GameState.Instance.PlayerState.Nickname = nickname;
		
		EventManager.EventBus.Publish(new AvatarAppearanceSet(nickname, avatarData));
	}
	
	/// <summary>
	/// The stored avatar is updated in place by Clone rather than replaced, so code holding that
	/// AvatarState object sees the new look.
	/// </summary>
	public void SetAvatar(AvatarState state)
	{
		_logger.D("SET AVATAR: {0}", state);
		PlayerState.Instance.Avatar.Clone(state);
		
		// The map reference is looked up again each time, because the avatar item may have been
		// added or replaced since the last call.
		RetrieveMapObjectReference();
		
		if (_avatarOnMap != null)
		{
			_avatarOnMap.SetProfile(state);
			_avatarOnMap.RefreshAppearance();
		}
	}
	
	/// <summary>
	/// Unlike SetAvatar, this does not look up the map object again, so it uses whatever map avatar
	/// was last found. The player is left with an empty avatar, as a new player has, and the map
	/// avatar is hidden.
	/// </summary>
	public void ClearAvatar()
	{
	    _logger.D("CLEAR AVATAR");
	    PlayerState.Instance.Avatar = new AvatarState();

		if (_avatarOnMap != null)
		{
			_avatarOnMap.SetProfile(null);
			_avatarOnMap.RefreshAppearance();
		}
	}
	
	/// <summary>
	/// Delegates to AvatarState.Difference; PackageBoughtParts treats the result as profile ids.
	/// </summary>
	public List<int> GetAvatarChanges(AvatarState avatarToCompare)
	{
		return PlayerState.Instance.Avatar.Difference(avatarToCompare);
	}
	
	// For bying parts only: NOT saved in db
	public ResourceDictionary PackageBoughtParts(AvatarState dataWithBoughtParts)
	{
		// Each differing id is resolved to its profile, and only part, skin and dye profiles are
		// added; ids of any other profile type are ignored.
		GameProfile gp = ApplicationController.Instance.GameProfile;
		var avatarResources = new ResourceDictionary();
		
		var changedParts = GetAvatarChanges(dataWithBoughtParts);
		var changedProfiles = changedParts.Select(x => gp.GetProfile<Profile>(x)).ToList();
		
		for (int i = 0; i < changedProfiles.Count; i++)
		{
			var profile = changedProfiles[i];

			if (profile is AvatarPartProfile)
			{
				avatarResources.AddAvatarPart(profile.ProfileId);
			}

			if (profile is AvatarSkinProfile)
			{
				avatarResources.AddAvatarPart(profile.ProfileId);
			}

			if (profile is DyeProductProfile)
			{
				avatarResources.AddAvatarPart(profile.ProfileId);
			}
		}

		return avatarResources;
	}
	
	/// <summary>
	/// If no avatar item is on the map, or its controller is not an AvatarItem, the previous
	/// reference is left as it was.
	/// </summary>
	private void RetrieveMapObjectReference()
	{
		var mapItem = GameState.Instance.TileMapState.GetAllMapObjects<StorageBuildingState>().FirstOrDefault(x => x.Profile.ProfileId == AVATAR_ITEM_PROFILE_ID);
		if (mapItem == null) return;
		
		AvatarItem avatarItem = mapItem.GetMapObjectController() as AvatarItem;
        if (avatarItem != null)
        {
            _avatarOnMap = avatarItem.SpineAvatar;
        }
	}
	
	/// <summary>
	/// Characters without a SpineAvatar component are skipped silently.
	/// </summary>
	public void SetAvatarAppearance(CharacterController character, AvatarState avatarData)
	{
		SpineAvatar spine = character.GetComponent<SpineAvatar>();
		if (spine == null) return;
		
		spine.SetProfile(avatarData);
		spine.RefreshAppearance();
	}
	
	/// <summary>
	/// Drives only the preview spine on the avatar camera, not the player's saved look or the map
	/// avatar.
	/// </summary>
	public void SetAvatarMenuAppearance(AvatarState avatarData)
	{
		_avatarCameraSpine.SetProfile(avatarData);
		_avatarCameraSpine.RefreshAppearance();
	}
	
	/// <summary>
	/// Opening is delayed 0.3 seconds; the returned handle is kept so OpenAvatarPopup can dispose
	/// the wait.
	/// </summary>
	private void ShowChooseAvatarPopup()
	{
		_logger.D("<b>SHOW CHOOSE AVATAR POPUP</b>");
	    _delayedMenu = Utility.WaitForIt(0.3f, _ => OpenAvatarPopup());
	}
	
	private void OpenAvatarPopup()
	{
		_delayedMenu.Dispose();

		var popup = AvatarPopup.Create();
		popup.Open();
	}
	
	
	
	public AvatarState DefaultCharacterMale
	{
		get
		{
			return ApplicationController.Instance.Parameters.DefaultAvatarMale;
		}
	}
	
	public AvatarState DefaultCharacterFemale
	{
		get
		{
			return ApplicationController.Instance.Parameters.DefaultAvatarFemale;
		}
	}
	
	
	/// <summary>
	/// Rebuilds from the game profiles alone: the unlocked list ends up empty, and every gated
	/// part, dye and skin starts with one remaining count equal to its objective quantity and
	/// QuestlikeStarted false. A profile id found in two of the lists would make Dictionary.Add
	/// throw.
	/// </summary>
	public void UpdateLockedAvatarComponents()
	{
		UnlockedAvatarComponents.Clear();
		LockedAvatarComponents.Clear();
		
		GameProfile gp = ApplicationController.Instance.GameProfile;
		
		List<AvatarPartProfile> parts = gp.GetAllProfiles<AvatarPartProfile>();
		List<AvatarSkinProfile> skins = gp.GetAllProfiles<AvatarSkinProfile>();
		List<DyeProductProfile> dyes = gp.GetAllProfiles<DyeProductProfile>();
		
		for (int i = 0; i < parts.Count; i++)
		{
			AvatarPartProfile partProfile = parts[i];
			if (partProfile.OtherUnlock == null || partProfile.OtherUnlock.Objective == null) continue;
			
			AvatarComponentLockState lockState = CreateLockState(partProfile.ProfileId, partProfile.OtherUnlock.Objective.Quantity);
			LockedAvatarComponents.Add(partProfile.ProfileId, lockState);
		}
		
		for (int i = 0; i < dyes.Count; i++)
		{
			DyeProductProfile dyeProfile = dyes[i];
			if (dyeProfile.OtherUnlock == null || dyeProfile.OtherUnlock.Objective == null) continue;
			
			AvatarComponentLockState lockState = CreateLockState(dyeProfile.ProfileId, dyeProfile.OtherUnlock.Objective.Quantity);
			LockedAvatarComponents.Add(dyeProfile.ProfileId, lockState);
		}
		
		for (int i = 0; i < skins.Count; i++)
		{
			AvatarSkinProfile skinProfile = skins[i];
			if (skinProfile.OtherUnlock == null || skinProfile.OtherUnlock.Objective == null) continue;
			
			AvatarComponentLockState lockState = CreateLockState(skinProfile.ProfileId, skinProfile.OtherUnlock.Objective.Quantity);
			LockedAvatarComponents.Add(skinProfile.ProfileId, lockState);
		}
	}
	
	/// <summary>
	/// Returns null rather than throwing for a profile that has no unlock objective.
	/// </summary>
	public AvatarComponentLockState GetLockState(int profileId)
	{
		Dictionary<int, AvatarComponentLockState> locks = LockedAvatarComponents;
		if (locks.ContainsKey(profileId))
		{
			return locks[profileId];
		}
		return null;
	}
	
	/// <summary>
	/// The collection initializer adds to the list created by the field initializer, so a remaining
	/// count of 5 gives RemainingCounts [5].
	/// </summary>
	public AvatarComponentLockState CreateLockState(int profileId, int remainingCount)
	{
		return new AvatarComponentLockState { ComponentId = profileId, RemainingCounts = { remainingCount } };
	}
	
	/// <summary>
	/// Clearing the counts makes IsUnlocked true; a profile with no lock state is still recorded in
	/// the unlocked list.
	/// </summary>
	public void UnlockAvatarComponent(int profileId)
	{
		_logger.D("Unlock component: {0}", profileId);
		
		List<int> unlocked = UnlockedAvatarComponents;
		if (!unlocked.Contains(profileId)) unlocked.Add(profileId);
		
		Dictionary<int, AvatarComponentLockState> lockStates = LockedAvatarComponents;
		if (!lockStates.ContainsKey(profileId)) return;
		AvatarComponentLockState lockState = lockStates[profileId];
		if (lockState == null) return;
		
		lockState.Unlock();
	}
	
	public bool IsAvatarComponentUnlocked(int profileId)
	{
		List<int> unlocked = UnlockedAvatarComponents;
		_logger.D("Is component unlocked : {0} => {1}", profileId, unlocked.Contains(profileId));
		return unlocked.Contains(profileId);
	}
	
	/// <summary>
	/// Profiles already unlocked or without a lock state are ignored. objectiveIdx must be a valid
	/// index into RemainingCounts; objectives built in this class always use 0.
	/// </summary>
	public void UpdateAvatarComponentLockState(int profileId, int objectiveIdx, int remainingCount)
	{
		_logger.D("Update component lock state: {0}, {1}, {2}", profileId, objectiveIdx, remainingCount);
		
		List<int> unlocked = UnlockedAvatarComponents;
		if (unlocked.Contains(profileId)) return;
		
		_logger.D("No unlocked component. Check locked components.");
		
		Dictionary<int, AvatarComponentLockState> lockStates = LockedAvatarComponents;
		if (!lockStates.ContainsKey(profileId)) return;
		
		_logger.D("Locked component found. Check lock state.");
		
		AvatarComponentLockState lockState = lockStates[profileId];
		if (lockState == null) return;
		
		_logger.D("Lock state found. Updating {0}", lockState);
		
		// Overshoot is clamped: required 10 and current 12 give -2, stored as 0, so the sum is 0
		// and the component unlocks.
		lockState.RemainingCounts[objectiveIdx] = Mathf.Max(remainingCount, 0);
		if (lockState.IsUnlocked)
		{
			UnlockAvatarComponent(profileId);
		
			_logger.D("Unlocked...");
		}
	}
	
	/// <summary>
	/// The range check excludes First and includes Second, so an id equal to First is rejected and
	/// an id equal to Second is accepted.
	/// </summary>
	public static bool IsAvatarPart(int profileId)
	{
		var range = Utility.PROFILE_ID_RANGES[typeof(AvatarPartProfile)];
		return profileId > range.First && profileId <= range.Second;
	}
	
	/// <summary>
	/// Same half-open check as IsAvatarPart, using the skin profile range.
	/// </summary>
	public static bool IsAvatarSkin(int profileId)
	{
		var range = Utility.PROFILE_ID_RANGES[typeof(AvatarSkinProfile)];
		return profileId > range.First && profileId <= range.Second;
	}
	
	/// <summary>
	/// Same half-open check as IsAvatarPart, using the dye profile range.
	/// </summary>
	public static bool IsDye(int profileId)
	{
		var range = Utility.PROFILE_ID_RANGES[typeof(DyeProductProfile)];
		return profileId > range.First && profileId <= range.Second;
	}
}


/// <summary>
/// Objective tied to one avatar profile: it republishes every successful update and its completion
/// as events, which AvatarManager turns into lock state changes.
/// </summary>
public class OtherUnlockObjective : Objective
{
	public int ConnectedProfileId;
	public int ObjectiveIndex;
	
	/// <summary>
	/// RequiredCount comes from the profile's Quantity and currentCount is the resumed progress, so
	/// a save load continues counting instead of restarting at zero.
	/// </summary>
	public OtherUnlockObjective(ObjectiveProfile objectiveProfile, int partProfileId, int objectiveIndex, int currentCount = 0) : base(objectiveProfile.Quantity, currentCount, objectiveProfile.TargetId, objectiveProfile.TargetInfo, objectiveProfile.Type)
	{
		ConnectedProfileId = partProfileId;
		ObjectiveIndex = objectiveIndex;
	}
	
	/// <summary>
	/// The event is raised only when the base update returns true; other calls publish nothing.
	/// </summary>
	public override bool Update(BaseGameEvent baseGameEvent)
	{
		var updated = base.Update(baseGameEvent);
		if (updated) EventManager.EventBus.Publish(new OtherUnlockObjectiveUpdated(this));
		
		return updated;
	}
	
	public override bool Update(int targetToCheck, int amount = 1)
	{
		var updated = base.Update(targetToCheck, amount);
		if (updated) EventManager.EventBus.Publish(new OtherUnlockObjectiveUpdated(this));
		
		return updated;
	}
	
	public override bool Update(string targetToCheck, int amount = 1)
	{
		var updated = base.Update(targetToCheck, amount);
		if (updated) EventManager.EventBus.Publish(new OtherUnlockObjectiveUpdated(this));
		
		return updated;
	}
	
	/// <summary>
	/// Raised by the base class on completion; HandleUnlock turns it into a final lock state
	/// update.
	/// </summary>
	protected override void OnCompleted()
	{
		EventManager.EventBus.Publish(new OtherUnlockObjectiveCompleted(this));
	}
	
	public override string ToString()
	{
		return base.ToString() + string.Format(" [{0}:{1} [{2}/{3}]]", ConnectedProfileId, ObjectiveIndex, CurrentCount, RequiredCount);
	}
}

/// <summary>
/// Published once per lock state, when its objective is first subscribed.
/// </summary>
public class OtherUnlockObjectiveStarted : BaseGameEvent
{
	public readonly OtherUnlockObjective Objective;
	
	public OtherUnlockObjectiveStarted(OtherUnlockObjective otherUnlockObjective)
	{
		Objective = otherUnlockObjective;
	}
}

public class OtherUnlockObjectiveCompleted : BaseGameEvent
{
	public readonly OtherUnlockObjective Objective;
	
	public OtherUnlockObjectiveCompleted(OtherUnlockObjective otherUnlockObjective)
	{
		Objective = otherUnlockObjective;
	}
}

public class OtherUnlockObjectiveUpdated : BaseGameEvent
{
	public readonly OtherUnlockObjective Objective;
	
	public OtherUnlockObjectiveUpdated(OtherUnlockObjective otherUnlockObjective)
	{
		Objective = otherUnlockObjective;
	}
}

/// <summary>
/// Remaining counts per objective index for one gated profile; QuestlikeStarted records that the
/// started event has already gone out.
/// </summary>
public class AvatarComponentLockState
{
	public int ComponentId;
	public List<int> RemainingCounts = new List<int>();
	public bool QuestlikeStarted;

	public bool IsUnlocked
	{
		// Both an empty list, after Unlock, and all counts at zero count as unlocked: [0] is
		// unlocked, [3] is not.
		get { return RemainingCounts.Count == 0 || RemainingCounts.Sum() == 0; }
	}
	
	public void Unlock()
	{
		RemainingCounts.Clear();
	}
	
	public override string ToString()
	{
		// The format arguments are used out of order, so the started flag, S or blank, appears
		// between the id and the counts.
		return string.Format("AvatarComp LockState [{0}|{2} {1}]", ComponentId, String.Join(", ", RemainingCounts.Select(x => x.ToString()).ToArray()), QuestlikeStarted ? "S" : " ");
	}
}

/// <summary>
/// Carries the nickname and avatar just applied by SetPlayerAvatarAndNickname.
/// </summary>
public class AvatarAppearanceSet : BaseGameEvent
{
	public readonly string Nickname;
	public readonly AvatarState Avatar;
		
	public AvatarAppearanceSet(string nickname, AvatarState avatar)
	{
		Nickname = nickname;
		Avatar = avatar;
	}
}
