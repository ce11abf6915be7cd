/*
 * Named tutorial phases; the numbers skip 3, 4, 6 and 7, so they cannot serve as indices.
 */
using System;

/// <summary>
/// Enum of the tutorial phases. 
/// </summary>
public enum TutorialPhase
{
	Start = 0,
	OpenProductionMenu = 1,
	FoodProduction = 2,
	FoodToCounter = 5,
	FactoryConstruction = 8,
	IngredientProduction = 9,
	WallConstruction = 10,
	WallpaperPlacement = 11
}
