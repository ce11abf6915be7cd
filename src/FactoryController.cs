using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A factory making ingredients for the stash. A tap on a locked factory activates it; a tap on
/// an open one collects the first finished ingredient, or opens production when none waits.
/// </summary>
public class FactoryController : IngredientProductionBuildingController {

	public override void OnTap(PointerEventData data, GameObject exactObjectTapped = null) {
		base.OnTap(data, exactObjectTapped);
		if (State.IsUnpacking) {
			return;
		}
		if (!IsOpen) {
			ActivateBuilding();
		}
		else if (finishedProducts.Count > 0) {
			CollectIngredient(0);
		}
		else {
			FocusToProduction();
		}
	}
}
