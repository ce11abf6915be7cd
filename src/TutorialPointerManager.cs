/*
 * Shows the tutorial's pointing hand over map objects. The pointer comes from the view
 * Menus/TutorialPointer, sits on the Reactions canvas layer and follows its target through
 * FollowGlobalPosition. The manager makes itself on first use.
 */
using UnityEngine;

public class TutorialPointerManager : MonoBehaviour
{
    private const string POINTER_VIEW = "Menus/TutorialPointer";

    /// <summary>
    /// Seconds an auto-hiding pointer stays.
    /// </summary>
    public const float AutoHideTime = 3f;

    private static TutorialPointerManager _instance;

    private GameObject _pointer;

    public static TutorialPointerManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("TutorialPointerManager").AddComponent<TutorialPointerManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The object pointed at, or null when no pointer shows.
    /// </summary>
    public GameObject Target { get; private set; }

    /// <summary>
    /// Points at a map object, offset in screen units, until HidePointer is called.
    /// </summary>
    public void PointOnMapObject(GameObject target, Vector2 offset)
    {
        CancelInvoke("HidePointer");

        GameObject pointer = GetPointer();
        MenuController.Instance.AttachToCanvas(pointer, CanvasLayer.Reactions);

        FollowGlobalPosition follow = pointer.GetComponent<FollowGlobalPosition>() ?? pointer.AddComponent<FollowGlobalPosition>();
        follow.Target = target.transform;
        follow.Offset = new Vector3(offset.x, offset.y, 0f);
        follow.OverrideTargetSpace = true;
        follow.OverriddenTargetSpace = PointerTargetCoordinateSystem.World;
        follow.Active = true;

        Target = target;
        pointer.SetActive(true);
    }

    /// <summary>
    /// Points at a map object and hides the pointer after AutoHideTime seconds.
    /// </summary>
    public void PointOnMapObjectWithAutoHide(GameObject target, Vector2 offset)
    {
        PointOnMapObject(target, offset);
        Invoke("HidePointer", AutoHideTime);
    }

    public void HidePointer()
    {
        CancelInvoke("HidePointer");
        Target = null;
        if (_pointer != null)
        {
            FollowGlobalPosition follow = _pointer.GetComponent<FollowGlobalPosition>();
            if (follow != null)
            {
                follow.Active = false;
            }
            _pointer.SetActive(false);
        }
    }

    private GameObject GetPointer()
    {
        if (_pointer == null)
        {
            GameObject view = Resources.Load<GameObject>(POINTER_VIEW);
            _pointer = view != null ? Instantiate(view) : new GameObject("TutorialPointer");
            _pointer.name = "TutorialPointer";
        }
        return _pointer;
    }
}
