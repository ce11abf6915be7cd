using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/* A class for controlling the CheatMenu
 * */

public class CheatMenuController : MonoBehaviour
{
	
	void Start()
	{

	}
	
	void Update()
	{
		
	}

    public void addItemToScene() {
        // Places four copies of the same object at snap cells (2,2), (3,3), (3,5) and (3,7). Each
        // one is saved right after it is positioned.
        MapObjectController mapObj = MapObjectController.CreateObject(92001);
        mapObj.State.SetMapSnapPosition(new Vector2(2, 2));
        TileMapController.Instance.SaveMapObject(mapObj);
        MapObjectController mapObj2 = MapObjectController.CreateObject(92001);
        mapObj2.State.SetMapSnapPosition(new Vector2(3, 3));
        TileMapController.Instance.SaveMapObject(mapObj2);
        MapObjectController mapObj3 = MapObjectController.CreateObject(92001);
        mapObj3.State.SetMapSnapPosition(new Vector2(3, 5));
        TileMapController.Instance.SaveMapObject(mapObj3);
        MapObjectController mapObj4 = MapObjectController.CreateObject(92001);
        mapObj4.State.SetMapSnapPosition(new Vector2(3, 7));
        TileMapController.Instance.SaveMapObject(mapObj4);
    }
	
	/// <summary>
	/// Clears Facebook login, tutorial and shop flags, age gate, offers, notification prefs and the
	/// online save. ResetApp runs last, after every reset has been issued.
	/// </summary>
	public void ClearSavegame()
	{
        // Delete Facebook
        FacebookManager.Logout();

        // / Delete tutorial values
        ResetTutorial();

		ResetNewItemsInShop();
        
        // Delete AgeGate PlayerPrefs
        PlayerPrefs.DeleteKey("ppAgeGateActive");
        PlayerPrefs.DeleteKey("ppAgeConfirmed");
        
        // Delete current offers
        OfferController.DeletePrefabs();
        
        // Delete experienceOffset and push token
        PlayerPrefs.DeleteKey("experienceOffset");
        PlayerPrefs.DeleteKey(NotificationController.PUSH_TOKEN_PREF_KEY);
        
        // Delete last notification firing times
        for( var i = 0; i < 10; ++i )
        {
            // Deletes keys PP_Last_Notif_Time_0 through PP_Last_Notif_Time_9; indices from 10 up
            // are left in place.
            var playerPrefKey = string.Format("PP_Last_Notif_Time_{0}", i);
            PlayerPrefs.DeleteKey(playerPrefKey);
        }

        ELVIVEX.OnlineGameBridge.Instance.ResetSaveGame();

        // Reset the app with latest file
        ApplicationController.Instance.ResetApp();
    }

	public void StartTutorial()
	{
		// Starts the tutorial at index 0, then closes the cheat menu.
		TutorialController.Instance.Run(0);
		
		// close menu
		GameObject go = MenuController.Instance.GetMenuObject("CheatMenu");
		// Closing is skipped when no CheatMenu object comes back.
		if(go != null)
		{
			go.GetComponent<CheatMenu>().Close();	
		}
	}

	
	public void ResetTutorial()
	{
		// Clear as running tutorial true
		TutorialController.Instance.ClearTutorialPlayerPrefs(true, -1);
	}

    public void SkipTutorial()
    {
    }
	
	public void ResetNewItemsInShop()
	{
		PlayerPrefs.DeleteKey("newItemsPrefKey");
		PlayerPrefs.DeleteKey("newProductsPrefKey");
	}


    // toggle cheat menu on/off
    public void ToggleCheatMenu()
    {
        CheatMenu cm = CheatMenu.Create();
        // isActive decides the direction, so calling this while the menu is closed opens it.
        if(cm.isActive)
        {
            cm.Close();
        }
        else
        {
            cm.Open();
        }

    }

    // Open shop menu on the bottom storage tab.
    public void OpenStorageMenu()
    {
        // Each Open method opens its target menu first and then toggles. This closes the cheat
        // menu only if it is active at that point.
        GameObject go = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<CombinedStashMenu>());
        CombinedStashMenu stashMenu = go.GetComponent<CombinedStashMenu>();
        stashMenu.OpenWithTab(CombinedStashMenu.Tabs.Storage);

        // close cheat menu
        this.ToggleCheatMenu();
    }

    // Open order menu
    public void OpenOrderMenu()
    {
        GameObject go = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<OrderMenu>());
        OrderMenu orderMenu = go.GetComponent<OrderMenu>();
        orderMenu.Open();

        // close cheat menu
        ToggleCheatMenu();
    }

    // Open shop menu on the bottom food tab.
    public void OpenFoodStashMenu()
    {
        GameObject go = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<CombinedStashMenu>());
        CombinedStashMenu foodStashMenu = go.GetComponent<CombinedStashMenu>();
        foodStashMenu.OpenWithTab(CombinedStashMenu.Tabs.Food);

        // close cheat menu
        ToggleCheatMenu();
    }

    // Open shop menu on the bottom ingredients tab.
    public void OpenCombinedStashMenu()
    {
        GameObject go = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<CombinedStashMenu>());
        CombinedStashMenu stashMenu = go.GetComponent<CombinedStashMenu>();
        stashMenu.OpenWithTab(CombinedStashMenu.Tabs.Ingredients);

        // close cheat menu
        this.ToggleCheatMenu();
    }

    // Open daily rewards menu
    public void OpenDailyRewardsMenu()
    {
        GameObject go = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<DailyRewardsMenu>());
        DailyRewardsMenu rewardsMenu = go.GetComponent<DailyRewardsMenu>();
        rewardsMenu.Open();

        // close cheat menu
        ToggleCheatMenu();
    }

    // Open quest menu
    public void OpenQuestMenu()
    {
        GameObject go = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<QuestMenu>());
        QuestMenu questMenu = go.GetComponent<QuestMenu>();
        questMenu.Open();

        // close cheat menu
        ToggleCheatMenu();
    }

    // Open plot production menu
    public void OpenPlotProductionMenu()
    {
        GameObject go = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<PlotProductionMenu>());
        PlotProductionMenu plotMenu = go.GetComponent<PlotProductionMenu>();

        IngredientPlotProfile plotProfile = ApplicationController.Instance.GameProfile.GetProfile<IngredientPlotProfile>(47001);

        // close cheat menu
        ToggleCheatMenu();
    }

    // Create map object
    public void CreateIngredientPlotMapObject()
    {
        // Uses SetMapPosition with rotation 0, unlike addItemToScene, which uses the snap setter.
        int mapObjectId = 47001;
        MapObjectController mapObj = MapObjectController.CreateObject(mapObjectId);
        mapObj.SetRotation(0);
        mapObj.State.SetMapPosition(new Vector2(14, 7));
        TileMapController.Instance.SaveMapObject(mapObj);
    }

    public void CreateAnimalFarmMapObject()
    {
        int mapObjectId = 47501;
        MapObjectController mapObj = MapObjectController.CreateObject(mapObjectId);
        mapObj.SetRotation(0);
        mapObj.State.SetMapPosition(new Vector2(8, 8));
        TileMapController.Instance.SaveMapObject(mapObj);
    }

    // Clean assets cache
    public void CleanCache()
    {
        // Clears both the controller's bundle data and Unity's download cache.
        AssetBundlesController.Instance.CleanAssetBundleData();
        Caching.CleanCache();
    }

    public void CompleteAllPendingPurchases()
    {
        // Only products with PurchaseType.Regular are collected; all other purchase types are left
        // out.
        var allInAppProfiles = GameProfile.Instance.GetAllProfiles<InAppProfile>().Cast<InAppProfile>().ToList();
        var inAppConsumables = new List<InAppProfile>();

        // Get consumable  subscription and nonconsumable
        var regularProducts = allInAppProfiles.Where(p => p.PurchaseType == PurchaseType.Regular).ToList();
        inAppConsumables.AddRange(regularProducts);

        // The array length equals the number of Regular products; with none, an empty array is
        // passed on.
        var pendingProductIds = new string[inAppConsumables.Count];

        for( var i = 0; i < inAppConsumables.Count; i++ )
        {
            pendingProductIds[i] = inAppConsumables[i].ProductId;
        }

        // Attempt to complete given pending products
        ApplicationController.Instance.IAPController.Manager.CompleteAllPendingPurchases(pendingProductIds);
    }

    public void ToggleDevConsole()
    {
        GameController.Instance.DevConsoleController.Toggle();
    }
}
