/*
 * Kinds of gameplay event, from map and shop actions to production, customers, social features,
 * quests and menus, explicitly numbered 0 to 37. Several names also appear in RequestType with
 * other numbers, for example ObstacleRemoved is 24 here and 231 there, so a value cannot be cast
 * between the two.
 */
using UnityEngine;

namespace Cheftown2
{
    /// <summary>
    /// Game event type.
    /// </summary>
    public enum GameEventType
    {
        /// <summary>
        /// Zero, so an unset GameEventType is None.
        /// </summary>
        None = 0,
        ExpandArea = 1,
        BuyItem = 2,
        LongTap = 3,
        DeliveryOrders = 4,
        CoreLoop = 5,
        UpgradeTable = 6,
        UpgradeStash = 7,
        BuySlot = 8,
        StashMenuUpgradeMode = 9,
        TabelUpgradeMenu = 10,
        Likeability = 11,
        CustomerAssigned = 12,
        FoodCollected = 13,
        CustomerMoneyCollected = 14,
        IngredientCollected = 15,
        PlotProductionStarted = 16,
        ProductionStarted = 17,
        FriendAdded = 18,
        FacebookConnected = 19,
        FriendAssisted = 20,
        FriendVisited = 21,
        RestaurantExpanded = 22,
        FacebookPageLiked = 23,
        ObstacleRemoved = 24,
        VideoWatched = 25,
        IngredientUsed = 26,
        RecipeUsed = 27,
        HaveFriends = 28,
        QuestCompleted = 29,
        LeveledUp = 30,
        LevelObjectStored = 31,
        StashFull = 32,
        FoodStashFull = 33,
        StorageFull = 34,
        MenuOpened = 35,
        MenuClosed = 36,
        MapObjectTapped = 37
    }
}
