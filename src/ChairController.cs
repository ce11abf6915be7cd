/*
 * Manages a chair that links itself to a neighbouring table set on the tile map. When moved, it
 * first detaches. It then checks the tile it faces and then the other three neighbours, attaching
 * to the first table found and turning to face it. Each link is kept on both sides: the chair's
 * attachedTable and the table's AttachedChairs list. Lifting, moving or detaching the chair
 * notifies a seated or approaching customer. The rotation value 0 to 3 selects the texture
 * quarter, the shadow cell, whether the back plane shows and the nav-obstacle center.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ChairController : MapObjectController {

	public TableSetController tableSet;

	/// <summary>
	/// Inside a table set, returns the first child, which holds the visuals. Otherwise returns the
	/// chair's own transform.
	/// </summary>
	public Transform Transform {
		get {
			if (tableSet != null) {
				return gameObject.transform.GetChild(0).transform;
			}

			return transform;

		}
	}
		
	#region References and States

	public ChairState State {
		get {
			return (ChairState)state;
		}
		set {
			base.State = value;
		}
	}

	public ChairProfile Profile {
		get { return (ChairProfile) state.Profile; }
	}
	#endregion


	#region Inherited methods

	public override void RefreshState() {
		base.RefreshState();
	}

	public override void OnTap(PointerEventData data, GameObject exactObjectTapped = null) {

		// Taps are ignored while a seated customer has an order.
		if (State.seatedCustomer == null || State.seatedCustomer.State.Order == null) {
			base.OnTap(data);
		}

	}

	public override void BounceObject() {

		// A free chair punches by 23%, while a chair whose customer has ordered punches by only
		// 13%.
		if (State.seatedCustomer == null || State.seatedCustomer.State.Order == null) {

			DOTween.Kill(OBJECT_SCALE_TWEEN);
			gameObject.transform.DOPunchScale(new Vector3(0.23F, 0.23F, 0.23F), 0.4f, 0, 0f).SetId(OBJECT_SCALE_TWEEN)
			.OnKill(ResetScale);

		}
		else {

			DOTween.Kill(OBJECT_SCALE_TWEEN);
			gameObject.transform.DOPunchScale(new Vector3(0.13F, 0.13F, 0.13F), 0.4f, 0, 0f).SetId(OBJECT_SCALE_TWEEN)
			.OnKill(ResetScale);

		}

	}

	public override void OnLongTap(PointerEventData data = null) {

		// if occupied -> customer seating animation plays
		if (State.customerSeated && State.seatedCustomer.State.seated) {
			State.seatedCustomer.ChairMovedWhenSitting();
		}
		else if (State.customerSeated) {
			State.seatedCustomer.ChairMovedOnApproach();
		}

		base.OnLongTap();

	}
	#endregion

	/// <summary>
	/// Sends the same customer notifications as a long tap, without the base long-tap behaviour.
	/// </summary>
	public void ChairLiftedUp() {
		if (State.customerSeated && State.seatedCustomer.State.seated) {
			State.seatedCustomer.ChairMovedWhenSitting();
		}
		else if (State.customerSeated) {
			State.seatedCustomer.ChairMovedOnApproach();
		}

	}

	#region Business Logic

	/// <summary>
	/// Rotation is set directly on the state, not through SetRotation.
	/// </summary>
	public void Init(ChairState state, int rotation, TableSetController tableSet) {
		this.state = state;
		state.SetRotation(rotation);

		this.tableSet = tableSet;

	}

	public void AttachToTable(TableController table, int rotation) {

		State.attachedTable = table;
		// The table list is appended without a duplicate check. ObjectMoved detaches before
		// attaching, so it never adds the chair twice.
		table.State.AttachedChairs.Add(this);

		SetRotation(rotation);
	}

	/// <summary>
	/// A null table only clears the chair's side of the link. Any seated or approaching customer is
	/// notified either way.
	/// </summary>
	public void DetachFromTable(TableController table) {

		State.attachedTable = null;
		if (table != null) {

			table.State.AttachedChairs.Remove(this);

		}

		if (State.customerSeated) {
			if (State.seatedCustomer.State.seated) {
				State.seatedCustomer.ChairMovedWhenSitting();
			}
			else {
				State.seatedCustomer.ChairMovedOnApproach();
			}
		}
			
	}

	public override void EnteringPlacementMode() {
		base.EnteringPlacementMode();
	}

	public override void ExitingPlacementMode() {

		base.ExitingPlacementMode();
		// Spawn rate is recomputed after placement, because seating may have changed.
		SpawnController.Instance.AdjustSpawnRate();

	}

	public override void StoringObject(string storedObjectUid) {
		base.StoringObject(storedObjectUid);

		// Only tables that are keys of EmptyTablePositions are searched. The keys are copied into
		// a list before iterating.
		List<TableController> keys = new List<TableController>(TribeController.Instance.EmptyTablePositions.Keys);
		foreach (TableController key in keys) {
			for (int j = 0; j < key.State.AttachedChairs.Count; j++) {
				if (key.State.AttachedChairs[j].state.Uid == storedObjectUid) {
					key.State.AttachedChairs[j].DetachFromTable(key);
				}
			}
		}
	}

	public override void CancelConstruction() {
		base.CancelConstruction();

		// Same search as StoringObject, matching this chair's own Uid.
		List<TableController> keys = new List<TableController>(TribeController.Instance.EmptyTablePositions.Keys);
		foreach (TableController key in keys) {
			for (int j = 0; j < key.State.AttachedChairs.Count; j++) {
				if (key.State.AttachedChairs[j].state.Uid == State.Uid) {
					key.State.AttachedChairs[j].DetachFromTable(key);
				}
			}
		}

	}

	#endregion

	protected override void SetShaderProperties(string planeName, Texture texture) {

		if (planeName.Contains("main")) {
			materialTexture.SetTexture("_MainTex", texture);

			// Rotations 0 and 1 show the top-left quarter (offset 0, 0.5), and rotations 2 and 3
			// show the bottom-right quarter (offset 0.5, 0).
			if(state.Rotation>=0 && state.Rotation<2){
				materialTexture.mainTextureOffset = new Vector2(0, 0.5f);
			}else{
				
				materialTexture.mainTextureOffset = new Vector2(0.5f, 0);
			}
			materialTexture.mainTextureScale = new Vector2(0.5f, 0.5f);
			materialTexture.SetFloat("_Cutoff", 0.5f);
		}
		else if (planeName.Contains("ground")) {
			materialTile.color = Color.clear;
		}
		else {
			materialShadow.SetTexture("_MainTex", texture);
			// The shadow is a quarter-size cell. (0.5, 0.75) matches the rotation 0 cell in
			// UpdateShaderProperties.
			materialShadow.mainTextureScale = new Vector2(0.25f, 0.25f);
			materialShadow.mainTextureOffset = new Vector2(0.5f, 0.75f);
			materialShadow.SetFloat("_Cutoff", 0.4f);
		}
	}

	protected override void UpdateShaderProperties() {

		if (state.Rotation>=0 && state.Rotation<2) {
			materialTexture.mainTextureOffset = new Vector2(0, 0.5f);
		}else{

			materialTexture.mainTextureOffset = new Vector2(0.5f, 0);
		}
		// The shadow cells form a 2x2 grid in the texture's right half: rotation 0 at (0.5, 0.75),
		// 1 at (0.75, 0.75), 2 at (0.5, 0.5), 3 at (0.75, 0.5). The back plane shows only for 2
		// and 3. Any other rotation leaves the shadow and back untouched.
		switch (state.Rotation) {
		case 0:
			ShowTheBackOfChair(false);
			materialShadow.mainTextureOffset = new Vector2(0.5f, 0.75f);
			break;
		case 1:
			ShowTheBackOfChair(false);
			materialShadow.mainTextureOffset = new Vector2(0.75f, 0.75f);
			break;
		case 2:
			ShowTheBackOfChair(true);
			materialShadow.mainTextureOffset = new Vector2(0.5f, 0.5f);
			break;
		case 3:
			ShowTheBackOfChair(true);
			materialShadow.mainTextureOffset = new Vector2(0.75f, 0.5f);
			break;
		default:
			break;
		}

		SetMeshesMaterial(materialTexture, materialTile, materialShadow);
	}
	
	// Enable or disable the back object
	void ShowTheBackOfChair(bool show){
		// Looks up ElevatedPlane2 under the first child. Rotation 3 mirrors it with x scale -1,
		// and every other rotation sets x scale to 1.
		GameObject backObj=transform.GetChild(0).FindChild("ElevatedPlane2").gameObject;
		backObj.SetActive(show);
		if(state.Rotation==3){
			backObj.transform.localScale=new Vector3(-1,backObj.transform.localScale.y,backObj.transform.localScale.z);
		}else{
			backObj.transform.localScale=new Vector3(1,backObj.transform.localScale.y,backObj.transform.localScale.z);
		}
	}
		
	public override void ObjectMoved(bool moveOnStart = true) {
		
		DetachFromTable(State.attachedTable);
		
		Vector2 position = State.GetMapPosition();
		Vector2 dimensions = tileMapController.dimensions;
		TileMap tileMap = tileMapController.Map;
		// The list index matches the rotation: 0 is +x, 1 is +y, 2 is -x, 3 is -y. A chair at
		// (4,7) with rotation 2 checks (3,7) first. If there is no table there, it checks (5,7),
		// (4,8) and (4,6) in that order.
		List<Vector2> directions = new List<Vector2> {
			new Vector2(1, 0), new Vector2(0, 1),
			new Vector2(-1, 0), new Vector2(0, -1)
		};

		// object rotated , check for 1 table at forward pos then to the sides
		Vector2 newPos = position + directions[State.Rotation];
		if (newPos.x >= 0 && newPos.y >= 0 && newPos.x < dimensions.x && newPos.y < dimensions.y) {

			//forward
			TableSetController t = tileMap.GetObjectOnMapPosition((int)newPos.x, (int)newPos.y) as TableSetController;
			if (t != null) {
				AttachToTable(t.table, State.Rotation); 
			}

		}

		//if chair is attached to a table, stop the search (an assumtion when 1 chair to 1 table)
		if (State.attachedTable != null) {
			return;
		}

		// chair is not attached to a table, search for tables in nearby, starting from side positions 
		for (int i = 0; i < directions.Count; i++) {
			// The forward direction was already checked. The first side table found is attached
			// with the rotation that faces it.
			if (i == State.Rotation) {
				continue;
			}
			newPos = position + directions[i];
			if (newPos.x >= 0 && newPos.y >= 0 && newPos.x < dimensions.x && newPos.y < dimensions.y) {
				TableSetController t = tileMap.GetObjectOnMapPosition((int)newPos.x, (int)newPos.y) as TableSetController;
				if (t != null) {
					AttachToTable(t.table, i);
					break;
				}
			}
		}


		// The spawn rate is recomputed only for moves made after startup.
		if (!moveOnStart) {
			SpawnController.Instance.AdjustSpawnRate();
		}



	}

	/// <summary>
	/// Reuses and enables an existing obstacle on the NavMesh child. Only a new one gets the 1 x 1
	/// x 1.5 size and carving.
	/// </summary>
	public void AddNavMeshObstacle(){

		GameObject obstacle = transform.GetChild(0).FindChild("NavMesh").gameObject;
		if (obstacle.GetComponent<NavMeshObstacle>() !=null) {
			obstacle.GetComponent<NavMeshObstacle>().enabled = true;
		}
		else {
			obstacle.AddComponent<NavMeshObstacle>();
			obstacle.GetComponent<NavMeshObstacle>().size = new Vector3(1, 1, 1.5f);
			obstacle.GetComponent<NavMeshObstacle>().carving = true;


		}
	}

	/// <summary>
	/// Only disables the obstacle, so AddNavMeshObstacle can re-enable it with its settings intact.
	/// </summary>
	public void RemoveNavMeshObstacle(){

		GameObject obstacle = transform.GetChild(0).FindChild("NavMesh").gameObject;
		if (obstacle.GetComponent<NavMeshObstacle>() !=null) {
			obstacle.GetComponent<NavMeshObstacle>().enabled = false;
		}

	}

	protected override void UpdateNavMeshObstacle () {
		NavMeshObstacle obs = navMeshObject.GetComponent<NavMeshObstacle>();

		// Every rotation uses size (SizeZ + 0.5, 1, SizeX + 0.5). Only the center changes: (0.25,
		// 0, 0.25) for rotations 0 and 2, and (0, 0, -0.25) for rotations 1 and 3.
		if (state.Rotation == 0) {
				obs.center = new Vector3(0.25f, 0, 0.25f);
				obs.size = new Vector3(state.SizeZ + 0.5f, 1, state.SizeX + 0.5f);
			}
			else if (state.Rotation == 1) {
				obs.center = new Vector3(0f, 0, -0.25f);
				obs.size = new Vector3(state.SizeZ + 0.5f, 1, state.SizeX + 0.5f);
			}
			else if (state.Rotation == 2) {
				obs.center = new Vector3(0.25f, 0, 0.25f);
				obs.size = new Vector3(state.SizeZ + 0.5f, 1, state.SizeX + 0.5f);
			}
			else {
				obs.center = new Vector3(0f, 0, -0.25f);
				obs.size = new Vector3(state.SizeZ + 0.5f, 1, state.SizeX + 0.5f);
			}

			obs.carvingTimeToStationary = 0.1f;
			
	}

	public override void ObjectStored() {
		// Detaching also notifies any seated or approaching customer.
		DetachFromTable(State.attachedTable);
	}


}
