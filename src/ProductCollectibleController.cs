using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A finished product floating over its production building until it is collected. Its
/// "Collectible" child shows the product's icon; a tap on it is a tap on the building.
/// </summary>
public class ProductCollectibleController : MonoBehaviour, IPointerClickHandler {

	private static readonly Log log = Log.GetLogger("Collectible");

	public ProductProfile Profile { get; private set; }

	public ProductionBuildingController Building { get; private set; }

	/// <summary>
	/// Last message shown over the collectible.
	/// </summary>
	public string Message { get; private set; }

	/// <summary>
	/// Creates the collectible under the building at the given local position.
	/// </summary>
	public static ProductCollectibleController Create(ProductProfile profile, ProductionBuildingController building, Vector3 localPosition) {
		GameObject root = new GameObject("ProductCollectible");
		GameObject icon = new GameObject("Collectible");
		icon.transform.SetParent(root.transform, false);
		icon.AddComponent<SpriteRenderer>().sprite = IconMap.Instance.GetProfileIcon(profile);

		root.transform.SetParent(building.transform, false);
		root.transform.localPosition = localPosition;

		ProductCollectibleController collectible = root.AddComponent<ProductCollectibleController>();
		collectible.Profile = profile;
		collectible.Building = building;
		return collectible;
	}

	public void ShowMessage(string message) {
		Message = message;
		log.D("{0}: {1}", name, message);
	}

	/// <summary>
	/// A tap on the collectible is a tap on its building, routed like any map tap.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		if (Building != null) {
			TouchController.Instance.Tap(Building, eventData);
		}
	}
}
