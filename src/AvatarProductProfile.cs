/*
 * Loads what an avatar item costs and how else it can unlock: a resource cost, a player level, and
 * an optional OtherUnlock made of a source and an objective. Both subclasses read their own fields
 * first and then call this LoadFromJson.
 */
using System;
using LitJson;
using UnityEngine;

public class AvatarProductProfile : Profile
{
    public ResourceDictionary Cost;
    public OtherUnlock OtherUnlock;
    public int LevelUnlock;

    public AvatarProductProfile()
    {
    }

    public AvatarProductProfile(int id, ResourceDictionary cost = null, int levelUnlock = 0,
        OtherUnlock otherUnlock = null)
    {
        ProfileId = id;
        Cost = cost;
        LevelUnlock = levelUnlock;
        OtherUnlock = otherUnlock;
    }

    public override bool LoadFromJson(JSONObject rootNode)
    {
        ResourceDictionary resDictionary = new ResourceDictionary();
        // If the cost fails to load, an empty dictionary is stored instead, so Cost is never null
        // after loading.
        if (resDictionary.LoadFromJson(rootNode.GetObjectField("cost", JSONObject.Type.OBJECT)))
        {
            Cost = resDictionary;
        }
        else
        {
            Cost = new ResourceDictionary();
        }

        JSONObject jsonOtherUnlock = rootNode.GetObjectField("otherUnlock", JSONObject.Type.NULL);
        if (!jsonOtherUnlock.IsNull)
        {
            OtherUnlockSource source = (OtherUnlockSource) Enum.Parse(typeof(OtherUnlockSource), jsonOtherUnlock["source"].str, true);
            OtherUnlock = new OtherUnlock(source);
            JSONObject jsonObjective = jsonOtherUnlock.GetObjectField("objective", JSONObject.Type.NULL);
            // An objective whose quantity, targetId, targetInfo and type are all null counts as
            // empty. In that case Objective stays null, just as it does when the field is absent.
            bool isEmptyObjective = !jsonObjective.IsNull &&
                                    jsonObjective["quantity"].IsNull &&
                                    jsonObjective["targetId"].IsNull &&
                                    jsonObjective["targetInfo"].IsNull &&
                                    jsonObjective["type"].IsNull;
            ObjectiveProfile objective = null;
            if (jsonObjective != null && !jsonObjective.IsNull && !isEmptyObjective)
            {
                // The objective node is written back out as text and mapped onto ObjectiveProfile
                // by LitJson.
                objective = JsonMapper.ToObject<ObjectiveProfile>(jsonObjective.ToString(true));
                OtherUnlock.Objective = objective;
            }
        }

        LevelUnlock = rootNode.GetIntField("levelUnlock", 0);
        return base.LoadFromJson(rootNode);
    }
}
