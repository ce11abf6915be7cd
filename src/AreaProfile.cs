/*
 * A part of the restaurant map that the player unlocks: a rectangle of tiles with a level, a price
 * and an unlock time. State holds the unlock in progress.
 */
using System;

[Serializable]
public class AreaProfile : Profile
{
	public int LevelUnlock;
	public ResourceDictionary Cost = new ResourceDictionary();
	/// <summary>
	/// Seconds the unlock takes.
	/// </summary>
	public double UnlockTime;
	/// <summary>
	/// First tile and size of the area's rectangle.
	/// </summary>
	public int X;
	public int Y;
	public int Width;
	public int Height;

	public AreaState State = new AreaState();

	/// <summary>
	/// True for a tile inside the rectangle: X &lt;= x &lt; X + Width, likewise for y.
	/// </summary>
	public bool Contains(int x, int y)
	{
		return x >= X && x < X + Width && y >= Y && y < Y + Height;
	}

	/// <summary>
	/// Reads levelUnlock, cost, unlockTime, x, y, width and height, then the id.
	/// </summary>
	public override bool LoadFromJson(JSONObject rootNode)
	{
		LevelUnlock = rootNode.GetIntField("levelUnlock", 0);
		Cost = new ResourceDictionary(rootNode.GetObjectField("cost", JSONObject.Type.OBJECT));
		UnlockTime = rootNode.GetDoubleField("unlockTime", 0);
		X = rootNode.GetIntField("x", 0);
		Y = rootNode.GetIntField("y", 0);
		Width = rootNode.GetIntField("width", 0);
		Height = rootNode.GetIntField("height", 0);
		return base.LoadFromJson(rootNode);
	}
}
