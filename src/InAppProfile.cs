/*
 * An in-app purchase pack: the store product id, whether it is a regular pack or an offer, and
 * the resources it gives.
 */
using System;

[Serializable]
public class InAppProfile : Profile
{
	public string ProductId;
	public InAppType Type;
	public PurchaseType PurchaseType;
	public ResourceDictionary Reward = new ResourceDictionary();

	public InAppProfile()
	{
	}

	public InAppProfile(int id, InAppType type, PurchaseType purchaseType)
	{
		ProfileId = id;
		Type = type;
		PurchaseType = purchaseType;
	}

	/// <summary>
	/// Reads productId, type ("Hard"/"Soft", missing: Hard), purchaseType ("Regular"/"Offer",
	/// missing: Regular) and reward, then the id.
	/// </summary>
	public override bool LoadFromJson(JSONObject rootNode)
	{
		ProductId = rootNode.GetStringField("productId", string.Empty);
		InAppType type;
		Type = Enum.TryParse(rootNode.GetStringField("type", "Hard"), true, out type) ? type : InAppType.Hard;
		PurchaseType purchaseType;
		PurchaseType = Enum.TryParse(rootNode.GetStringField("purchaseType", "Regular"), true, out purchaseType)
			? purchaseType : PurchaseType.Regular;
		Reward = new ResourceDictionary(rootNode.GetObjectField("reward", JSONObject.Type.OBJECT));
		return base.LoadFromJson(rootNode);
	}
}
