/*
 * Names every instruction a tutorial script can run: showing the character and dialogue, waiting
 * for taps, events or time, moving the camera, pointing at and unlocking single UI elements,
 * opening menus, managing event data and filters, saving and loading map objects, strings and
 * resources, and marking phases. Values form an unbroken run from 0 to 86, so a stored number
 * keeps naming the same action when members move in the list.
 */
using System;

/// <summary>
/// Enum of the different actions the tutorial can perform.
/// </summary>
public enum TutorialActionType
{
	/// <summary>
	/// Zero, so an unset TutorialActionType is Empty.
	/// </summary>
	Empty = 0,
	ShowCharacter = 1,
	ShowNextDialogueLine	= 2,
	SkipNextDialogueLine	= 3,
	HideSpeechBubble		= 4,
	HideCharacter			= 5,
	WaitForTap				= 6,
	WaitForEvent			= 7,
	WaitForAnyEvent			= 8,
	WaitForDuration			= 9,
	FetchMapObject			= 10,
	ZoomToMapObject			= 11,
	ZoomToObject			= 12,
	ZoomToPosition			= 13,
	ZoomToArea				= 14,
	AttachPointer			= 15,
	DetachPointer			= 16,
	AllowElement			= 17,
	AllowButton				= 18,
	AllowDrag				= 19,			
	BlockAll				= 20,
	AllowAll				= 21,
	SetEventData			= 22,
	RemoveEventData			= 23,
	ClearEventData			= 24,	
	TriggerEvent			= 25,
	ShowHUD					= 26,
	HideHUD					= 27,
	StartOptionalBlock		= 28,
	ElseOptionalBlock		= 29,
	EndOptionalBlock		= 30,
	OpenMenu				= 31,
	CloseMenu				= 32,
	FindMenuElement			= 33,
	FindMenuCellElement		= 34,
	ToggleButton			= 35,
	ToggleMultipleButtons	= 36,
	ToggleToggle			= 37,
	ToggleMultipleToggles	 = 38,
	DisableAllInteractables	= 39,
	EnableAllInteractables	= 40,
	ToggleCameraMovement	=41,
	ToggleTouchController	=42,
	ToggleScrollRect		=43,
	SaveMapObject			=44,
	LoadMapObject			=45,
	SaveNickname			=46,
	LoadNickname			=47,
	BeginPhase				=48,
	CompletePhase			=49,
	LevelUp					=50,
	ImportMethod			=51,
	/// <summary>
	/// With no initializer, ExecuteMethod takes ImportMethod's 51 plus one, so it is 52, which
	/// keeps the run unbroken up to the 53 that follows.
	/// </summary>
	ExecuteMethod ,
	HideCharAndSpeechOnPointedButtonTap = 53,
	SetSpeechLine			= 54,
	CheckForSavegames		= 55,
	ToggleBlockExperience   = 56,
	ShowTutorialActionPopup = 57,
	SetString				= 58,
	SetPlotDragSensitivity	= 59,
	MoveWaitressTowardsBuffetTable = 60,
	SpawnCustomer           = 61,
	GetCustomerOrderIndicator = 62,
	GetCustomerOrderView      = 63,
	SaveObjectAs			= 64,
	SaveStringAs			= 65,
	LoadStringAs			= 66,
	ClearStickyEvents		= 67,
	PrepareMissingResources = 68,
	NukeResources			 = 69,
	SetExpectedInitialResources = 70,
	SaveResourceState		 = 71,
	LoadResourceState		 = 72,
	SuppresingHUDShowHideEvent = 73,
	ToggleInstantProductionMode = 74,
	SetPlotDefaultIndex = 75,
	SetPlotDefaultSubplot = 76,
	ResetPlotDefaultIndex = 77,
	SetEventFilter = 78,
	ClearEventFilter = 79,
	AllowExitPlacementOnGamePause = 80,
	ExitPlacementMode	= 81,
	RegisterMenuException = 82,
	DecorationTooltipOpened = 83,
	FindMapObject = 84,
	CallMethod = 85,
	/// <summary>
	/// Highest value, 86; the trailing comma after it is valid C#.
	/// </summary>
	Comment = 86,
}
