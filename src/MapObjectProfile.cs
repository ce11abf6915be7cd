/*
 * Describes one kind of object placed on the restaurant map: its asset, footprint, price, the
 * player level that unlocks it and how many of it a player may own. The subclasses are the
 * special kinds (appliances, tables, chairs, ...).
 */
using System;

[Serializable]
public class MapObjectProfile : Profile
{
	public string Name;
	/// <summary>
	/// Asset name of the view; its keywords ("appliance", "table", "chair", ...) decide the
	/// controller and state class of the object.
	/// </summary>
	public string AssetName;
	public int LevelUnlock;
	/// <summary>
	/// Most a player may own; int.MaxValue means unlimited and 1 means unique.
	/// </summary>
	public int Limit = int.MaxValue;
	/// <summary>
	/// Footprint in tiles before rotation.
	/// </summary>
	public int SizeX = 1;
	public int SizeZ = 1;
	public ResourceDictionary Cost = new ResourceDictionary();

	/// <summary>
	/// Reads name, assetName, levelUnlock, limit (missing: unlimited), sizeX and sizeZ (missing: 1)
	/// and cost, then the id.
	/// </summary>
	public override bool LoadFromJson(JSONObject rootNode)
	{
		Name = rootNode.GetStringField("name", string.Empty);
		AssetName = rootNode.GetStringField("assetName", string.Empty);
		LevelUnlock = rootNode.GetIntField("levelUnlock", 0);
		Limit = rootNode.GetIntField("limit", int.MaxValue);
		SizeX = rootNode.GetIntField("sizeX", 1);
		SizeZ = rootNode.GetIntField("sizeZ", 1);
		Cost = new ResourceDictionary(rootNode.GetObjectField("cost", JSONObject.Type.OBJECT));
		return base.LoadFromJson(rootNode);
	}
}
