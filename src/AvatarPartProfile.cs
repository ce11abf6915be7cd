/*
 * Describes one avatar part (hair, eyes or outfit) by its texture and the skin ids it applies to.
 * It builds on the cost and unlock rules that AvatarProductProfile loads. Hair and Eyes always
 * wrap a single skin id in a one-element array, while Outfit takes a whole array.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class AvatarPartProfile : AvatarProductProfile
{
    public string Name;
    public string TextureName;
    public int[] SkinIds;
    public AvatarPartType Type;

    public AvatarPartProfile()
    {
    }

    public AvatarPartProfile(int id, AvatarPartType type, string name, string textureName, int[] skinIds,
        ResourceDictionary cost = null) : base(id, cost)
    {
        Type = type;
        Name = name;
        TextureName = textureName;
        SkinIds = skinIds;
    }

    public static AvatarPartProfile Hair(int id, string name, string textureName, int skinId, ResourceDictionary cost = null)
    {
        return new AvatarPartProfile(id, AvatarPartType.Hair, name, textureName, new int[] {skinId}, cost);
    }

    public static AvatarPartProfile Eyes(int id, string name, string textureName, int skinId, ResourceDictionary cost = null)
    {
        return new AvatarPartProfile(id, AvatarPartType.Eyes, name, textureName, new int[] {skinId}, cost);
    }

    public static AvatarPartProfile Outfit(int id, string name, string textureName, int[] skinIds, ResourceDictionary cost = null)
    {
        return new AvatarPartProfile(id, AvatarPartType.Outfit, name, textureName, skinIds, cost);
    }

    public override bool LoadFromJson(JSONObject rootNode)
    {
        TextureName = rootNode.GetStringField("textureName", string.Empty);
        // The parse ignores case. A missing type is read as an empty string, which Enum.Parse
        // rejects with an exception.
        Type = (AvatarPartType) Enum.Parse(typeof(AvatarPartType),
            rootNode.GetStringField("type", string.Empty), true);
        List<int> skinIds = new List<int>();
        JSONObject jsonSkinIds = rootNode.GetObjectField("skinIds", JSONObject.Type.ARRAY);
        for (int i = 0; i < jsonSkinIds.list.Count; i++)
        {
            JSONObject jsonSkinId = jsonSkinIds.list[i];
            // Each array entry's number is cast to int, so 2.7 becomes 2.
            int skinId = (int) jsonSkinId.n;
            skinIds.Add(skinId);
        }

        SkinIds = skinIds.ToArray();
        // Name is not read here. Cost, unlocks and base fields load after the part fields.
        return base.LoadFromJson(rootNode);
    }
}
