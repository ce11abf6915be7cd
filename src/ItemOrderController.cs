/*
 * Storage element that opens the order menu when tapped, tells the tribe's waiter when placement
 * editing starts and ends, and fits its navmesh obstacle to its rotation.
 */
using UnityEngine.AI;
using UnityEngine;
using UnityEngine.EventSystems;

/*
 * Used to take new orders from customers with a new item
 */
public class ItemOrderController : StorageElementController
{
    public ItemOrderController()
    {
    }

    public new ItemOrderState State
    {
        get => (ItemOrderState)state;
        set => base.State = value;
    }

    public override void OnTap(PointerEventData data, GameObject exactObjectTapped = null)
    {
        base.OnTap(data);

        var menuObject = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<OrderMenu>(), true);
        var menu = menuObject.GetComponent<OrderMenu>();
        menu.Open();
    }

    public override void EnteringPlacementMode()
    {
        TribeController.Instance.Waiter.OrderItemStartedEdit();
        base.EnteringPlacementMode();
    }

    public override void ExitingPlacementMode()
    {
        base.ExitingPlacementMode();
        // Unity calls this by name after one second, so renaming the waiter method breaks it
        // without a compile error.
        TribeController.Instance.Waiter.Invoke("OrderItemFinishedEdit", 1f);
    }

    protected override void UpdateNavMeshObstacle()
    {
        var navMeshObstacle = navMeshObject.GetComponent<NavMeshObstacle>();

        // An odd rotation is a quarter turn, so Z and X feed the obstacle in swapped padding; with
        // SizeX 2 and SizeZ 1, rotation 1 gives size (1.05, 1, 3.09), rotation 0 gives (1.7, 1,
        // 2.6).
        if (state.Rotation % 2 == 1)
        {
            navMeshObstacle.center = new Vector3(-0.5f, 0f, -1.3f);
            navMeshObstacle.size = new Vector3(state.SizeZ + 0.05f, 1, state.SizeX + 1.09f);
        }
        else
        {
            navMeshObstacle.center = new Vector3(0.45f, 0f, -0.6f);
            navMeshObstacle.size = new Vector3(state.SizeZ + .7f, 1, state.SizeX + .6f);
        }

        // Carving waits until the obstacle has stayed still for 0.1 seconds.
        navMeshObstacle.carvingTimeToStationary = .1f;
    }
}
