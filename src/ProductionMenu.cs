/*
 * The recipe menu of one appliance. Open(appliance) shows it for that appliance, and GetAppliance
 * tells which appliance it shows. Recipes holds one cell per recipe the appliance makes (name,
 * production time, ingredients; locked above the player's level): a tap starts it when it is
 * unlocked, a slot is free and the stash holds its ingredients, which it takes, and tells the
 * server; otherwise a popup tells why. Queue holds the products not yet finished with their time
 * left, refreshed every second while open; the ones in production can be finished at once for
 * gems priced from the skip-cost profiles.
 */
using System.Collections.Generic;
using System.Linq;
using ELVIVEX;
using Garvolix;
using UnityEngine;
using UnityEngine.UI;

[PrefabLocation("ProductionMenu")]
public class ProductionMenu : BaseMenu
{
    private ProductionBuildingController _appliance;

    public static ProductionMenu Create()
    {
        return MenuController.Instance.GetMenuObject<ProductionMenu>(GetPrefabPath<ProductionMenu>(), true);
    }

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(HudElement.LowerHalf);
    }

    public void Open(ProductionBuildingController appliance)
    {
        _appliance = appliance;
        Open();
        Transform recipes = Clear("Recipes");
        foreach (ProductProfile recipe in GameProfile.Instance.GetAllProfiles<ProductProfile>().Where(p => p.ApplianceId == appliance.Profile.ProfileId))
        {
            GameObject cell = AddCell(recipes, recipe, recipe.ProductionTime);
            SetText(cell, "Ingredients", IngredientsText(recipe.Ingredients));
            cell.transform.Find("Locked").gameObject.SetActive(recipe.UnlockLevel > PlayerState.Instance.Stats.Level);
            SetText(cell, "Locked", string.Format(LocalizationController.GetText("production_locked"), recipe.UnlockLevel));
            cell.GetComponent<Button>().onClick.AddListener(() => StartProduction(recipe));
        }
        CancelInvoke("FillQueue");
        InvokeRepeating("FillQueue", 1f, 1f);
        FillQueue();
    }

    /// <summary>
    /// The appliance the menu was last opened for; null before that.
    /// </summary>
    public ProductionBuildingController GetAppliance()
    {
        return _appliance;
    }

    public override void CloseFinished()
    {
        base.CloseFinished();
        CancelInvoke("FillQueue");
        _appliance = null;
    }

    private void StartProduction(ProductProfile recipe)
    {
        string reason = recipe.UnlockLevel > PlayerState.Instance.Stats.Level ? "production_locked"
            : !StashController.Instance.HasEnough(recipe.Ingredients) ? "production_no_ingredients"
            : !_appliance.CanAddToProduction() ? "production_no_slot" : null;
        if (reason != null)
        {
            var data = new GenericPopupData(LocalizationController.GetText(recipe.Name), string.Format(LocalizationController.GetText(reason), recipe.UnlockLevel),
                IconMap.Instance.GetProfileIcon(recipe), true, LocalizationController.GetText("OK"), null);
            data.SetDismissButton(GenericPopupButtonType.OK);
            CashFlowController.ShowPopup(data);
            return;
        }
        StashController.Instance.Remove(recipe.Ingredients);
        _appliance.AddToProduction(recipe);
        OnlineGameBridge.Instance.Send(GameMessage.CreateProductionStarted(_appliance.State.Uid, recipe.ProfileId));
        FillQueue();
    }

    /// <summary>
    /// One cell per unfinished product of the queue; the ones already started have a skip button.
    /// </summary>
    private void FillQueue()
    {
        Transform queue = Clear("Queue");
        for (int i = 0; i < _appliance.State.ProductionQueue.Count; i++)
        {
            ProductController product = _appliance.State.ProductionQueue[i];
            if (product.IsFinished)
            {
                continue;
            }
            GameObject skip = AddCell(queue, product.Profile, product.TimeLeft).transform.Find("Skip").gameObject;
            skip.SetActive(product.StartTime <= ELVIVEX.Time.CurrentTimeServer);
            int price = Utility.SkipPriceFormula(product.TimeLeft, GameProfile.Instance.GetAllProfiles<SkipCostProfile>());
            SetText(skip, "Price", price.ToString());
            int index = i;
            skip.GetComponent<Button>().onClick.AddListener(() => Skip(index, price));
        }
    }

    /// <summary>
    /// Finishes the product at the queue index for the price, or opens the "need more gems" popup.
    /// </summary>
    private void Skip(int index, int price)
    {
        CashFlowResult result = CashFlowController.Instance.CheckIfEnoughHardCurrency(price);
        if (!result.HasEnough)
        {
            CashFlowController.Instance.OpenIAPMenu(result);
            return;
        }
        _appliance.SkipProduction(index, price);
        FillQueue();
    }

    /// <summary>
    /// The list of the part with every cell but its first, hidden one destroyed.
    /// </summary>
    private Transform Clear(string part)
    {
        Transform list = _objectMap.Get(part).transform;
        for (int i = list.childCount - 1; i > 0; i--)
        {
            Destroy(list.GetChild(i).gameObject);
        }
        return list;
    }

    /// <summary>
    /// A shown copy of the list's first cell, named after the product, with its name and the time.
    /// </summary>
    private static GameObject AddCell(Transform list, ProductProfile product, double seconds)
    {
        GameObject cell = Instantiate(list.GetChild(0).gameObject, list);
        cell.name = product.ProfileId.ToString();
        cell.SetActive(true);
        SetText(cell, "Name", LocalizationController.GetText(product.Name));
        SetText(cell, "Time", seconds.PrettyTimeInterval());
        return cell;
    }

    /// <summary>
    /// The ingredients by name and amount, e.g. "Tomato x5, Flour x2".
    /// </summary>
    public static string IngredientsText(Dictionary<int, int> ingredients)
    {
        return string.Join(", ", ingredients.Select(i => GameProfile.Instance.GetProfile<ProductProfile>(i.Key).Name + " x" + i.Value));
    }

    private static void SetText(GameObject cell, string child, string text)
    {
        cell.transform.Find(child).GetComponent<Text>().text = text;
    }
}
