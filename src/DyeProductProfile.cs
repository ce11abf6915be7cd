/*
 * Holds one avatar dye product (name, colour, usage places, level or other unlock), filled by the
 * full constructor or by LoadFromJson, which sets the dye fields before passing the same node to
 * the base loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DyeProductProfile : AvatarProductProfile
{
    public string Name;
    public List<DyeUsageLocation> UsedIn;
    public Color Color = Color.white;

    public DyeProductProfile()
    {
    }

    public DyeProductProfile(int id)
    {
        this.ProfileId = id;
    }

    /// <summary>
    /// Gives the base only id and cost, then assigns LevelUnlock and OtherUnlock itself.
    /// </summary>
    public DyeProductProfile(int id, string name, Color color, ResourceDictionary cost = null, int levelUnlock = 0, OtherUnlock otherUnlock = null) : base(id, cost, 0, null)
    {
        this.Name = name;
        this.Color = color;
        this.OtherUnlock = otherUnlock;
        this.LevelUnlock = levelUnlock;
    }

    public override bool LoadFromJson(JSONObject rootNode)
    {
        Color out_color;
        ColorUtility.TryParseHtmlString(rootNode.GetStringField("color", "#" + ColorUtility.ToHtmlStringRGBA(Color.white)), out out_color);
        this.Color = out_color;
        this.UsedIn = new List<DyeUsageLocation>();
        JSONObject jsonUsedIn = rootNode.GetObjectField("usedIn", JSONObject.Type.ARRAY);
        for (int i = 0; i < jsonUsedIn.list.Count; i++)
        {
            JSONObject jsonUsage = jsonUsedIn.list[i];
            // Names match case-insensitively; a string naming no DyeUsageLocation makes Enum.Parse
            // throw.
            DyeUsageLocation item = (DyeUsageLocation) Enum.Parse(typeof(DyeUsageLocation), jsonUsage.str, true);
            this.UsedIn.Add(item);
        }
        // OtherUnlock is replaced only when otherUnlock is present and non-null; otherwise it
        // keeps its current value.
        JSONObject jsonOtherUnlock = rootNode.GetObjectField("otherUnlock", JSONObject.Type.NULL);
        if (!jsonOtherUnlock.IsNull)
        {
            OtherUnlockSource source = (OtherUnlockSource) Enum.Parse(typeof(OtherUnlockSource), jsonOtherUnlock["source"].str, true);
            this.OtherUnlock = new OtherUnlock(source);
        }
        this.LevelUnlock = rootNode.GetIntField("levelUnlock", 0);
        // The base loader runs last, and its result becomes this method's result.
        return base.LoadFromJson(rootNode);
    }
}
