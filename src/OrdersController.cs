using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The customers' open orders and what can be ordered: meals made by the appliances on the map
/// and unlocked at the player's level. Meals fall into buckets by age: 0 for meals of the current
/// level, 1 for the two levels before, 2 for older ones.
/// </summary>
public class OrdersController {

	public const int NEW_BUCKET = 0;
	public const int RECENT_BUCKET = 1;
	public const int OLD_BUCKET = 2;

	static OrdersController instance;

	static OrdersController() {
		Engine.ResetHooks.Add(() => instance = null);
	}

	public static OrdersController Instance {
		get {
			if (instance == null) {
				instance = new OrdersController();
			}
			return instance;
		}
	}

	/// <summary>
	/// Raised by Refresh after the list changed.
	/// </summary>
	public event Action OrdersChanged;

	private readonly List<Order> orders = new List<Order>();
	private readonly HashSet<int> availableAppliances = new HashSet<int>();
	private readonly HashSet<int> availableFactories = new HashSet<int>();
	private readonly System.Random random = new System.Random(1);

	/// <summary>
	/// Level the buckets were last built for.
	/// </summary>
	public int Level { get; private set; }

	public List<Order> Orders {
		get { return orders; }
	}

	public void AddOrder(Order order) {
		if (!orders.Contains(order)) {
			orders.Add(order);
		}
	}

	public void RemoveOrder(Order order) {
		orders.Remove(order);
	}

	public void AddAvailableAppliance(int profileId) {
		availableAppliances.Add(profileId);
	}

	public void AddAvailableFactory(int profileId) {
		availableFactories.Add(profileId);
	}

	/// <summary>
	/// Drops inactive orders, puts the ones that can be served first and announces the change.
	/// </summary>
	public void Refresh() {
		orders.RemoveAll(order => !order.IsActive);
		List<Order> ready = orders.FindAll(order => order.IsAvailable());
		List<Order> waiting = orders.FindAll(order => !order.IsAvailable());
		orders.Clear();
		orders.AddRange(ready);
		orders.AddRange(waiting);
		if (OrdersChanged != null) {
			OrdersChanged();
		}
	}

	/// <summary>
	/// Sets the level the meal ages are counted from.
	/// </summary>
	public void RefreshBuckets(int level) {
		Level = level;
	}

	/// <summary>
	/// Bucket of a meal by its unlock level against Level.
	/// </summary>
	public int GetBucket(ProductProfile meal) {
		int age = Level - meal.UnlockLevel;
		if (age <= 0) {
			return NEW_BUCKET;
		}
		return age <= 2 ? RECENT_BUCKET : OLD_BUCKET;
	}

	/// <summary>
	/// Bucket of the order's newest meal; OLD_BUCKET for an empty order.
	/// </summary>
	public int GetBucket(Order order) {
		int bucket = OLD_BUCKET;
		foreach (ProductProfile meal in order.GetSortedRecipes()) {
			bucket = Mathf.Min(bucket, GetBucket(meal));
		}
		return bucket;
	}

	/// <summary>
	/// Meals unlocked at Level and made by an appliance on the map.
	/// </summary>
	public List<FoodProfile> GetOrderableMeals() {
		List<FoodProfile> result = new List<FoodProfile>();
		foreach (FoodProfile meal in GameProfile.Instance.GetAllProfiles<FoodProfile>()) {
			if (meal.UnlockLevel <= Level && availableAppliances.Contains(meal.ApplianceId)) {
				result.Add(meal);
			}
		}
		return result;
	}

	/// <summary>
	/// A new active order of one or two orderable meals for a customer at a table set, added to the
	/// list; null when nothing can be ordered.
	/// </summary>
	public Order CreateOrder(int customerId, TableSetController tableSet) {
		List<FoodProfile> meals = GetOrderableMeals();
		if (meals.Count == 0) {
			return null;
		}
		Order order = new Order();
		order.Init(customerId, tableSet);
		int kinds = Mathf.Min(meals.Count, 1 + random.Next(2));
		for (int i = 0; i < kinds; i++) {
			FoodProfile meal = meals[random.Next(meals.Count)];
			order.AddRecipe(meal.ProfileId, 1);
		}
		order.SetType();
		order.SetBucket();
		AddOrder(order);
		Refresh();
		return order;
	}
}
