/*
 * Something produced and stored: an ingredient (collectible, kept in the stash) or, through
 * FoodProfile, a meal (kept in the food stash). ApplianceId names the map object that makes it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ProductProfile : Profile
{
	public string Name;
	/// <summary>
	/// Icon name of the product.
	/// </summary>
	public string AssetName;
	public int UnlockLevel;
	/// <summary>
	/// Profile id of the appliance or ingredient building that produces it.
	/// </summary>
	public int ApplianceId;
	/// <summary>
	/// Seconds one unit takes to produce.
	/// </summary>
	public double ProductionTime;
	/// <summary>
	/// Product id to amount used to produce one unit; empty for raw ingredients.
	/// </summary>
	public Dictionary<int, int> Ingredients = new Dictionary<int, int>();
	/// <summary>
	/// What one unit gives when served or collected.
	/// </summary>
	public ResourceDictionary Reward = new ResourceDictionary();

	/// <summary>
	/// Reads name, assetName, unlockLevel, applianceId, productionTime, ingredients (an object of
	/// id to amount) and reward, then the id.
	/// </summary>
	public override bool LoadFromJson(JSONObject rootNode)
	{
		Name = rootNode.GetStringField("name", string.Empty);
		AssetName = rootNode.GetStringField("assetName", string.Empty);
		UnlockLevel = rootNode.GetIntField("unlockLevel", 0);
		ApplianceId = rootNode.GetIntField("applianceId", 0);
		ProductionTime = rootNode.GetDoubleField("productionTime", 0);
		Ingredients = rootNode.GetObjectField("ingredients", JSONObject.Type.OBJECT).ToIntDictionary();
		Reward = new ResourceDictionary(rootNode.GetObjectField("reward", JSONObject.Type.OBJECT));
		return base.LoadFromJson(rootNode);
	}
}
