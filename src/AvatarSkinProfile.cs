/*
 * Describes a skin-colour avatar item. LoadFromJson reads its colour from an HTML colour string,
 * falling back to white's RGBA hex, and then lets AvatarProductProfile load the cost and unlocks.
 * Name and Type are not read from JSON.
 */
using System;
using LitJson;
using UnityEngine;

public class AvatarSkinProfile : AvatarProductProfile
{
    public string Name;
    public Color Color;
    public AvatarPartType Type;

    public AvatarSkinProfile()
    {
    }

    public AvatarSkinProfile(int id) : base(id)
    {
    }

    public AvatarSkinProfile(int id, string name, Color color, ResourceDictionary cost = null) : base(id, cost)
    {
        Name = name;
        Color = color;
    }

    public override bool LoadFromJson(JSONObject rootNode)
    {
        Color color;
        ColorUtility.TryParseHtmlString(rootNode.GetStringField("color", "#" + ColorUtility.ToHtmlStringRGBA(Color.white)),
            out color);
        Color = color;
        return base.LoadFromJson(rootNode);
    }
}
