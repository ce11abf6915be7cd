/*
 * Sits on the UI canvas and owns its layers and menus. Awake makes one child per CanvasLayer,
 * named after the layer, in the enum's back-to-front order. GetMenuObject makes a menu from its
 * view under Menus/ the first time it is asked for, keeps it, and hands back the same object
 * afterwards; a new menu starts closed (inactive) with its Init done. The splash screen shows
 * from the start until the restaurant has loaded.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Folder under Resources holding the menu views.
    /// </summary>
    public const string MenusFolder = "Menus/";

    private const string SPLASH_SCREEN_PATH = "SplashScreen";

    public static MenuController Instance { get; private set; }

    /// <summary>
    /// The loading screen; when not set in the view, it is made from Menus/SplashScreen on first
    /// use.
    /// </summary>
    [SerializeField]
    private GameObject _splashScreen;

    private readonly Dictionary<CanvasLayer, Transform> _layers = new Dictionary<CanvasLayer, Transform>();
    private readonly Dictionary<string, GameObject> _menus = new Dictionary<string, GameObject>();
    private IDisposable _savegameLoaded;

    private void Awake()
    {
        Instance = this;
        CreateLayers();
        GetSplashScreen().SetActive(true);
        _savegameLoaded = EventManager.EventBus.Receive<SavegameLoaded>().Subscribe(_ => HideSplashScreen());
    }

    private void OnDestroy()
    {
        _savegameLoaded.Dispose();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void CreateLayers()
    {
        foreach (CanvasLayer layer in Enum.GetValues(typeof(CanvasLayer)))
        {
            Transform existing = transform.Find(layer.ToString());
            if (existing == null)
            {
                var layerObject = new GameObject(layer.ToString());
                layerObject.AddComponent<RectTransform>();
                layerObject.transform.SetParent(transform, false);
                existing = layerObject.transform;
            }
            existing.SetSiblingIndex((int)layer);
            _layers[layer] = existing;
        }
    }

    /// <summary>
    /// The canvas object, which carries the Canvas, CanvasScaler and RectTransform.
    /// </summary>
    public GameObject GetCanvas()
    {
        return gameObject;
    }

    public Transform GetCanvasLayer(CanvasLayer layer)
    {
        if (_layers.Count == 0)
        {
            CreateLayers();
        }
        return _layers[layer];
    }

    /// <summary>
    /// Moves uiObject under the given layer, keeping its local position, rotation and scale.
    /// </summary>
    public void AttachToCanvas(GameObject uiObject, CanvasLayer layer)
    {
        uiObject.transform.SetParent(GetCanvasLayer(layer), false);
    }

    /// <summary>
    /// The menu made from Menus/prefabPath, made on first request on the Menus layer, or on the
    /// Popups layer when onTop is set. Null, with a warning, when there is no such view.
    /// </summary>
    public GameObject GetMenuObject(string prefabPath, bool onTop = false)
    {
        GameObject menu;
        if (_menus.TryGetValue(prefabPath, out menu) && menu != null)
        {
            return menu;
        }

        GameObject prefab = Resources.Load<GameObject>(MenusFolder + prefabPath);
        if (prefab == null)
        {
            Debug.LogWarning("MenuController: no menu view at " + MenusFolder + prefabPath);
            return null;
        }

        menu = Instantiate(prefab, GetCanvasLayer(onTop ? CanvasLayer.Popups : CanvasLayer.Menus), false);
        menu.name = prefabPath.Substring(prefabPath.LastIndexOf('/') + 1);
        _menus[prefabPath] = menu;

        BaseMenu baseMenu = menu.GetComponent<BaseMenu>();
        if (baseMenu != null)
        {
            baseMenu.EnsureInit();
            menu.SetActive(false);
        }

        return menu;
    }

    public T GetMenuObject<T>(string prefabPath, bool onTop = false)
    {
        GameObject menu = GetMenuObject(prefabPath, onTop);
        return menu != null ? menu.GetComponent<T>() : default(T);
    }

    /// <summary>
    /// True when a menu made here under that path or object name is open (active).
    /// </summary>
    public bool IsMenuActive(string menuName)
    {
        foreach (KeyValuePair<string, GameObject> pair in _menus)
        {
            GameObject menu = pair.Value;
            if (menu == null || (pair.Key != menuName && menu.name != menuName))
            {
                continue;
            }

            BaseMenu baseMenu = menu.GetComponent<BaseMenu>();
            if (menu.activeInHierarchy && (baseMenu == null || baseMenu.IsOpen))
            {
                return true;
            }
        }
        return false;
    }

    public GameObject GetSplashScreen()
    {
        if (_splashScreen == null)
        {
            _splashScreen = GetMenuObject(SPLASH_SCREEN_PATH, true);
        }
        return _splashScreen;
    }

    public void HideSplashScreen()
    {
        GetSplashScreen().SetActive(false);
    }
}
