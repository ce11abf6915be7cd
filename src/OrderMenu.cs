/*
 * Builds the orders screen each time it opens. It clears the list, creates one toggle slot per
 * order from OrdersController, pads with blank slots up to a minimum, and switches the first order
 * on. Switching a slot on fills the sidebar with the customer portrait, up to four required dishes
 * shown as owned/required counts, and a serve button. That button moves the camera to the order's
 * table, focuses the order and closes the menu. Setup reads the headline and button strings cached
 * by Localize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[PrefabLocation("OrderMenu")]
public class OrderMenu : BaseMenu
{
    private string _headline;
    private string _goLabel;

    private ColorMap _colorMap;

    /// <summary>
    /// The list always shows at least this many slots; with 3 orders, 6 blank placeholders are
    /// added.
    /// </summary>
    private const int MIN_NUM_SLOTS = 9;
    /// <summary>
    /// Number of children under "Recipes" hidden before each refresh. The sidebar relies on an
    /// order having no more recipes than "Recipes" has children, since each recipe is shown through
    /// GetChild(i).
    /// </summary>
    private const int MAX_RECIPES = 4;

    /// <summary>
    /// True only while SetupContent runs, so switching the first slot on in code does not play the
    /// selection sound.
    /// </summary>
    private bool _isInSetup;

    protected override void Init()
    {
        base.Init();
        SetHudElementsToHide(new HudElement[3]
        {
            HudElement.LowerHalf,
            HudElement.LeftSide,
            HudElement.RightSide
        });
        _colorMap = GetComponent<ColorMap>();
        _objectMap.Get<Button>("ButtonClose").onClick.AddListener(Close);
    }

    public override void Open()
    {
        base.Open();
        SetupContent();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void Localize()
    {
        _headline = LocalizationController.GetText("Orders");
        _goLabel = LocalizationController.GetText("Serve");
    }

    public override void Close()
    {
        base.Close();
    }

    private void SetupContent()
    {
        _isInSetup = true;

        ClearContent();

        var orderCount = OrdersController.Instance.Orders.Count;
        for (var i = 0; i < orderCount; i++)
        {
            var order = OrdersController.Instance.Orders[i];
            var slot = SetupOrderSlot(order, i);
            // Only the first order is switched on. If the prefab toggle starts off, setting isOn
            // raises onValueChanged, which fills the sidebar through RefreshSidebar.
            if (i != 0)
                continue;
            slot.GetComponent<Toggle>().isOn = true;
        }

        if (orderCount < MIN_NUM_SLOTS)
        {
            for (var i = orderCount; i < MIN_NUM_SLOTS; i++)
            {
                SetupOrderSlot(null);
            }
        }

        _objectMap.Get<NanoText>("Title").localizedText = _headline;
        _objectMap.Get<NanoText>("TextGo").localizedText = _goLabel;

        // The "no orders" text is visible only when the list has no real orders.
        _objectMap.Get<Text>("NoOrdersText").gameObject.SetActive(orderCount == 0);

        _isInSetup = false;
    }

    /// <summary>
    /// Instantiates a slot under OrdersList and adds it to that ToggleGroup, so at most one order
    /// is selected. A null order gives a placeholder showing only EmptySlot, with no listener. For
    /// a real order, idx is captured by the listener and later indexes OrdersController's Orders.
    /// </summary>
    private GameObject SetupOrderSlot(Order order, int idx = -1)
    {
        var emptySlot = order == null;

        var slot = Instantiate(Resources.Load("Menus/OrderMenuSlot") as GameObject);
        slot.transform.SetParent(_objectMap.Get("OrdersList").transform);
        slot.GetComponent<Toggle>().group = _objectMap.Get<ToggleGroup>("OrdersList");

        var orderMenuSlotMap = slot.GetComponent<ObjectMap>();

        orderMenuSlotMap.Get("Background").SetActive(!emptySlot);
        orderMenuSlotMap.Get("Xp").SetActive(!emptySlot);
        orderMenuSlotMap.Get("Coin").SetActive(!emptySlot);
        orderMenuSlotMap.Get("EmptySlot").SetActive(emptySlot);

        orderMenuSlotMap.Get("Checkmark").SetActive(false);

        if (!emptySlot)
        {
            slot.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool isActive)
            {
                RefreshSidebar(isActive, idx, slot);
            });

            var reward = order.GetOrderReward();

            // Without the affection parameter the multiplier stays 1, but no tip is added.
            var mult = 1f;
            if (ApplicationController.Instance.Parameters.ApplyAffectionToServingReward)
            {
                // Example: AffectionReceived 49.2 rounds up to 50, giving 150, so mult = 1.5 - 1 =
                // 0.5. A coin reward of 30 gets a tip of 15 and shows 45. Affection of zero or
                // below clamps to 100, so mult is 0 and there is no tip.
                var affection = (int) Math.Ceiling(order.TableSet.table.State.AffectionReceived) + 100;
                mult = Math.Max(0, Math.Max(affection, 100)/100f - 1);

                var tip = (int) Math.Ceiling(reward.soft * mult);
                reward.soft += tip;
            }

            orderMenuSlotMap.Get<Text>("XpLabel").text = reward.xp.ToString();
            orderMenuSlotMap.Get<Text>("CoinLabel").text = reward.soft.ToString();

            // "New" shows until the order has been viewed. The checkmark follows
            // order.IsAvailable().
            orderMenuSlotMap.Get("LabelNew").SetActive(!order.IsOrderSeen);
            orderMenuSlotMap.Get("Checkmark").SetActive(order.IsAvailable());
        }

        return slot;
    }

    /// <summary>
    /// Runs for both on and off changes of a slot toggle.
    /// </summary>
    private void RefreshSidebar(bool isActive, int idx, GameObject orderSlot)
    {
        Debug.LogWarning("RefreshSidebar: " + (isActive ? "on" : "off"));

        var activeOrder = OrdersController.Instance.Orders[idx];

        // Deselecting an order that has already been seen only hides its "New" label and leaves
        // the sidebar for the newly selected slot to fill.
        if (!isActive && activeOrder.IsOrderSeen)
        {
            orderSlot.GetComponent<ObjectMap>().Get("LabelNew").SetActive(!activeOrder.IsOrderSeen);

            return;
        }

        if (isActive)
        {
            var profile = ApplicationController.Instance.GameProfile.GetProfile<CharacterProfile>(activeOrder.CustomerId);

            // Fires the refresh animation only when the sidebar is not already playing it, so
            // quickly switching orders does not restart it.
            if (!_objectMap.Get<Animator>("Sidebar").GetCurrentAnimatorStateInfo(0).IsName("OrderSiderbarChange"))
                _objectMap.Get<Animator>("Sidebar").SetTrigger("Refresh");

            SetCustomerImage(profile);
        }

        // Marks the order seen now. Its slot's "New" label is hidden later, when the slot is
        // switched off.
        activeOrder.IsOrderSeen = true;

        var recipes = _objectMap.Get("Recipes");

        for (var i = 0; i < MAX_RECIPES; i++)
            recipes.transform.GetChild(i).gameObject.SetActive(false);

        // Icons follow the sorted order. Required counts are looked up in the Recipes dictionary
        // by each profile's ProfileId.
        var sortedRecipes = activeOrder.GetSortedRecipes();

        for (var i = 0; i < activeOrder.Recipes.Count; i++)
        {
            var recipe = recipes.transform.GetChild(i).gameObject;
            recipe.SetActive(true);

            var foodImg = recipe.GetComponent<Image>();
            foodImg.sprite = IconMap.Instance.GetProfileIcon(sortedRecipes[i]);

            var ownedAmt = FoodStashController.Instance.GetAmount(sortedRecipes[i].ProfileId);
            var requiredAmt = activeOrder.Recipes[sortedRecipes[i].ProfileId];

            // Relies on the recipe prefab layout: child 0 is the checkmark and child 1 is the
            // amount label.
            var checkMark = recipe.transform.GetChild(0).gameObject;
            var amtLabel = recipe.transform.GetChild(1).gameObject;
            var amtText = amtLabel.GetComponent<Text>();

            amtText.text = ownedAmt + "/" + requiredAmt;

            var outline = amtLabel.GetComponent<Outline>();
            var shadow = amtLabel.ReturnTrueShadow();

            // Example: owning 2 of 3 shows "2/3" with a dimmed icon and red text. Owning 3 or more
            // shows the checkmark and green outline.
            if (ownedAmt >= requiredAmt)
            {
                checkMark.SetActive(true);

                foodImg.color = new Color(1f, 1f, 1f, 1f);

                amtText.color = new Color32(255, 255, 255, 255);

                outline.effectColor = new Color32(62, 133, 0, 255);
                shadow.effectColor = new Color32(62, 133, 0, 255);
            }
            else
            {
                checkMark.SetActive(false);

                foodImg.color = new Color(0.8f, 0.8f, 0.8f, 1f);
                amtText.color = new Color32(255, 176, 176, 255);

                outline.effectColor = new Color32(168, 47, 46, 255);
                shadow.effectColor = new Color32(168, 47, 46, 255);
            }

            var recipeControl = recipe.GetComponent<OrderHoldController>();

            var profile = sortedRecipes[i];
            var offset = new Vector3(-20, -5, 0);

            recipeControl.Init(profile, TooltipAnchor.Down, offset);
        }

        var buttonGo = _objectMap.Get("ButtonGo");
        buttonGo.SetActive(true);

        // Clears the previous listener so the button serves only the order now selected.
        buttonGo.GetComponent<Button>().onClick.RemoveAllListeners();

        buttonGo.GetComponent<Button>().onClick.AddListener(() => { GoToCustomer(activeOrder); });

        // Plays the sound only for selections the player makes.
        if (isActive && !_isInSetup)
            SoundController.Instance.PlayGlobalSFX("OrderSelect");
    }

    /// <summary>
    /// A null profile shows the placeholder sprite loaded from Resources. ClearContent uses this to
    /// reset the portrait.
    /// </summary>
    private void SetCustomerImage(CharacterProfile profile = null)
    {
        Sprite iconSprite = null;

        if (profile == null)
            iconSprite = Resources.Load<Sprite>("UI_Assets_Kitty/Other/order_kitty_TEST");
        else
            iconSprite = profile.GetIconSprite();

        var character = _objectMap.Get<Image>("CustomerThumb");

        character.sprite = iconSprite;
        character.enabled = true;
    }

    /// <summary>
    /// Empties the list and resets the portrait, recipe icons and serve button before slots are
    /// rebuilt.
    /// </summary>
    private void ClearContent()
    {
        // The old slots go only at the end of the frame; out of the group, the new first slot
        // switching on does not call their listeners with indexes of an older list.
        foreach (Transform oldSlot in _objectMap.Get("OrdersList").transform)
            oldSlot.GetComponent<Toggle>().group = null;
        _objectMap.Get("OrdersList").transform.RemoveAllChildren();
        SetCustomerImage();

        var recipes = _objectMap.Get("Recipes");

        for (var i = 0; i < MAX_RECIPES; i++)
            recipes.transform.GetChild(i).gameObject.SetActive(false);

        _objectMap.Get("ButtonGo").SetActive(false);
    }

    /// <summary>
    /// Passes 0.3 along with the table position to the camera move, then focuses the order before
    /// closing the menu.
    /// </summary>
    private void GoToCustomer(Order order)
    {
        CameraController.Instance.MoveCameraPivotToPosition(order.TableSet.transform.position, .3f
        );

        order.Focus();

        Close();
    }
}
