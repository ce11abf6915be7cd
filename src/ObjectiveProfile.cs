/*
 * What an objective asks for: Quantity events of Type, optionally limited to a target profile id
 * and a target info. Filled by LitJson from a node with the lower-case fields quantity, targetId,
 * targetInfo and type (the event type's name); a null quantity or targetId reads as 0.
 */
using System;
using Cheftown2;

[Serializable]
public class ObjectiveProfile
{
	public int? quantity;
	public int? targetId;
	public string targetInfo;
	public string type;

	public int Quantity { get { return quantity ?? 0; } }
	public int TargetId { get { return targetId ?? 0; } }
	public string TargetInfo { get { return targetInfo; } }

	/// <summary>
	/// The type name parsed ignoring case; None for a missing or unknown name.
	/// </summary>
	public GameEventType Type
	{
		get
		{
			GameEventType parsed;
			return type != null && Enum.TryParse(type, true, out parsed) ? parsed : GameEventType.None;
		}
	}

	public override string ToString()
	{
		return string.Format("[Objective {0}x{1} {2}|{3}]", Quantity, type, TargetId, targetInfo);
	}
}
