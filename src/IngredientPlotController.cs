using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An ingredient plot: one subplot per production slot, each growing one product. Ripe subplots
/// are harvested by dragging over them in the plot collect menu; the harvest goes to the stash.
/// </summary>
public class IngredientPlotController : IngredientProductionBuildingController {

	/// <summary>
	/// One subplot as the collect menu sees it. Product is the ripe product on it, or null.
	/// </summary>
	[Serializable]
	public class SubplotData {
		public GameObject Subplot;
		public SubplotDropArea DropArea;
		public ProductController Product;
		public bool IsUnlocked;
	}

	/// <summary>
	/// Subplots on the plot; the first NumSlots of them are unlocked.
	/// </summary>
	[SerializeField]
	private int maxSubplots = 4;

	/// <summary>
	/// Half the side, in pixels, of the square around the pointer that must touch a subplot's drop
	/// area to harvest it.
	/// </summary>
	public float DragSensitivityRadius = 30f;

	private readonly List<GameObject> subplots = new List<GameObject>();

	public override void OnTap(PointerEventData data, GameObject exactObjectTapped = null) {
		base.OnTap(data, exactObjectTapped);
		if (State.IsUnpacking) {
			return;
		}
		if (finishedProducts.Count > 0) {
			OpenCollectMenu();
		}
		else {
			FocusToProduction();
		}
	}

	/// <summary>
	/// Opens the collect menu with the current subplots and harvests each subplot the drag passes.
	/// </summary>
	public void OpenCollectMenu() {
		PlotCollectMenu menu = PlotCollectMenu.Create();
		menu.IngredientCollected -= OnSubplotCollected;
		menu.IngredientCollected += OnSubplotCollected;
		menu.Open(this, GetSubplotData());
	}

	private void OnSubplotCollected(GameObject subplot) {
		CollectFromSubplot(subplot);
	}

	/// <summary>
	/// The subplots in slot order with the ripe product on each.
	/// </summary>
	public SubplotData[] GetSubplotData() {
		EnsureSubplots();
		SubplotData[] result = new SubplotData[subplots.Count];
		for (int i = 0; i < subplots.Count; i++) {
			result[i] = new SubplotData {
				Subplot = subplots[i],
				DropArea = subplots[i].GetComponent<SubplotDropArea>(),
				Product = FinishedProductInSlot(i),
				IsUnlocked = i < State.NumSlots
			};
		}
		return result;
	}

	/// <summary>
	/// Harvests the ripe product of the subplot into the stash. False when the subplot has none or
	/// the stash is full.
	/// </summary>
	public bool CollectFromSubplot(GameObject subplot) {
		int slot = subplots.IndexOf(subplot);
		ProductController product = FinishedProductInSlot(slot);
		if (product == null) {
			return false;
		}
		return CollectIngredient(finishedProducts.IndexOf(product));
	}

	private ProductController FinishedProductInSlot(int slot) {
		foreach (ProductController product in finishedProducts) {
			if (product.Index == slot) {
				return product;
			}
		}
		return null;
	}

	/// <summary>
	/// Subplot objects "Subplot0".. under the plot, made when missing.
	/// </summary>
	private void EnsureSubplots() {
		for (int i = subplots.Count; i < maxSubplots; i++) {
			string subplotName = "Subplot" + i;
			Transform existing = transform.Find(subplotName);
			GameObject subplot = existing != null ? existing.gameObject : new GameObject(subplotName);
			if (existing == null) {
				subplot.transform.SetParent(transform, false);
				subplot.transform.localPosition = new Vector3(i % 2, 0f, i / 2);
			}
			if (subplot.GetComponent<SubplotDropArea>() == null) {
				subplot.AddComponent<SubplotDropArea>();
			}
			subplots.Add(subplot);
		}
	}
}
