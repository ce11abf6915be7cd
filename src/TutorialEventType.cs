/*
 * Names every event the tutorial can wait for or react to: construction, production and serving
 * steps, menu openings and category picks, level-ups, savegame choice, customers, plots, guide
 * buttons, tables and decorations. Values are explicit and run without a gap from 0 to 68, with no
 * two members sharing a number.
 */
using System;

/// <summary>
/// Enum of different events, which the tutorial state machine can receive.
/// </summary>
public enum TutorialEventType
{
	/// <summary>
	/// Zero, so an unset TutorialEventType is NoEvent.
	/// </summary>
	NoEvent = 0,
	TutorialGetAppliance					= 1,
	TutorialGetFactory						= 2,
	TutorialGetCounter						= 3,
	TutorialGetPlaceShopItemObject			= 4,
	TutorialOpenChooseSavegameMenu			= 5,
	TutorialDisableConstructionCancel		= 6,
	TutorialEnableConstructionCancel		= 7,
	TutorialApplianceMenuOpened				= 8,
	TutorialApplianceIngredientsDragged		= 9,
	TutorialApplianceInstanted				= 10,
	TutorialApplianceMealReady				= 11,
	TutorialAppliancePickedUpMeal			= 12,
	TutorialCounterFoodServed				= 13,
	TutorialMainMenuOpened					= 14,
	TutorialShopMenuOpened					= 15,
	TutorialFactoriesCategorySelected		= 16,
	TutorialObjectDraggedToMap				= 17,
	TutorialObjectPlacedOnMap				= 18,
	TutorialFactoryMenuOpened				= 19,
	TutorialFactoryIngredientsDragged		= 20,
	TutorialFactoryInstanted				= 21,
	TutorialFactoryMealReady				= 22,
	TutorialRegisterUsernameMenuOpened		= 23,
	TutorialRegisterUsernameValidationSuccess = 24,
	TutorialRegisterUsernameSubmitted		= 25,
	TutorialTablesCategorySelected			= 26,
	TutorialChairsCategorySelected			= 27,
	TutorialFloorDecorationsCategorySelected= 28,
	TutorialSpecialDecorationCategorySelected=29,
	TutorialWallpapersCategorySelected		= 30,
	TutorialPauseProduction					= 31,
	/// <summary>
	/// GameEventType also has a LeveledUp, numbered 30, so casting between the two enums by number
	/// does not keep the name.
	/// </summary>
	LeveledUp								= 32,
	LevelUpScreenClosed						= 33,
	PointedButtonTapped						= 34,
	ReceivedSavegameList					= 35,
	SavegameChosenFromMenu					= 36,
	ReturnToShopCategoryList				= 37,
	TutorialResumeProduction				= 38,  // any kind of production resumed
	TutorialCustomerSeated					= 39,
	TutorialCustomerOrderViewed				= 40,
	TutorialCustomerOrderDragged			= 41,
	TutorialCustomerTipCollected			= 42,
	TutorialCustomerTipCoinAppeared			= 43,
	GuideButtonTapped = 44,
	GuideButtonGoTapped = 45,
	PlotProductionMenuOpened = 46,
	PlotIngredientPlanted = 47,
	PlotSubplotTapped = 48,
	PlotSkipPopupOpened = 49,
	PlotInstanted = 50,
	PlotCollectMenuOpened = 51,
	PlotIngredientCollected = 52,
	PlotPickedUpIngredient = 53,
	PlotProductionDone = 54,
	PlotPlantingDragEnded = 55,
	PlotCollectDragEnded = 56,
	TutorialGetTableset = 57,
	ConstructionMenuOpened = 58,
	UpgradeTableMenuOpened = 59,
	TableSetUpgraded = 60,
	TableSetPlaced = 61,
	/// <summary>
	/// TutorialActionType has a member of the same name with the value 83, so the two enums cannot
	/// be cast into each other by number.
	/// </summary>
	DecorationTooltipOpened = 62,
	DecorationUnlockStarted = 63,
	ProgressBarAdditionalMenuOpened =64,
	ProgressBarAdditionalButtonClicked =65,
	SpecialDecorationUnpacked = 66,
	StylePointsMenuOpened = 67,
	/// <summary>
	/// Highest value; the run from 0 to 68 has no gaps.
	/// </summary>
	GuideRewardsMenuOpened = 68
}
