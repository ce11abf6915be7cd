/*
 * The always-present HUD: currency, level and stash buttons on the HUD canvas layer. Menus hide
 * parts of it while they are open; each part is counted, so it shows again only when every menu
 * that hid it has closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[PrefabLocation("HUD")]
public class HudMenu : BaseMenu
{
    private const string OMK_FOOD_STASH_INDICATOR = "FoodStashIndicator";
    private const string OMK_STASH_INDICATOR = "StashIndicator";
    private const string OMK_FREEBIE_BUTTON = "FreebieButton";
    private const string OMK_FREEBIE_TIME = "FreebieTimeLabel";

    private readonly Dictionary<HudElement, int> _hideCounts = new Dictionary<HudElement, int>();

    /// <summary>
    /// The HUD made by Create, or null before that.
    /// </summary>
    public static HudMenu Instance { get; private set; }

    public BaseStashNotificator FoodStashIndicator
    {
        get { return ObjectMap.Get<BaseStashNotificator>(OMK_FOOD_STASH_INDICATOR); }
    }

    public BaseStashNotificator StashIndicator
    {
        get { return ObjectMap.Get<BaseStashNotificator>(OMK_STASH_INDICATOR); }
    }

    /// <summary>
    /// Returns the HUD, making it on the HUD canvas layer the first time.
    /// </summary>
    public static HudMenu Create()
    {
        if (Instance != null)
        {
            return Instance;
        }

        HudMenu hud = MenuController.Instance.GetMenuObject<HudMenu>(GetPrefabPath<HudMenu>());
        MenuController.Instance.AttachToCanvas(hud.gameObject, CanvasLayer.HUD);
        return hud;
    }

    protected override void Init()
    {
        base.Init();
        Instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        subscribe(EventManager.EventBus.Receive<FreebieEventStarted>(), _ => ShowFreebieButton());
        subscribe(EventManager.EventBus.Receive<FreebieEventExpired>(), _ => ObjectMap.Get(OMK_FREEBIE_BUTTON).SetActive(false));
        ShowFreebieButton();
    }

    private void Update()
    {
        if (ObjectMap.Get(OMK_FREEBIE_BUTTON).activeSelf)
        {
            ObjectMap.Get<Text>(OMK_FREEBIE_TIME).text = FreebieController.Instance.RemainingTime.PrettyTimeInterval();
        }
    }

    /// <summary>
    /// The free-gift button shows from the event's start while it runs unclaimed, and goes when it ends.
    /// </summary>
    private void ShowFreebieButton()
    {
        ObjectMap.Get(OMK_FREEBIE_BUTTON).SetActive(FreebieController.Instance.ShouldDisplayHudButton);
    }

    public void OpenFreebiePopup()
    {
        MenuController.Instance.GetMenuObject<FreebiePopup>(GetPrefabPath<FreebiePopup>(), true).Open();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void HideElements(params HudElement[] elements)
    {
        foreach (HudElement element in Expand(elements))
        {
            int count;
            _hideCounts.TryGetValue(element, out count);
            _hideCounts[element] = count + 1;
            SetElementVisible(element, false);
        }
    }

    public void ShowElements(params HudElement[] elements)
    {
        foreach (HudElement element in Expand(elements))
        {
            int count;
            _hideCounts.TryGetValue(element, out count);
            count = Mathf.Max(0, count - 1);
            _hideCounts[element] = count;
            if (count == 0)
            {
                SetElementVisible(element, true);
            }
        }
    }

    private void SetElementVisible(HudElement element, bool visible)
    {
        GameObject part = ObjectMap != null ? ObjectMap.Get(element.ToString()) : null;
        if (part != null)
        {
            part.SetActive(visible);
        }
    }

    /// <summary>
    /// All stands for every other element; each element is listed once.
    /// </summary>
    private static IEnumerable<HudElement> Expand(HudElement[] elements)
    {
        var result = new HashSet<HudElement>();
        foreach (HudElement element in elements)
        {
            if (element == HudElement.All)
            {
                foreach (HudElement each in System.Enum.GetValues(typeof(HudElement)))
                {
                    if (each != HudElement.All)
                    {
                        result.Add(each);
                    }
                }
            }
            else
            {
                result.Add(element);
            }
        }
        return result;
    }
}
