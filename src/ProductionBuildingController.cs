using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A map object that produces: products wait in the state's ProductionQueue until their end time
/// (server time); each finished product gets a collectible over the building and waits in
/// finishedProducts, index for index with collectibles, until it is collected. Sequential buildings
/// start a product when the previous one ends; parallel ones run every slot at once.
/// </summary>
public abstract class ProductionBuildingController : MapObjectController {

	/// <summary>
	/// Height of the first collectible over the building, and the step between collectibles.
	/// </summary>
	private const float COLLECTIBLE_HEIGHT = 2f;
	private const float COLLECTIBLE_STEP = 0.5f;

	protected List<ProductController> finishedProducts = new List<ProductController>();

	protected List<ProductCollectibleController> collectibles = new List<ProductCollectibleController>();

	#region States and references

	public ProductionBuildingState State {
		get { return (ProductionBuildingState)state; }
		set { base.State = value; }
	}

	public ApplianceProfile Profile {
		get { return (ApplianceProfile)state.Profile; }
	}

	#endregion

	public abstract ProductionBuildingType GetProductionBuildingType();

	/// <summary>
	/// True while a product in the queue has not finished.
	/// </summary>
	public bool IsWorking {
		get {
			foreach (ProductController product in State.ProductionQueue) {
				if (!product.IsFinished) {
					return true;
				}
			}
			return false;
		}
	}

	void Update() {
		if (state == null) {
			return;
		}
		List<ProductController> queue = State.ProductionQueue;
		for (int i = 0; i < queue.Count; i++) {
			if (!queue[i].IsFinished && queue[i].IsTimeOver) {
				OnProductionTimePassed(i);
			}
		}
	}

	#region Production

	/// <summary>
	/// A free slot on an unlocked building that is not being unpacked.
	/// </summary>
	public bool CanAddToProduction() {
		return IsUnlocked && !State.IsUnpacking && State.ProductionQueue.Count < State.NumSlots;
	}

	/// <summary>
	/// Queues the product: a sequential building starts it when the last queued one ends, a
	/// parallel one at once. Returns null when there is no free slot.
	/// </summary>
	public ProductController AddToProduction(ProductProfile productProfile) {
		if (!CanAddToProduction()) {
			return null;
		}
		double now = ELVIVEX.Time.CurrentTimeServer;
		double start = now;
		if (Profile.ProductionType == ProductionType.Sequential) {
			foreach (ProductController queued in State.ProductionQueue) {
				start = System.Math.Max(start, queued.EndTime);
			}
		}
		ProductController product = new ProductController(productProfile, this, start, start + productProfile.ProductionTime, FreeSlotIndex());
		State.ProductionQueue.Add(product);
		PlayProductionStarted();
		StartWorkingAnimation();
		return product;
	}

	/// <summary>
	/// Restores a saved production task; one that ended while the game was closed finishes on the
	/// next frame.
	/// </summary>
	public void AddToProductionFromTasks(ProductProfile productProfile, double start, double end, int idx) {
		ProductController product = new ProductController(productProfile, this, start, end, idx);
		State.ProductionQueue.Add(product);
		if (!product.IsTimeOver) {
			StartWorkingAnimation();
		}
	}

	/// <summary>
	/// Finishes the product at the queue index now for the given hard currency price (0 is free).
	/// </summary>
	public void SkipProduction(int index, int price) {
		ProductController product = State.ProductionQueue[index];
		InstantCollect(product, index, price, product.TimeLeft);
	}

	/// <summary>
	/// Moves the finished ingredient at the index into the stash and frees its slot. False, with a
	/// message on the collectible, when the stash is full.
	/// </summary>
	public bool CollectIngredient(int idx) {
		ProductController product = finishedProducts[idx];
		if (!StashController.Instance.CanAdd(1)) {
			collectibles[idx].ShowMessage(LocalizationController.GetText("Stash is full!"));
			return false;
		}
		product.Collect();
		EventManager.EventBus.Publish(new CollectableCollected(product.Profile.ProfileId, null, 1, State.Uid));
		finishedProducts.RemoveAt(idx);
		State.ProductionQueue.Remove(product);
		Destroy(collectibles[idx].gameObject);
		RemoveCollectible(idx);
		return true;
	}

	/// <summary>
	/// Lowest slot index no queued product uses.
	/// </summary>
	private int FreeSlotIndex() {
		int index = 0;
		while (State.ProductionQueue.Exists(product => product.Index == index)) {
			index++;
		}
		return index;
	}

	#endregion

	#region Observer Pattern

	/// <summary>
	/// Called when a product was queued.
	/// </summary>
	public virtual void PlayProductionStarted() {
	}

	/// <summary>
	/// The product at the queue index has finished: it waits for collection with a collectible.
	/// </summary>
	protected virtual void OnProductionTimePassed(int index) {
		ProductController product = State.ProductionQueue[index];
		product.IsFinished = true;
		finishedProducts.Add(product);
		collectibles.Add(CreateCollectible(product.Profile));
		if (!IsWorking) {
			StopWorkingAnimation();
		}
	}

	/// <summary>
	/// Pays the price in hard currency and ends the product's production at once.
	/// </summary>
	protected virtual void InstantCollect(ProductController product, int index, int price, double timeLeft) {
		if (price > 0) {
			PlayerState.Instance.Resources.Subtract(new ResourceDictionary(hard: price));
		}
		product.EndTime = ELVIVEX.Time.CurrentTimeServer;
		// On a sequential building the products queued after it start sooner by the time skipped.
		if (Profile.ProductionType == ProductionType.Sequential) {
			foreach (ProductController next in State.ProductionQueue.GetRange(index + 1, State.ProductionQueue.Count - index - 1)) {
				next.StartTime -= timeLeft;
				next.EndTime -= timeLeft;
			}
		}
		if (!product.IsFinished) {
			OnProductionTimePassed(index);
		}
	}

	/// <summary>
	/// A collectible over the building, stacked above the ones already waiting.
	/// </summary>
	protected virtual ProductCollectibleController CreateCollectible(ProductProfile productProfile, Vector3? offset = null) {
		Vector3 position = CollectiblePosition(collectibles.Count) + (offset ?? Vector3.zero);
		return ProductCollectibleController.Create(productProfile, this, position);
	}

	/// <summary>
	/// Forgets the collectible at the index (its object is destroyed by the caller) and moves the
	/// ones above it down.
	/// </summary>
	protected void RemoveCollectible(int idx) {
		collectibles.RemoveAt(idx);
		for (int i = 0; i < collectibles.Count; i++) {
			collectibles[i].transform.localPosition = CollectiblePosition(i);
		}
	}

	private static Vector3 CollectiblePosition(int index) {
		return new Vector3(0f, COLLECTIBLE_HEIGHT + COLLECTIBLE_STEP * index, 0f);
	}

	protected virtual void StartWorkingAnimation() {
	}

	protected virtual void StopWorkingAnimation() {
	}

	#endregion

	#region Menu

	/// <summary>
	/// Moves the camera over the building and opens its production menu when it can produce.
	/// </summary>
	public virtual void FocusToProduction(bool shouldPoint = false) {
		float currentDistance = CameraController.Instance.GetCameraDistance();
		CameraController.Instance.FocusCameraOnTileMapPosition(State.GetMapPosition(), currentDistance, 0.4f);
		if (IsUnlocked && !State.IsUnpacking) {
			OpenProductionMenu(currentDistance);
		}
	}

	/// <summary>
	/// Opens the production menu for this building; the camera distance is the one before focusing.
	/// </summary>
	protected void OpenProductionMenu(float cameraDistance) {
		ProductionMenu.Create().Open(this);
	}

	#endregion
}
