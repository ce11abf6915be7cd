/*
 * One row of the skip price table: skipping a wait of up to MaxTime seconds costs Price hard
 * currency. Rows are meant to be read in ascending MaxTime.
 */
using System;

[Serializable]
public class SkipCostProfile : Profile, Garvolix.ISkipCost
{
	public double MaxTime;
	public int Price;

	double Garvolix.ISkipCost.Seconds { get { return MaxTime; } }
	int Garvolix.ISkipCost.Cost { get { return Price; } }

	/// <summary>
	/// Reads maxTime and price, then the id.
	/// </summary>
	public override bool LoadFromJson(JSONObject rootNode)
	{
		MaxTime = rootNode.GetDoubleField("maxTime", 0);
		Price = rootNode.GetIntField("price", 0);
		return base.LoadFromJson(rootNode);
	}
}
