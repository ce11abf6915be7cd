using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The restaurant's people: the chef and the waiter, and the tables customers can be sent to
/// (EmptyTablePositions: each table with its chairs). Table sets add their tables when they are
/// placed and remove them when stored.
/// </summary>
public class TribeController : MonoBehaviour {

	static TribeController instance;

	/// <summary>
	/// Tables on the map with their chairs; a chair is free while no customer is seated or coming.
	/// </summary>
	public Dictionary<TableController, List<ChairController>> EmptyTablePositions = new Dictionary<TableController, List<ChairController>>();

	private ChefController chef;
	private WaiterController waiter;

	public static TribeController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<TribeController>();
			}
			if (instance == null) {
				instance = new GameObject("Tribe").AddComponent<TribeController>();
			}
			return instance;
		}
	}

	void Awake() {
		if (instance == null) {
			instance = this;
		}
	}

	public ChefController Chef {
		get {
			if (chef == null) {
				chef = CreateCharacter<ChefController>("Chef");
			}
			return chef;
		}
	}

	public WaiterController Waiter {
		get {
			if (waiter == null) {
				waiter = CreateCharacter<WaiterController>("Waiter");
			}
			return waiter;
		}
	}

	/// <summary>
	/// Adds the table (or refreshes its chairs) so customers can be sent to it.
	/// </summary>
	public void AddTableToDict(TableController table) {
		if (table == null) {
			return;
		}
		EmptyTablePositions[table] = new List<ChairController>(table.State.AttachedChairs);
	}

	public void RemoveTableFromDict(TableController table) {
		if (table != null) {
			EmptyTablePositions.Remove(table);
		}
	}

	/// <summary>
	/// The first free chair of a table set, in the order tables were added. False when all seats
	/// are taken.
	/// </summary>
	public bool FindFreeSeat(out TableSetController tableSet, out int seat) {
		foreach (KeyValuePair<TableController, List<ChairController>> pair in EmptyTablePositions) {
			TableController table = pair.Key;
			if (table == null || table.TableSet == null) {
				continue;
			}
			for (int i = 0; i < table.TableSet.chairs.Count; i++) {
				ChairController chair = table.TableSet.chairs[i];
				if (chair.State.attachedTable == table && !chair.State.customerSeated) {
					tableSet = table.TableSet;
					seat = i;
					return true;
				}
			}
		}
		tableSet = null;
		seat = -1;
		return false;
	}

	private T CreateCharacter<T>(string characterName) where T : CharacterController {
		GameObject go = new GameObject(characterName);
		go.transform.SetParent(TileMapController.Instance.MapRoot, false);
		return go.AddComponent<T>();
	}
}
