/*
 * One level of a stash: its capacity, the player level that allows it and what upgrading to it
 * costs. Parameters holds them ordered by size.
 */
using System;

[Serializable]
public class StashLevelProfile : Profile
{
	public int Size;
	public int UnlockLevel;
	public ResourceDictionary Cost = new ResourceDictionary();

	/// <summary>
	/// Reads size, unlockLevel and cost, then the id.
	/// </summary>
	public override bool LoadFromJson(JSONObject rootNode)
	{
		Size = rootNode.GetIntField("size", 0);
		UnlockLevel = rootNode.GetIntField("unlockLevel", 0);
		Cost = new ResourceDictionary(rootNode.GetObjectField("cost", JSONObject.Type.OBJECT));
		return base.LoadFromJson(rootNode);
	}
}
