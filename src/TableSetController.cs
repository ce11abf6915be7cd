using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A table with its chairs, placed and stored as one object. The set builds its table and chairs
/// as children when it first gets its state, joins the chairs to the table, and offers the table's
/// free seats to the TribeController.
/// </summary>
public class TableSetController : MapObjectController {

	/// <summary>
	/// Seats of a set; chair i faces the table with rotation SEAT_ROTATIONS[i].
	/// </summary>
	public const int NUM_SEATS = 2;
	private static readonly int[] SEAT_ROTATIONS = { 0, 2 };
	private static readonly Vector3[] SEAT_OFFSETS = { new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f) };

	public TableController table;

	public List<ChairController> chairs = new List<ChairController>();

	#region States and references

	public TableSetState State {
		get { return (TableSetState)state; }
		set { base.State = value; }
	}

	public TableSetProfile Profile {
		get { return state.Profile as TableSetProfile; }
	}

	#endregion

	public override void RefreshState() {
		base.RefreshState();
		if (table == null) {
			BuildParts();
		}
	}

	/// <summary>
	/// Renames the set and gives its table and chairs uids derived from the set's.
	/// </summary>
	public override void RefreshName() {
		base.RefreshName();
		if (table == null) {
			return;
		}
		table.State.SetUid(state.Uid + "_table");
		table.RefreshName();
		for (int i = 0; i < chairs.Count; i++) {
			chairs[i].State.SetUid(state.Uid + "_chair" + i);
			chairs[i].RefreshName();
		}
	}

	/// <summary>
	/// The chair at a seat index, or null.
	/// </summary>
	public ChairController GetChair(int seat) {
		return seat >= 0 && seat < chairs.Count ? chairs[seat] : null;
	}

	public override void ObjectMoved(bool moveOnStart = true) {
		base.ObjectMoved(moveOnStart);
		foreach (ChairController chair in chairs) {
			chair.ChairLiftedUp();
		}
		if (!moveOnStart) {
			SpawnController.Instance.AdjustSpawnRate();
		}
	}

	public override void ObjectStored() {
		base.ObjectStored();
		TribeController.Instance.RemoveTableFromDict(table);
	}

	public override void ExitingPlacementMode() {
		base.ExitingPlacementMode();
		TribeController.Instance.AddTableToDict(table);
		SpawnController.Instance.AdjustSpawnRate();
	}

	/// <summary>
	/// The table (state TableState) and NUM_SEATS chairs (ChairState of the first chair profile, or
	/// of the set's profile when there is none), all under this object.
	/// </summary>
	private void BuildParts() {
		int profileId = state.Profile.ProfileId;

		GameObject tableObject = CreateView("Table");
		tableObject.transform.SetParent(transform, false);
		table = tableObject.AddComponent<TableController>();
		table.TableSet = this;
		TableState tableState = new TableState(profileId);
		tableState.SetupObject(0);
		table.State = tableState;

		int chairProfileId = profileId;
		List<ChairProfile> chairProfiles = GameProfile.Instance.GetAllProfiles<ChairProfile>();
		if (chairProfiles.Count > 0) {
			chairProfileId = chairProfiles[0].ProfileId;
		}

		for (int i = 0; i < NUM_SEATS; i++) {
			GameObject chairObject = CreateView("Chair" + i);
			chairObject.transform.SetParent(transform, false);
			chairObject.transform.localPosition = SEAT_OFFSETS[i];
			ChairController chair = chairObject.AddComponent<ChairController>();
			ChairState chairState = new ChairState(chairProfileId);
			chairState.SetupObject(SEAT_ROTATIONS[i]);
			chair.Init(chairState, SEAT_ROTATIONS[i], this);
			chair.AttachToTable(table, SEAT_ROTATIONS[i]);
			chairs.Add(chair);
		}
		RefreshName();

		TribeController.Instance.AddTableToDict(table);
	}
}
