/*
 * A map object that produces: an appliance cooking meals, and (through the subclasses) the
 * buildings that produce ingredients. Products name their producer through ApplianceId.
 */
using System;

[Serializable]
public class ApplianceProfile : MapObjectProfile
{
	public ProductionType ProductionType = ProductionType.Sequential;
	/// <summary>
	/// Production slots a newly built object has.
	/// </summary>
	public int InitialNumberOfSlots = 2;
	/// <summary>
	/// Hint shown on a product when the player has no such appliance yet.
	/// </summary>
	public string MissingInfo;

	/// <summary>
	/// Reads productionType ("Sequential" or "Parallel", any case; missing: Sequential),
	/// initialSlots (missing: 2) and missingInfo, then the map object fields.
	/// </summary>
	public override bool LoadFromJson(JSONObject rootNode)
	{
		ProductionType type;
		ProductionType = Enum.TryParse(rootNode.GetStringField("productionType", "Sequential"), true, out type)
			? type : ProductionType.Sequential;
		InitialNumberOfSlots = rootNode.GetIntField("initialSlots", 2);
		MissingInfo = rootNode.GetStringField("missingInfo", string.Empty);
		return base.LoadFromJson(rootNode);
	}
}
