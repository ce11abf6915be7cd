/*
 * State of a map object that produces: how many production slots it has and the products in
 * production or waiting to be collected, in queue order.
 */
using System.Collections.Generic;

public class ProductionBuildingState : MapObjectState
{
	/// <summary>
	/// Starts at the profile's initial number of slots (2 when the profile names none).
	/// </summary>
	public int NumSlots;

	public List<ProductController> ProductionQueue = new List<ProductController>();

	public ProductionBuildingState(int profileId) : base(profileId)
	{
		ApplianceProfile appliance = Profile as ApplianceProfile;
		NumSlots = appliance != null ? appliance.InitialNumberOfSlots : 2;
	}
}
