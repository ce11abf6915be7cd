/*
 * Holds the developer cheat menu actions. They place test map objects, wipe save data and restart,
 * run or reset the tutorial, open game menus, clean caches, finish pending store purchases and
 * toggle the dev console. Most menu openers fetch the target menu through MenuController by prefab
 * path, open it, then call ToggleCheatMenu.
 */
using System.Collections.Generic;
using System.Linq;
using Cheftown2;
using ELVIVEX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cheat menu controller.
/// </summary>
public class CheatMenuController : MonoBehaviour 
{
    void Start () 
    {
        
    }
    
    void Update () 
    {
        
    }

    #region Scene Manipulation Commands

    /// <summary>
    /// Places four objects of profile 92001 at snap positions (2,2), (3,3), (3,5) and (3,7), saving
    /// each one to the tile map as soon as it is placed.
    /// </summary>
    public void addItemToScene()
    {
        // item 1
        MapObjectController item1 = MapObjectController.CreateObject(92001);
        item1.State.SetMapSnapPosition(new Vector2(2.0f, 2.0f));
        TileMapController.Instance.SaveMapObject(item1);

        MapObjectController item2 = MapObjectController.CreateObject(92001);
        item2.State.SetMapSnapPosition(new Vector2(3.0f, 3.0f));
        TileMapController.Instance.SaveMapObject(item2);

        MapObjectController item3 = MapObjectController.CreateObject(92001);
        item3.State.SetMapSnapPosition(new Vector2(3.0f, 5.0f));
        TileMapController.Instance.SaveMapObject(item3);

        MapObjectController item4 = MapObjectController.CreateObject(92001);
        item4.State.SetMapSnapPosition(new Vector2(3.0f, 7.0f));
        TileMapController.Instance.SaveMapObject(item4);
    }

    #endregion

    #region Save Game Manipulation Commands

    /// <summary>
    /// Clears the savegame.
    /// </summary>
    public void ClearSavegame()
    {
        // All local and online state is cleared before ResetApp, which runs last so the restart
        // sees the wiped data.
        FacebookManager.Logout();
        ResetTutorial();
        ResetNewItemsInShop();
        QuestController.Instance.GuideManager.ClearEventData();
        GameController.Instance.GuideIndicators.ClearEventData();
        PlayerPrefs.DeleteKey("ppAgeGateActive");
        PlayerPrefs.DeleteKey("ppAgeConfirmed");
        OfferController.DeletePrefabs();
        PlayerPrefs.DeleteKey("experienceOffset");
        PlayerPrefs.DeleteKey(NotificationController.PUSH_TOKEN_PREF_KEY);
        // The key deleted is whatever string PlayerState.Version holds at this moment.
        PlayerPrefs.DeleteKey( GameState.Instance.PlayerState.Version);
        // Deletes notification time keys with suffixes 0 to 9, e.g. "PP_Last_Notif_Time_0" to
        // "PP_Last_Notif_Time_9".
        for (int i = 0; i < 10; i++)
        {
            PlayerPrefs.DeleteKey(string.Format("PP_Last_Notif_Time_{0}", i));
        }
        // The online save is reset after the local PlayerPrefs keys are gone.
        OnlineGameBridge.Instance.ResetSaveGame();
        //Restart game
        ApplicationController.Instance.ResetApp();
    }

    [ContextMenu("Delete Version from PP")]
    public void ClearVersionFromPP() {
        PlayerPrefs.DeleteKey( GameState.Instance.PlayerState.Version);
    }
    
    #endregion

    #region Tutorial commands

    /// <summary>
    /// Starts the tutorial.
    /// </summary>
    public void StartTutorial()
    {
        // Runs the tutorial from step 0, then closes the cheat menu if its object exists.
        TutorialController.Instance.Run(0);
        GameObject cheatMenu = MenuController.Instance.GetMenuObject("CheatMenu");
        if (cheatMenu != null)
        {
            cheatMenu.GetComponent<CheatMenu>().Close();
        }
    }

    /// <summary>
    /// Resets the tutorial.
    /// </summary>
    public void ResetTutorial()
    {
        TutorialController.Instance.ClearTutorialPlayerPrefs();
    }

    public void SkipTutorial()
    {
    }

    /// <summary>
    /// Resets the shop items so that they will all appear to be non-new items - this is because the popup flags on the items are cached
    /// in PlayerPrefs, and this completely wipes that out
    /// </summary>
    public void ResetNewItemsInShop()
    {
        // Deletes both keys that hold the cached new-item flags for items and for products.
        PlayerPrefs.DeleteKey("newItemsPrefKey");
        PlayerPrefs.DeleteKey("newProductsPrefKey");
    }

    #endregion

    #region Menu Specific Callbacks

    /// <summary>
    /// Toggles the cheat menu.
    /// </summary>
	public void ToggleCheatMenu()
	{
        // The action depends on isActive: an active menu is closed, an inactive one is opened.
        CheatMenu cheatMenu = CheatMenu.Create();
		if (cheatMenu.isActive)
		{
		    cheatMenu.Close();
		}
		else
		{
		    cheatMenu.Open();
		}
	}

    /// <summary>
    /// Opens the stash menu.
    /// </summary>
	public void OpenStorageMenu()
	{
	    // The storage, food and combined openers share one prefab and differ only in the tab they
	    // open.
	    var storageMenuPath = BaseMenu.GetPrefabPath<CombinedStashMenu>();
		GameObject menu = MenuController.Instance.GetMenuObject(storageMenuPath);
	    CombinedStashMenu storageMenu = menu.GetComponent<CombinedStashMenu>();
	    storageMenu.OpenWithTab(CombinedStashMenu.Tabs.Storage);
		// The target menu is opened first and the cheat menu toggled after.
		ToggleCheatMenu();
	}
	
    public void OpenOrderMenu()
    {
        var orderMenuPath = BaseMenu.GetPrefabPath<OrderMenu>();
        GameObject menu = MenuController.Instance.GetMenuObject(orderMenuPath);
        OrderMenu orderMenu = menu.GetComponent<OrderMenu>();
        orderMenu.Open();
        ToggleCheatMenu();
    }

    /// <summary>
    /// Opens the food stash menu.
    /// </summary>
    public void OpenFoodStashMenu()
	{
	    var storageMenuPath = BaseMenu.GetPrefabPath<CombinedStashMenu>();
		GameObject menu = MenuController.Instance.GetMenuObject(storageMenuPath);
	    CombinedStashMenu storageMenu = menu.GetComponent<CombinedStashMenu>();
	    storageMenu.OpenWithTab(CombinedStashMenu.Tabs.Food);
		ToggleCheatMenu();
	}

    /// <summary>
    /// Opens the combined stash menu.
    /// </summary>
    public void OpenCombinedStashMenu()
    {
	    var combinedMenuPath = BaseMenu.GetPrefabPath<CombinedStashMenu>();
	    GameObject menu = MenuController.Instance.GetMenuObject(combinedMenuPath);
	    var combinedMenu = menu.GetComponent<CombinedStashMenu>();
	    // The combined opener starts on the Ingredients tab.
	    combinedMenu.OpenWithTab(CombinedStashMenu.Tabs.Ingredients);
        ToggleCheatMenu();
    }

	/// <summary>
	/// Opens the daily rewards menu.
	/// </summary>
	public void OpenDailyRewardsMenu()
	{
	    var dailyRewardsPath = BaseMenu.GetPrefabPath<DailyRewardsMenu>();
		GameObject menu = MenuController.Instance.GetMenuObject(dailyRewardsPath);
		DailyRewardsMenu dailyRewardsMenu = menu.GetComponent<DailyRewardsMenu>();
		dailyRewardsMenu.Open();
		ToggleCheatMenu();
	}

    /// <summary>
    /// Opens the quest menu.
    /// </summary>
    public void OpenQuestMenu()
    {
	    var questMenuPath = BaseMenu.GetPrefabPath<QuestMenu>();
        GameObject menu = MenuController.Instance.GetMenuObject(questMenuPath);
        QuestMenu questMenu = menu.GetComponent<QuestMenu>();
        questMenu.Open();
        ToggleCheatMenu();
    }

    /// <summary>
    /// Opens the notice board the controller would show now; with none, it logs that and opens nothing.
    /// </summary>
    public void OpenNoticeBoard()
    {
        NoticeBoard board = NoticeBoardController.Instance.CurrentNoticeBoard;
        if (board == null)
        {
            Debug.Log("Cheat: no notice board to show");
            return;
        }
	    var noticeBoardPath = BaseMenu.GetPrefabPath<NoticeBoardPopup>();
        GameObject menu = MenuController.Instance.GetMenuObject(noticeBoardPath);
        NoticeBoardPopup noticeBoard = menu.GetComponent<NoticeBoardPopup>();
        noticeBoard.SetBoard(board);
        noticeBoard.Open();
        ToggleCheatMenu();
    }

	/// <summary>
	/// Opens the plot growing menu.
	/// </summary>
	public void OpenPlotProductionMenu()
	{
	    var plotProductionMenuPath = BaseMenu.GetPrefabPath<PlotProductionMenu>();
	    GameObject menu = MenuController.Instance.GetMenuObject(plotProductionMenuPath);
	    PlotProductionMenu plotProductionMenu = menu.GetComponent<PlotProductionMenu>();
	    IngredientPlotProfile plotProfile = ApplicationController.Instance.GameProfile.GetProfile<IngredientPlotProfile>(47001);
	    plotProductionMenu.Open();

		ToggleCheatMenu();
	}

	/// <summary>
	/// Creates the ingredient plot map object.
	/// </summary>
	public void CreateIngredientPlotMapObject()
	{
		// Unlike addItemToScene, these creators use SetMapPosition rather than SetMapSnapPosition,
		// and set rotation 0 first.
		int IngredientPlotId = 47001;

		MapObjectController plot = MapObjectController.CreateObject(IngredientPlotId);
		plot.SetRotation(0);
		plot.State.SetMapPosition(new Vector2(14f, 7f));
	    TileMapController.Instance.SaveMapObject(plot);
	}

	/// <summary>
	/// Creates the animal farm map object.
	/// </summary>
	public void CreateAnimalFarmMapObject()
	{
		int animalId = 47501;

		MapObjectController farm = MapObjectController.CreateObject(animalId);
		farm.SetRotation(0);
		farm.State.SetMapPosition(new Vector2(8f, 8f));
	    TileMapController.Instance.SaveMapObject(farm);
	}

	/// <summary>
	/// Cleans the cache.
	/// </summary>
	public void CleanCache()
	{
		// Clears the asset bundle controller's data first, then Unity's cache through
		// Caching.CleanCache.
		AssetBundlesController.Instance.CleanAssetBundleData();
		Caching.CleanCache();
	}

    /// <summary>
    /// Completes all pending purchases.
    /// </summary>
    public void CompleteAllPendingPurchases()
	{
        // Gathers every InAppProfile and keeps only those with PurchaseType.Regular.
        var allRegularPurchacses = GameProfile.Instance.GetAllProfiles<InAppProfile>().Cast<InAppProfile>().ToList();
        var pendingItems = new List<InAppProfile>();
        var pendingRegularItems = allRegularPurchacses.Where(p => p.PurchaseType == PurchaseType.Regular).ToList();
        pendingItems.AddRange(pendingRegularItems);

        // If no profile qualifies, an empty array is passed on.
        var products = new string[pendingItems.Count];
        for (int i = 0; i < pendingItems.Count; i++)
        {
            products[i] = pendingItems[i].ProductId;
        }

        // Product ids are handed to the IAP manager in profile order.
        ApplicationController.Instance.IAPController.Manager.CompleteAllPendingPurchases(products);
    }

    /// <summary>
    /// Toggles the developer console.
    /// </summary>
    public void ToggleDevConsole()
    {
        GameController.Instance.DevConsoleController.Toggle();
    }

    #endregion

	public void OpenAvatarMenu()
	{
		// Unlike the other openers, this one leaves the cheat menu as it is.
		AvatarMenu avatarMenu = AvatarMenu.Create();
		avatarMenu.Open();
	}
}
