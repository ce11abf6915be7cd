/*
 * Treats a buffet table as a storage element for the food stash. A tap opens the combined stash
 * menu on its food tab. A long tap is refused with a message while DisableLongTap is set. On awake
 * it binds to the food stash and takes its empty and full percentages from the buffet-table
 * parameters.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

public class BuffetTableController : StorageElementController {

	public delegate void FoodPlacedOnCounterHandler();
		
	/// <summary>
	/// Only stored and returned through ActiveAppliance. Nothing in this class acts on it.
	/// </summary>
	private ApplianceController activeAppliance;

	GameObject servingsBubble;

	// Arrow pointing to when there is something to collect from the buffet
	GameObject arrow;

	public ApplianceController ActiveAppliance {
		get { return activeAppliance; }
		set { activeAppliance = value; }
	}

	// For marking a meal is already assigned to a gal on service
	public bool DisableLongTap;

	#region States and References

	public BuffetTableState State {
		get {
			return (BuffetTableState) state;
		}
		set {
			base.State = value;
		}
	}

	public StorageElementProfile Profile {
		get { return (StorageElementProfile) state.Profile; }
	}

	#endregion

	#region ObserverPattern
	public event FoodPlacedOnCounterHandler FoodPlacedOnCounter;

	#endregion

	#region Inherited methods
	public override void RefreshState() {
		base.RefreshState();
	}
	
	/// <summary>
	/// The base tap runs before the stash menu is fetched by its prefab path and opened on the food
	/// tab.
	/// </summary>
	public override void OnTap(PointerEventData data, GameObject exactObjectTapped = null) {
		base.OnTap(data);

		GameObject menu = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<CombinedStashMenu>(), true);
		CombinedStashMenu stashMenu = menu.GetComponent<CombinedStashMenu>();

		stashMenu.OpenWithTab(CombinedStashMenu.Tabs.Food);
	}

	public override void OnLongTap(PointerEventData data = null) {
		if (!DisableLongTap) {
			base.OnLongTap();
		} else {
			// The message stays up for 3 seconds, and the base long tap is not run.
			ShowMessage(LocalizationController.GetText("Meal is being served!"), 3f);
		}
	}

	protected override void OnAwoken () {
		// Runs the base first, then replaces the inherited stash reference and thresholds with the
		// food-specific ones.
		base.OnAwoken();

		_stashController = FoodStashController.Instance;
		
		_emptyPercentage = parameters.BuffetTableEmptyPercentage;
		
		_fullPercentage = parameters.BuffetTableFullPercentage;
        
	}

	public override void EnteringPlacementMode() {
		base.EnteringPlacementMode();
	}

	public override void ExitingPlacementMode() {
		base.ExitingPlacementMode();
	}

	protected override void UpdateNavMeshObstacle () {
		NavMeshObstacle obs = navMeshObject.GetComponent<NavMeshObstacle>();

		// For odd rotations, SizeZ 2 and SizeX 1 give size (2.05, 1, 2.09). Even rotations give
		// (2.7, 1, 1.6) at center (0.45, 0, -0.6).
		if (state.Rotation % 2 == 1) {
			obs.center = new Vector3(-0.5f, 0, -1.3f);
			obs.size = new Vector3(state.SizeZ + 0.05f , 1, state.SizeX + 1.09f);
		}
		else {
			obs.center = new Vector3(0.45f, 0, -0.6f);
			obs.size = new Vector3(state.SizeZ + 0.7f, 1, state.SizeX + 0.6f);
		}

		obs.carvingTimeToStationary = 0.1f;
	}
	#endregion
}
