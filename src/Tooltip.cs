/*
 * The one shared tooltip, made from Menus/Tooltip on the Popups layer. CreateAt shows it at a
 * point with the given anchor side, SetupGeneric fills its labels, AdjustPosition keeps it inside
 * the canvas and Hide hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    private const string PREFAB_PATH = "Tooltip";

    /// <summary>
    /// Distance between the target point and the tooltip's edge.
    /// </summary>
    private const float ANCHOR_GAP = 10f;

    private static Tooltip _instance;

    private ObjectMap _objectMap;

    public TooltipAnchor Anchor { get; private set; }

    /// <summary>
    /// Shows the tooltip with its anchor side at position, in the canvas layer's space.
    /// </summary>
    public static Tooltip CreateAt(Vector3 position, TooltipAnchor anchor)
    {
        if (_instance == null)
        {
            GameObject go = MenuController.Instance.GetMenuObject(PREFAB_PATH, true);
            _instance = go.GetComponent<Tooltip>() ?? go.AddComponent<Tooltip>();
        }

        _instance.Anchor = anchor;
        _instance.gameObject.SetActive(true);
        _instance.transform.SetAsLastSibling();
        _instance.transform.position = position + Offset(anchor, _instance.Size());
        return _instance;
    }

    public static void Hide()
    {
        if (_instance != null)
        {
            _instance.gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        _objectMap = GetComponent<ObjectMap>();
    }

    /// <summary>
    /// Fills the tooltip: each item's part shows its localized text, and the other text parts are
    /// hidden.
    /// </summary>
    public Tooltip SetupGeneric(List<TooltipItem> items)
    {
        if (_objectMap == null)
        {
            _objectMap = GetComponent<ObjectMap>();
        }

        foreach (KeyValuePair<string, GameObject> part in _objectMap.AllParts())
        {
            if (part.Value != null && part.Value.GetComponent<Text>() != null)
            {
                part.Value.SetActive(false);
            }
        }

        foreach (TooltipItem item in items)
        {
            Text label = _objectMap.Get<Text>(item.Key);
            if (label != null)
            {
                label.gameObject.SetActive(true);
                label.text = LocalizationController.GetText(item.Text);
            }
        }
        return this;
    }

    /// <summary>
    /// Moves the tooltip so that its rect lies inside the canvas.
    /// </summary>
    public Tooltip AdjustPosition()
    {
        RectTransform canvas = MenuController.Instance.GetCanvas().GetComponent<RectTransform>();
        if (canvas == null)
        {
            return this;
        }

        Vector2 half = Size() / 2f;
        Vector2 area = canvas.rect.size;
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, half.x, Mathf.Max(half.x, area.x - half.x));
        pos.y = Mathf.Clamp(pos.y, half.y, Mathf.Max(half.y, area.y - half.y));
        transform.position = pos;
        return this;
    }

    private Vector2 Size()
    {
        RectTransform rect = GetComponent<RectTransform>();
        return rect != null ? rect.sizeDelta : Vector2.zero;
    }

    private static Vector3 Offset(TooltipAnchor anchor, Vector2 size)
    {
        switch (anchor)
        {
            case TooltipAnchor.Up:
                return new Vector3(0f, -(size.y / 2f + ANCHOR_GAP), 0f);
            case TooltipAnchor.Left:
                return new Vector3(size.x / 2f + ANCHOR_GAP, 0f, 0f);
            case TooltipAnchor.Right:
                return new Vector3(-(size.x / 2f + ANCHOR_GAP), 0f, 0f);
            default:
                return new Vector3(0f, size.y / 2f + ANCHOR_GAP, 0f);
        }
    }
}
