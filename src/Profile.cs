/*
 * Base of every game profile: one configured item (map object, product, avatar part, notice
 * board, ...) identified by its profile id. Subclasses read their own fields in LoadFromJson and
 * then call this one, which reads the id.
 */
using System;

[Serializable]
public class Profile : IJSONLoadable
{
	/// <summary>
	/// Unique over all profiles of the game; GameProfile finds profiles by it.
	/// </summary>
	public int ProfileId;

	/// <summary>
	/// Reads "id"; a node without one keeps the id already set. Fails only for a missing node.
	/// </summary>
	public virtual bool LoadFromJson(JSONObject rootNode)
	{
		if (rootNode == null || rootNode.IsNull)
		{
			return false;
		}
		ProfileId = rootNode.GetIntField("id", ProfileId);
		return true;
	}

	public override string ToString()
	{
		return string.Format("[{0} {1}]", GetType().Name, ProfileId);
	}
}
