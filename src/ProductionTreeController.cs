using UnityEngine;

/// <summary>
/// A tree that grows its product again in every slot after each harvest. The save keeps, per slot,
/// the time of the last harvest; the product regrows ProductionTime seconds after it.
/// </summary>
public class ProductionTreeController : FactoryController {

	/// <summary>
	/// The product this tree grows: the first product made by its profile.
	/// </summary>
	public ProductProfile GrownProduct {
		get {
			foreach (ProductProfile product in GameProfile.Instance.GetAllProfiles<ProductProfile>()) {
				if (product.ApplianceId == Profile.ProfileId) {
					return product;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Restarts growth in slot i from the i-th saved harvest time; a missing list leaves the tree
	/// empty.
	/// </summary>
	public void LoadWithTimestamps(JSONObject timestamps) {
		ProductProfile product = GrownProduct;
		if (timestamps == null || timestamps.list == null || product == null) {
			return;
		}
		for (int i = 0; i < timestamps.list.Count; i++) {
			double harvested = timestamps.list[i].d;
			AddToProductionFromTasks(product, harvested, harvested + product.ProductionTime, i);
		}
	}
}
