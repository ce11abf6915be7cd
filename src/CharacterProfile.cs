/*
 * A customer character: its name and the portrait shown for its orders.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterProfile : Profile
{
	public const string ICON_FOLDER = "Characters/";

	public string Name;
	public string IconName;

	/// <summary>
	/// The portrait from Resources under Characters/.
	/// </summary>
	public Sprite GetIconSprite()
	{
		return Resources.Load<Sprite>(ICON_FOLDER + IconName);
	}

	/// <summary>
	/// Reads name and icon, then the id.
	/// </summary>
	public override bool LoadFromJson(JSONObject rootNode)
	{
		Name = rootNode.GetStringField("name", string.Empty);
		IconName = rootNode.GetStringField("icon", string.Empty);
		return base.LoadFromJson(rootNode);
	}
}
