/*
 * Base of every menu and popup. Init runs once, on Awake or on the first Open, and caches the
 * ObjectMap, CanvasGroup and Animator of the menu's root. Open activates the menu, puts it in
 * front of its canvas layer, hides the HUD elements the menu asked for, publishes MenuOpened with
 * the class name and, once the open transition has passed, calls OpenFinished. Close plays the
 * close transition, shows the HUD elements again and deactivates the menu when the transition
 * ends. Subscriptions made with subscribe are dropped when the menu is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseMenu : MonoBehaviour
{
    /// <summary>
    /// Seconds the open and close transitions take; OpenFinished runs and a closed menu is
    /// deactivated this long after Open and Close.
    /// </summary>
    public const float TransitionTime = 0.25f;

    private const string AK_IS_OPEN = "IsOpen";

    protected ObjectMap _objectMap;
    protected CanvasGroup _canvasGroup;
    protected Animator _animator;

    private bool _initialized;
    private bool _isOpen;
    private bool _hudHidden;
    private HudElement[] _hudElementsToHide = new HudElement[0];
    private Coroutine _transition;
    private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

    /// <summary>
    /// True from Open until Close.
    /// </summary>
    public bool isActive { get { return _isOpen; } }

    public bool IsOpen { get { return _isOpen; } }

    public ObjectMap ObjectMap { get { EnsureInit(); return _objectMap; } }

    /// <summary>
    /// The view path of a menu class under Menus/: its [PrefabLocation] or, without one, the class
    /// name.
    /// </summary>
    public static string GetPrefabPath<T>() where T : BaseMenu
    {
        return GetPrefabPath(typeof(T));
    }

    public static string GetPrefabPath(Type menuType)
    {
        return PrefabLocationAttribute.GetLocation(menuType) ?? menuType.Name;
    }

    protected virtual void Awake()
    {
        EnsureInit();
    }

    /// <summary>
    /// Runs Init the first time it is called; later calls do nothing.
    /// </summary>
    public void EnsureInit()
    {
        if (_initialized)
        {
            return;
        }

        _initialized = true;
        Init();
    }

    protected virtual void Init()
    {
        _objectMap = GetComponent<ObjectMap>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _animator = GetComponent<Animator>();

        Localize();
    }

    /// <summary>
    /// Reads the menu's strings from LocalizationController.
    /// </summary>
    protected virtual void Localize()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
        _subscriptions.ForEach(s => s.Dispose());
        _subscriptions.Clear();
    }

    /// <summary>
    /// Subscribes handler to source until the menu is disabled.
    /// </summary>
    protected IDisposable subscribe<T>(IObservable<T> source, Action<T> handler)
    {
        IDisposable subscription = source.Subscribe(handler);
        _subscriptions.Add(subscription);
        return subscription;
    }

    /// <summary>
    /// The HUD elements hidden while this menu is open.
    /// </summary>
    protected void SetHudElementsToHide(params HudElement[] elements)
    {
        _hudElementsToHide = elements ?? new HudElement[0];
    }

    public virtual void Open()
    {
        EnsureInit();

        StopTransition();
        _isOpen = true;

        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = 1f;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
        }

        if (_animator != null)
        {
            _animator.SetBool(AK_IS_OPEN, true);
        }

        HideHud();

        EventManager.EventBus.Publish(new MenuOpened(GetType().Name));

        _transition = StartCoroutine(FinishTransition(true));
    }

    /// <summary>
    /// Runs when the open transition has ended.
    /// </summary>
    public virtual void OpenFinished()
    {
    }

    public virtual void Close()
    {
        if (!_isOpen)
        {
            return;
        }

        _isOpen = false;
        StopTransition();

        if (_canvasGroup != null)
        {
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        if (_animator != null)
        {
            _animator.SetBool(AK_IS_OPEN, false);
        }

        ShowHud();

        if (gameObject.activeInHierarchy)
        {
            _transition = StartCoroutine(FinishTransition(false));
        }
        else
        {
            CloseFinished();
        }
    }

    /// <summary>
    /// Runs when the close transition has ended: the menu is deactivated.
    /// </summary>
    public virtual void CloseFinished()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator FinishTransition(bool opening)
    {
        yield return new WaitForSeconds(TransitionTime);

        _transition = null;
        if (opening)
        {
            OpenFinished();
        }
        else
        {
            CloseFinished();
        }
    }

    private void StopTransition()
    {
        if (_transition != null)
        {
            StopCoroutine(_transition);
            _transition = null;
        }
    }

    private void HideHud()
    {
        if (_hudHidden || _hudElementsToHide.Length == 0 || this is HudMenu)
        {
            return;
        }

        HudMenu hud = HudMenu.Instance;
        if (hud != null)
        {
            hud.HideElements(_hudElementsToHide);
            _hudHidden = true;
        }
    }

    private void ShowHud()
    {
        if (!_hudHidden)
        {
            return;
        }

        _hudHidden = false;
        HudMenu hud = HudMenu.Instance;
        if (hud != null)
        {
            hud.ShowElements(_hudElementsToHide);
        }
    }

    protected virtual void OnDestroy()
    {
        ShowHud();
    }
}
