using ELVIVEX;

/// <summary>
/// One product in a production building's queue: what is made, in which slot, and when it started
/// and ends (server time). Collecting it puts it in the stash its building fills: meals from
/// appliances go to the food stash, ingredients to the ingredient stash.
/// </summary>
public class ProductController {

	public ProductProfile Profile { get; private set; }

	public ProductionBuildingController Building { get; private set; }

	public int Index { get; set; }

	public double StartTime { get; set; }

	public double EndTime { get; set; }

	/// <summary>
	/// Set once its building has noticed the end of production.
	/// </summary>
	public bool IsFinished { get; set; }

	public bool IsCollected { get; private set; }

	public ProductController(ProductProfile profile, ProductionBuildingController building, double startTime, double endTime, int index) {
		Profile = profile;
		Building = building;
		StartTime = startTime;
		EndTime = endTime;
		Index = index;
	}

	/// <summary>
	/// Seconds until the end of production; 0 once it has ended.
	/// </summary>
	public double TimeLeft {
		get { return System.Math.Max(0d, EndTime - Time.CurrentTimeServer); }
	}

	public bool IsTimeOver {
		get { return Time.CurrentTimeServer >= EndTime; }
	}

	/// <summary>
	/// Adds one unit to the stash, ignoring its capacity (the caller checks it first).
	/// </summary>
	public void Collect() {
		if (IsCollected) {
			return;
		}
		IsCollected = true;
		if (Building == null || Building.GetProductionBuildingType() == ProductionBuildingType.Appliance) {
			FoodStashController.Instance.Add(Profile.ProfileId, 1, true);
		}
		else {
			StashController.Instance.Add(Profile.ProfileId, 1, true);
		}
	}

	public override string ToString() {
		return string.Format("[Product {0} #{1} {2}-{3}]", Profile != null ? Profile.ProfileId : 0, Index, StartTime, EndTime);
	}
}
