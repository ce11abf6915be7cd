/*
 * Keeps the player's ingredient stash as a map from collectable profile id to count, plus running
 * totals of filled and reserved units that every capacity check uses. Capacity comes from an
 * ordered list of stash level profiles; the current capacity is looked up in that list to find the
 * next level, its cost, and whether the player's level unlocks it. Add, Remove and Sell change
 * counts and publish a per-item change event. The Capacity and AmountFilled setters raise the
 * stash-changed notification. LoadSavegame keeps the current capacity, empties the contents and
 * refills them from the save without checking capacity.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cheftown2;

public class StashController : BaseStashController {
  Parameters parameters;

  /// <summary>
  /// Profile id to unit count; a key is deleted when its count reaches zero, so every key present
  /// has a nonzero count.
  /// </summary>
  Dictionary<int, int> _stash = new Dictionary<int, int>();

  int _capacity;
  /// <summary>
  /// Setting it always raises the stash-changed notification with the flags (false, true),
  /// including from ClearAll and Upgrade.
  /// </summary>
  public override int Capacity {
    get { return _capacity; }
    set {
      _capacity = value;
      TriggerStashChanged(false, true);
    }
  }

  /// <summary>
  /// Size of the next level profile, or -1 when the current capacity already matches the last
  /// profile.
  /// </summary>
  public override int CapacityAfterUpgrade {
    get {
      StashLevelProfile profile = GetUpgradeProfile();
      if (profile != null)
        return profile.Size;
      else
        return -1;
    }
  }

  int _amountFilled;
  /// <summary>
  /// Sum of all counts in the stash; Add and Remove update it once per dictionary entry, so the
  /// (true, false) notification can fire several times for one call.
  /// </summary>
  public override int AmountFilled {
    get { return _amountFilled; }
    protected set {
      _amountFilled = value;
      TriggerStashChanged(true, false);
    }
  }

  int _amountReserved;
  /// <summary>
  /// Units set aside by ReserveAmount; CanAdd counts them as taken, although they are not in the
  /// stash.
  /// </summary>
  public override int AmountReserved {
    get { return _amountReserved; }
    protected set {
      _amountReserved = value;
    }
  }

  public static StashController Instance {
    get { return GameController.Instance.StashController; }
  }

  /// <summary>
  /// The constructor reads Parameters first, because ClearAll sets Capacity and later reads go
  /// through parameters. It starts with capacity 0 and nothing stored.
  /// </summary>
  public StashController()
  {
    parameters = ApplicationController.Instance.Parameters;

    SetupEventListeners();
    ClearAll();
  }

  /// <summary>
  /// Fill ratio against two thresholds from Parameters, with Empty tested first. For example,
  /// capacity 50 and 10 filled gives 0.2; with an empty threshold of 0.25 that is Empty. A capacity
  /// of 0 uses a ratio of 0 rather than dividing by zero.
  /// </summary>
  public override BaseStashController.FillStage State {
    get {
      float percentage = Capacity != 0 ? (float)AmountFilled / Capacity : 0;
      float emptyThreshold = parameters.StashShelvesEmptyPercentage;
      float fullThreshold = parameters.StashShelvesFullPercentage;

      if (percentage <= emptyThreshold) {
        _state = FillStage.Empty;
      }
      else if (percentage >= fullThreshold) {
        _state = FillStage.Full;
      }
      else {
        _state = FillStage.Partial;
      }
      return _state;
    }
  }

  public override Sprite Icon {
    get {
      return IconMap.Instance.GetStashIcon(State);
    }
  }

  public override StashType Type {
    get { return StashType.Ingredient; }
  }

  void SetupEventListeners()
  {
  }

  void ClearEventListeners()
  {
  }

  void ClearAll()
  {
    ClearAll(0);
  }

  /// <summary>
  /// A negative capacity leaves the current Capacity unchanged and only empties the contents and
  /// both counters.
  /// </summary>
  public void ClearAll(int capacity)
  {
    if (capacity >= 0)
      Capacity = capacity;

    _stash.Clear();
    AmountFilled = 0;
    AmountReserved = 0;
  }

  /// <summary>
  /// Clearing with _capacity keeps the current level. The saved contents are added with
  /// ignoreCapacity, so a save that holds more than the capacity is still fully restored.
  /// </summary>
  public void LoadSavegame(JSONObject save)
  {
    StashLevelProfile stashProfile = GetStashProfileForCapacity(_capacity);

    ClearAll(_capacity);

    if(save != null && save.Count > 0) {
      //Load pre-loved, second-hand stash
      Add(save.ToIntDictionary(), true);
    }
  }

  public StashLevelProfile GetUpgradeProfile()
  {
    return GetNextStashProfileForCapacity(_capacity);
  }

  public override bool CanUpgrade()
  {
    return CanUpgrade(GetUpgradeProfile());
  }

  /// <summary>
  /// Null means there is no next level, and that is never upgradeable. Otherwise the player's level
  /// must be at least the profile's UnlockLevel.
  /// </summary>
  public bool CanUpgrade(StashLevelProfile profile)
  {
    return profile != null && profile.UnlockLevel <= GameState.Instance.PlayerState.Stats.Level;
  }

  /// <summary>
  /// Cost of the next level profile. It is read directly from that profile, so this needs a next
  /// level to exist, which CanUpgrade checks.
  /// </summary>
  public override ResourceDictionary GetUpgradeRequirements()
  {
    StashLevelProfile stashProfile = GetNextStashProfileForCapacity(_capacity);
    return stashProfile.Cost;
  }

  /// <summary>
  /// Compares each collectable in the upgrade cost with the amount held in the stash and returns
  /// false at the first shortfall. A cost with no collectables is always met.
  /// </summary>
  public override bool UpgradeRequirementsMet()
  {
    ResourceDictionary cost = GetUpgradeRequirements();
    List<KeyValuePair<int, int>> collectibles = cost.GetCollectibles().ToList();

    for (int i = 0; i < collectibles.Count; ++i) {
      int profileId = collectibles[i].Key;
      int amount = collectibles[i].Value;
      int have = Instance.GetAmount(profileId);

      if (have < amount)
        return false;
    }

    return true;
  }

  /// <summary>
  /// Subtracts the cost without checking CanUpgrade or UpgradeRequirementsMet; callers use those
  /// separately. Capacity moves up only when level profiles are configured. Then the legacy event,
  /// the bus event and the analytics call with the new size follow.
  /// </summary>
  public override void Upgrade()
  {
    ResourceDictionary cost = GetUpgradeRequirements();

    // subtract cost from resources
    GameState.Instance.PlayerState.Resources.Subtract(cost);

    // get next profile
    StashLevelProfile profile = GetNextStashProfileForCapacity(_capacity);

    // apply new capacity
    if(parameters.StashLevelProfiles.Count > 0)
    {
      Capacity = profile.Size;
    }

    EventManager.TriggerEvent(EventManager.EventsEnum.StashUpgraded);
    EventManager.EventBus.Publish<StashUpgraded>(new StashUpgraded(this));
    ELVIVEXAnalyticEvent.ToolsSpent("IngredientStash", profile.Size);
  }

  /// <summary>
  /// Reserved units count against capacity. With capacity 100, 80 filled and 10 reserved, adding 10
  /// passes and adding 11 fails.
  /// </summary>
  public override bool CanAdd(int amount)
  {
    return (AmountFilled + AmountReserved + amount <= Capacity);
  }

  /// <summary>
  /// Checks the sum of all amounts as one block. A null or empty dictionary always fits.
  /// </summary>
  public override bool CanAdd(Dictionary<int, int> collectables)
  {
    bool fits = true;
    int total = 0;

    if (collectables != null && collectables.Count > 0) {
      foreach (int i in collectables.Values) {
        total += i;
      }

      fits = (AmountFilled + AmountReserved + total <= Capacity);
    }

    return fits;
  }

  public void Add(int collectable, int amount, bool ignoreCapacity)
  {
    Add(new Dictionary<int, int>() { { collectable, amount } }, ignoreCapacity);
  }

  /// <summary>
  /// The capacity check covers the whole dictionary first, so either every entry is added or none
  /// is. Each key then gets its own change event carrying its new total.
  /// </summary>
  public void Add(Dictionary<int, int> collectables, bool ignoreCapacity)
  {
    if (!ignoreCapacity && !CanAdd(collectables))
      return;

    if (collectables != null)
      foreach (KeyValuePair<int, int> pair in collectables) {
        int existing = 0;

        if (_stash.ContainsKey(pair.Key))
          existing = _stash[pair.Key];

        _stash[pair.Key] = existing + pair.Value;

        AmountFilled = AmountFilled + pair.Value;

        EventManager.EventBus.Publish<StashItemAmountChanged>(
          new StashItemAmountChanged(pair.Key, _stash[pair.Key])
        );
      }
  }

  /// <summary>
  /// A key that is absent counts as zero held. A null dictionary always counts as enough.
  /// </summary>
  public override bool HasEnough(Dictionary<int, int> collectables)
  {
    if (collectables != null) {
      foreach (KeyValuePair<int, int> pair in collectables) {
        int existing = 0;

        if (_stash.ContainsKey(pair.Key))
          existing = _stash[pair.Key];

        if (existing < pair.Value)
          return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Returns the first key, in the dictionary's enumeration order, whose count is short. A key
  /// absent from the stash is returned whatever amount it asks for. Returns 0 when nothing is
  /// short.
  /// </summary>
  public int FirstMissingPrerequisite(Dictionary<int, int> collectables)
  {
    if (collectables != null) {
      foreach (KeyValuePair<int, int> pair in collectables) {
        int existing = 0;

        if (_stash.ContainsKey(pair.Key)) {
          existing = _stash[pair.Key];
          
          if (existing < pair.Value) {
            return pair.Key;
          }
        }
        else {
          return pair.Key;
        }
      }
    }

    return 0;
  }

  /// <summary>
  /// HasEnough runs first, so a request that any entry cannot cover removes nothing at all.
  /// </summary>
  public override void Remove(Dictionary<int, int> collectables)
  {
    if (!HasEnough(collectables))
      return;

    if (collectables != null)
      foreach (KeyValuePair<int, int> pair in collectables) {
        int existing = 0;

        if (_stash.ContainsKey(pair.Key))
          existing = _stash[pair.Key];

        _stash[pair.Key] = existing - pair.Value;

        // remove collectable if the amount is 0 for KeysToList compatibility
        if (_stash[pair.Key] == 0)
        {
          _stash.Remove(pair.Key);
        }

        // The event carries 0 for a key that was just deleted, matching what GetAmount now
        // returns.
        AmountFilled = AmountFilled - pair.Value;

        int newAmount = 0;
        if (_stash.ContainsKey(pair.Key))
          newAmount = _stash[pair.Key];

        EventManager.EventBus.Publish<StashItemAmountChanged>(
          new StashItemAmountChanged(pair.Key, newAmount)
        );
      }
  }

  /// <summary>
  /// Returns the backing dictionary itself, not a copy. Enumerating it while Add or Remove run will
  /// make the enumeration throw.
  /// </summary>
  public override IEnumerable<KeyValuePair<int, int>> GetEnumerable ()
  {
    return _stash;
  }

  public override int GetAmount(int profileId)
  {
    if (_stash.ContainsKey(profileId))
      return _stash[profileId];

    return 0;
  }

  public override void ReserveAmount(int amount)
  {
    AmountReserved += amount;
  }

  public override void UnreserveAmount(int amount)
  {
    AmountReserved -= amount;
  }

  public void CreateFullStashPopup()
  {
  }

  public void OnOKButtonClicked()
  {
    MenuController.Instance.GetMenuObject("GenericPopup", true).GetComponent<GenericPopup>().Close();
  }

  public void OnDisable()
  {
    ClearEventListeners();
  }

  /// <summary>
  /// Sells exactly one unit of the profile through Remove, then triggers IngredientSold with the
  /// profile id.
  /// </summary>
  public override void Sell (int profileId)
  {
    Remove(new Dictionary<int, int>() { { profileId, 1 } });
    EventManager.TriggerEvent(EventManager.EventsEnum.IngredientSold, profileId);
  }

  StashLevelProfile GetNextStashProfileForCapacity(int capacity)
  {
    int currentIndex = GetIndexForCapacity(capacity);
    // GetSafe gives null past the end of the list, which is how "no further level" reaches
    // CanUpgrade and CapacityAfterUpgrade.
    return parameters.StashLevelProfiles.GetSafe(currentIndex + 1, null);
  }

  StashLevelProfile GetStashProfileForCapacity(int capacity)
  {
    int index = GetIndexForCapacity(capacity);
    return parameters.StashLevelProfiles[index];
  }

  /// <summary>
  /// Assumes profiles are ordered by ascending Size and returns the last one whose Size is at or
  /// below the capacity. With sizes 50, 75 and 100: capacity 75 gives 1, capacity 40 gives 0
  /// because the result starts at 0, and capacity 100 gives 2.
  /// </summary>
  public int GetIndexForCapacity(int capacity)
  {
    var parameters = ApplicationController.Instance.Parameters;
    int result = 0;

    for (int i = 0; i < parameters.StashLevelProfiles.Count; ++i) {
      StashLevelProfile profile = parameters.StashLevelProfiles[i];

      if (profile.Size > capacity)
        break;

      result = i;
    }

    return result;
  }
}
