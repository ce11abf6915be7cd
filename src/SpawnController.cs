using System.Collections.Generic;
using UnityEngine;
using Cheftown2;

/// <summary>
/// Brings customers to free seats. After a save is loaded it first seats the customers the save
/// had: seated ones straight on their chairs, assigned ones walking to them. Then, every
/// SpawnInterval seconds of game time, one customer is sent to a free seat; the interval shrinks as
/// the restaurant has more seats (AdjustSpawnRate).
/// </summary>
public class SpawnController : SubscribingMonoBehaviour {

	private static readonly Log log = Log.GetLogger("Spawn");

	/// <summary>
	/// Customer id used when no character profile exists.
	/// </summary>
	public const int DEFAULT_CUSTOMER_ID = 62001;

	static SpawnController instance;

	/// <summary>
	/// Seconds between customers with one seat; with n seats it is this divided by n.
	/// </summary>
	[SerializeField]
	private float baseSpawnInterval = 60f;
	[SerializeField]
	private float minSpawnInterval = 5f;

	/// <summary>
	/// Customers the save had sitting at a table (with their orders, or none yet).
	/// </summary>
	public List<SeatedCustomer> seatedCustomers = new List<SeatedCustomer>();

	/// <summary>
	/// Customers the save had on their way to a seat (with inactive orders).
	/// </summary>
	public List<SeatedCustomer> assignedCustomers = new List<SeatedCustomer>();

	private readonly System.Random random = new System.Random(2);
	private float timeToNextSpawn;

	public float SpawnInterval { get; private set; }

	public static SpawnController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<SpawnController>();
			}
			if (instance == null) {
				instance = new GameObject("SpawnController").AddComponent<SpawnController>();
			}
			return instance;
		}
	}

	void Awake() {
		if (instance == null) {
			instance = this;
		}
		SpawnInterval = baseSpawnInterval;
		timeToNextSpawn = SpawnInterval;
		subscribe<SavegameLoaded>(EventManager.EventBus.Receive<SavegameLoaded>(), _ => {
			RestoreCustomers();
			AdjustSpawnRate();
		});
	}

	void Update() {
		if (VisitController.Instance.IsInVisit) {
			return;
		}
		timeToNextSpawn -= Time.deltaTime;
		if (timeToNextSpawn <= 0f) {
			timeToNextSpawn = SpawnInterval;
			SpawnCustomer();
		}
	}

	/// <summary>
	/// Recomputes the interval from the number of seats at the restaurant's tables.
	/// </summary>
	public void AdjustSpawnRate() {
		int seats = 0;
		foreach (TableController table in TribeController.Instance.EmptyTablePositions.Keys) {
			seats += table.State.AttachedChairs.Count;
		}
		SpawnInterval = seats > 0 ? Mathf.Max(minSpawnInterval, baseSpawnInterval / seats) : baseSpawnInterval;
		timeToNextSpawn = Mathf.Min(timeToNextSpawn, SpawnInterval);
	}

	/// <summary>
	/// Sends a customer to a free seat; false when every seat is taken.
	/// </summary>
	public bool SpawnCustomer() {
		TableSetController tableSet;
		int seat;
		if (!TribeController.Instance.FindFreeSeat(out tableSet, out seat)) {
			return false;
		}
		CustomerController.Create(PickCustomerId(), tableSet, seat);
		return true;
	}

	/// <summary>
	/// Seats the customers restored from the save and empties both lists. Customers whose table set
	/// is no longer on the map are dropped.
	/// </summary>
	public void RestoreCustomers() {
		foreach (SeatedCustomer seated in seatedCustomers) {
			Restore(seated, true);
		}
		foreach (SeatedCustomer assigned in assignedCustomers) {
			Restore(assigned, false);
		}
		seatedCustomers.Clear();
		assignedCustomers.Clear();
	}

	private void Restore(SeatedCustomer saved, bool alreadySeated) {
		TableSetController tableSet = TileMapController.Instance.Map.GetMapObjectForUid(saved.TableSetUid) as TableSetController;
		if (tableSet == null || tableSet.GetChair(saved.SeatIndex) == null) {
			log.W("No seat {0} at table set {1}", saved.SeatIndex, saved.TableSetUid);
			return;
		}
		CustomerController customer = CustomerController.Create(saved.CustomerId, tableSet, saved.SeatIndex, saved.Order, alreadySeated);
		customer.State.TipBonus = saved.TipBonus;
		customer.State.SeatedTimestamp = saved.Timestamp;
	}

	private int PickCustomerId() {
		List<CharacterProfile> characters = GameProfile.Instance.GetAllProfiles<CharacterProfile>();
		if (characters.Count == 0) {
			return DEFAULT_CUSTOMER_ID;
		}
		return characters[random.Next(characters.Count)].ProfileId;
	}
}
