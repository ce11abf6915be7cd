/*
 * Runs an appliance on the map. A tap either collects the first finished dish waiting on it or
 * moves the camera there and opens the production menu. Collecting a dish moves it into the food
 * stash. It then drops that dish from the finished list, the production queue and the collectible
 * list together, so the finished-product and collectible lists must stay index-aligned. The other
 * overrides add sounds, tutorial events and analytics to the base production lifecycle. They also
 * set this appliance's texture quarter, Spine working animation and nav-mesh obstacle footprint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Spine;
using Spine.Unity;
using DG.Tweening;
using Cheftown2;

public class ApplianceController : ProductionBuildingController {

	private int _servingFoodIdx;

	public override ProductionBuildingType GetProductionBuildingType () {
		return ProductionBuildingType.Appliance;
	}

	#region Business Logic

	/// <summary>
	/// While unpacking, only the base tap runs. Otherwise a waiting dish is collected, or, if none
	/// is waiting, the tap sound plays, the pointer event is marked used and the camera focuses
	/// here. The base tap runs last in every case.
	/// </summary>
	public override void OnTap (PointerEventData data, GameObject exactObjectTapped = null) {

		if (!State.IsUnpacking) {
			if (collectibles.Count > 0) {
				// Collection is skipped when the production menu is already open for this same
				// appliance, so tapping it then changes nothing here.
				if (!MenuController.Instance.IsMenuActive("ProductionMenu") || ProductionMenu.Create().GetAppliance() != this) {
					CollectFood(0);
				}
			} else {
				SoundController.Instance.PlayGlobalSFX("OvenTap");
				if (data != null) {
					data.Use();
				}
				FocusToProduction();
			}
		}

		base.OnTap(data, exactObjectTapped);
		
	}

	public override void BounceObject() {
		DOTween.Kill(OBJECT_SCALE_TWEEN);
		// Punches the scale by 8% for 0.4 s with no vibrato or elasticity. The shared tween id
		// lets the Kill above stop an earlier bounce first, and OnKill restores the scale when a
		// bounce is cut short.
		gameObject.transform.DOPunchScale(new Vector3(0.08F, 0.08F, 0.08F), 0.4f, 0, 0f).SetId(OBJECT_SCALE_TWEEN)
		.OnKill(ResetScale);
	}

	public override void FocusToProduction(bool shouldPoint = false) {
		float currentDistance = CameraController.Instance.GetCameraDistance();
		// Caps the zoom offset at 60: a distance of 45 stays 45, while 80 becomes 60.
		float offset = currentDistance < 60 ? currentDistance : 60;
		Vector2 position = State.GetMapPosition();
		CameraController.Instance.FocusCameraOnTileMapPosition(position, offset, 0.4f);

		// The menu opens only for an unlocked appliance that is not unpacking, and only when
		// production is parallel or no dish is waiting. A sequential appliance with a waiting dish
		// gets the tutorial pointer instead, 50 units above it, when shouldPoint is set.
		if (IsUnlocked && !State.IsUnpacking &&
		    (Profile.ProductionType == ProductionType.Parallel || collectibles.Count == 0)) {
			OpenProductionMenu(currentDistance);
		} else {
			if (shouldPoint && Profile.ProductionType == ProductionType.Sequential && collectibles.Count > 0) {
				TutorialPointerManager.Instance.PointOnMapObjectWithAutoHide(gameObject, new Vector2(0, 50));
			}
		}
	}

	/// <summary>
	/// Finds the first finished product equal to the given one and collects it by index. Returns
	/// false when there is no match.
	/// </summary>
	public bool CollectFood(ProductController product) {
		for (int i = 0; i < finishedProducts.Count; i++) {
			if (finishedProducts[i].Equals(product)) {
				return CollectFood(i);
			}
		}
		return false;
	}

	/// <summary>
	/// idx must be valid in both finishedProducts and collectibles, because the same index is used
	/// for each. Returns true only when the stash has room for one more item.
	/// </summary>
	public bool CollectFood(int idx) {
		ProductController product = finishedProducts[idx];
		FoodStashController foodStashController = FoodStashController.Instance;
		if (foodStashController.CanAdd(1)) {
			product.Collect();
			// The event carries idx as it was before the lists below shrink.
			EventManager.EventBus.Publish(new FoodCollected(State.Uid,idx, product.Profile.ProfileId,
                                                            InfoDictionary.InfoDictionaryWithApplianceId(product.Profile.ApplianceId)));
			int index = -1;
			for (int i=0; i < State.ProductionQueue.Count; i++) {
				if (State.ProductionQueue[i].Equals(product)) {
					index = i;
					break;
				}
			}
			// The finished list shrinks by index, but the production queue loses its first entry
			// equal to the product.
			finishedProducts.RemoveAt(idx);
			State.ProductionQueue.Remove(product);
			// The collectible is read before RemoveCollectible shifts the list, so the right
			// object is destroyed.
			ProductCollectibleController collectible = collectibles[idx];
			Destroy(collectible.gameObject);
			RemoveCollectible(idx);
			TutorialController.Instance.UpdateStickyEvent(TutorialEventType.TutorialAppliancePickedUpMeal);
			SoundController.Instance.PlayGlobalSFX("RecipeCollect");
			return true;
		}  else {
			// A stash that refuses the item without being full just returns false, with no
			// feedback.
			if (foodStashController.IsFull) {
				// Reports filled plus reserved amounts as the stash total.
				ELVIVEXAnalyticEvent.CapacityFull(foodStashController.AmountFilled+foodStashController.AmountReserved,"Food");
                HudMenu.Create().FoodStashIndicator.ShowFull( CollectableReward.RewardType.Food);
				ProductCollectibleController collectibleController = collectibles[idx];
                collectibleController.ShowMessage(LocalizationController.GetText("Buffet is full!"));
			}
			return false;
		}
	}

	#endregion

	#region Observer Pattern

	public override void PlayProductionStarted() {
		SoundController.Instance.PlayGlobalSFX("RecipeProductionStarted", false, 0f, false);
	}

	protected override void OnProductionTimePassed(int index) {
		base.OnProductionTimePassed(index);
		SoundController.Instance.PlayGlobalSFX("RecipeProductionFinished");
	}

	/// <summary>
	/// A price of 0 marks the skip as free in the published event. The tutorial sticky event is set
	/// to true here, and CreateCollectible sets it back to false.
	/// </summary>
	protected override void InstantCollect(ProductController product, int index, int price, double timeLeft) {

		base.InstantCollect(product, index, price, timeLeft);

		bool free = price == 0;
		EventManager.EventBus.Publish(new FoodSkipped(State.Uid, index, product.Profile.ProfileId, free,
                                                      InfoDictionary.InfoDictionaryWithApplianceId(product.Profile.ApplianceId)));
		
		TutorialController.Instance.UpdateStickyEvent(TutorialEventType.TutorialApplianceInstanted, true);
		SoundController.Instance.PlayGlobalSFX("SkipRecipe");
	}

	protected override ProductCollectibleController CreateCollectible(ProductProfile productProfile, Vector3? offset = null)
	{
		TutorialController.Instance.UpdateStickyEvent(TutorialEventType.TutorialApplianceInstanted, false);
		return base.CreateCollectible(productProfile, offset);
	}
		
	#endregion

	/// <summary>
	/// The plane is picked by substring, with "main" checked first. Main shows the top-left quarter
	/// of the texture (scale 0.5, offset v 0.5). Ground uses scale 0, so the whole plane samples
	/// the single texel at the origin. Every other plane counts as shadow and shows the full
	/// texture with cutoff 0.4.
	/// </summary>
	protected override void SetShaderProperties(string planeName, Texture texture) {

		if (planeName.Contains("main")) {

			materialTexture.SetTexture("_MainTex", texture);
			materialTexture.mainTextureScale = new Vector2(0.5f, 0.5f);
			materialTexture.mainTextureOffset = new Vector2(0, 0.5f);
			materialTexture.SetFloat("_Cutoff", 0.5f);

		} else if (planeName.Contains("ground")) {

			materialTile.SetTexture("_MainTex", texture);
			materialTile.mainTextureScale = new Vector2(0, 0);
			materialTile.mainTextureOffset = new Vector2(0, 0);
			materialTile.SetFloat("_Cutoff", 0.5f);

		} else {

			materialShadow.SetTexture("_MainTex", texture);
			materialShadow.mainTextureScale = new Vector2(1, 1);
			materialShadow.mainTextureOffset = new Vector2(0, 0);
			materialShadow.SetFloat("_Cutoff", 0.4f);

		}

	}

	protected override void StartWorkingAnimation () {

		// Both components must be found among the children. Otherwise the animation is left
		// unchanged.
		MotionMap motionMap = gameObject.GetComponentInChildren<MotionMap>();
		SkeletonAnimation skeletonAnimation = gameObject.GetComponentInChildren<SkeletonAnimation>();

		if (motionMap && skeletonAnimation) {
			skeletonAnimation.AnimationName = motionMap.Get("Working").name;
		}

	}

	protected override void StopWorkingAnimation () {

		// Restores the top-left texture quarter and reapplies the materials even when no animation
		// components exist.
		materialTexture.mainTextureOffset = new Vector2(0, 0.5f);
		SetMeshesMaterial(materialTexture, materialTile, materialShadow);

		MotionMap motionMap = gameObject.GetComponentInChildren<MotionMap>();
		SkeletonAnimation skeletonAnimation = gameObject.GetComponentInChildren<SkeletonAnimation>();

		if (motionMap && skeletonAnimation) {
			// Clearing the name and returning to the setup pose leaves the skeleton in its rest
			// pose, not frozen mid-frame.
			skeletonAnimation.AnimationName = null;
			skeletonAnimation.skeleton.SetToSetupPose();
		}
	}

	public override void StoringObject(string storedObjectUid) {
		// The base implementation is not called; the chef is told the appliance left the map.
		TribeController.Instance.Chef.ApplianceRemovedFromMap();
	}

	protected override void UpdateNavMeshObstacle () {
		NavMeshObstacle obs = navMeshObject.GetComponent<NavMeshObstacle>();

		// Odd rotations (1, 3) use a swapped footprint. With SizeX 2 and SizeZ 3, rotation 0 gives
		// size (3.7, 1, 2.8) at center (0.9, 0, -0.6), and rotation 1 gives (2, 1, 3.09) at center
		// (-0.5, 0, -1.3).
		if (state.Rotation % 2 == 1) {
			obs.center = new Vector3(-0.5f, 0, -1.3f);
			obs.size = new Vector3(state.SizeZ - 1.0f, 1, state.SizeX + 1.09f);
		}
		else {
			obs.center = new Vector3(0.9f, 0, -0.6f);
			obs.size = new Vector3(state.SizeZ + 0.7f, 1, state.SizeX + 0.8f);
		}

		obs.carvingTimeToStationary = 0.1f;
	}
}
