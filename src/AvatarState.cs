/*
 * Holds six profile references that make up an avatar, each resolved from an integer id through
 * ApplicationController.Instance.GameProfile. Loading from JSON reads six id fields and hands them
 * to the id-based overload. Create(AvatarState) and Clone copy the references, so both avatars
 * point at the same profile objects. Cost, lock and ownership checks all go to
 * PlayerState.Instance.Resources one part at a time, and ToElvivexMessageData writes the ids back
 * under the keys the JSON loader reads.
 */
using System.Collections.Generic;
using System.Linq;

//this class represents the avatar properties
public class AvatarState
{
    public AvatarSkinProfile Skin;
    public AvatarPartProfile Outfit;
    public AvatarPartProfile Hair;
    public DyeProductProfile HairColor;
    public AvatarPartProfile Eyes;
    public DyeProductProfile EyeColor;

    /// <summary>
    /// Every one of the six parts must be set; ToElvivexMessageData dereferences each part, so it
    /// depends on this being true.
    /// </summary>
    public bool IsValid { get { return Skin != null && Outfit != null && Hair != null &&
                                       HairColor != null && Eyes != null && EyeColor != null; } }
    
    /// <summary>
    /// avatarData must be non-null; its null parts are copied as null.
    /// </summary>
    public static AvatarState Create(AvatarState avatarData)
    {
        var avatar = new AvatarState();
        avatar.Skin = avatarData.Skin;
        avatar.Outfit = avatarData.Outfit;
        avatar.Hair = avatarData.Hair;
        avatar.HairColor = avatarData.HairColor;
        avatar.Eyes = avatarData.Eyes;
        avatar.EyeColor = avatarData.EyeColor;
        return avatar;
    }

    public static AvatarState Create(JSONObject avatarJSON)
    {
        var avatar = new AvatarState();
        avatar.LoadAvatar(avatarJSON);
      
        return avatar;
    }

    public void Clone(AvatarState avatarData)
    {
        Skin = avatarData.Skin;
        Outfit = avatarData.Outfit;
        Hair = avatarData.Hair;
        HairColor = avatarData.HairColor;
        Eyes = avatarData.Eyes;
        EyeColor = avatarData.EyeColor;
    }

    /// <summary>
    /// A null or JSON-null input returns true without touching any field, so the previous parts
    /// stay in place and IsValid may still be false.
    /// </summary>
    public bool LoadAvatar(JSONObject avatarJSON)
    {
        if (avatarJSON == null || avatarJSON.IsNull)
        {
            return true;
        }

        // A missing field yields -1, which is passed to GetProfile unchanged.
        int skinId = avatarJSON.GetIntField("skin", -1);
        int outfitId = avatarJSON.GetIntField("outfit", -1);
        int hairStyleId = avatarJSON.GetIntField("hair", -1);
        int hairColorId = avatarJSON.GetIntField("hairColor", -1);
        int eyesSkinId = avatarJSON.GetIntField("eyes", -1);
        int eyesColorId = avatarJSON.GetIntField("eyeColor", -1);
        
        // The arguments put eyes before hairColor to match this overload's parameter order (skin,
        // outfit, hair, eyes, hairColor, eyeColor), which differs from the field read order above.
        LoadAvatar(skinId, outfitId, hairStyleId, eyesSkinId, hairColorId, eyesColorId);

        return IsValid;
    }
    
    public void LoadAvatar(int skinId, int outfitId, int hairId, int eyesId, int hairColorId, int eyeColorId)
    {
        var gameProfile = ApplicationController.Instance.GameProfile;
      
        Skin =  gameProfile.GetProfile<AvatarSkinProfile>(skinId);
        Outfit = gameProfile.GetProfile<AvatarPartProfile>(outfitId);
        Hair = gameProfile.GetProfile<AvatarPartProfile>(hairId);
        Eyes = gameProfile.GetProfile<AvatarPartProfile>(eyesId);
        HairColor = gameProfile.GetProfile<DyeProductProfile>(hairColorId);
        EyeColor = gameProfile.GetProfile<DyeProductProfile>(eyeColorId);
    }

    /// <summary>
    /// Returns one unsummed cost entry per included part, in the order skin, hair, hairColor, eyes,
    /// eyeColor, outfit, leaving callers to combine them. With includeBought false and Skin and
    /// Hair already owned, the array holds four entries: HairColor, Eyes, EyeColor, Outfit. Dyes
    /// are checked with HasAvatarPart like the other parts.
    /// </summary>
    public ResourceDictionary[] CombinedCost(bool includeBought = false)
    {
        var costs = new List<ResourceDictionary>();
        var playerResources = PlayerState.Instance.Resources;
        
        if (Skin != null && (includeBought || !playerResources.HasAvatarPart(Skin.ProfileId)))
        {
            costs.Add(Skin.Cost);
        }
        if (Hair != null && (includeBought || !playerResources.HasAvatarPart(Hair.ProfileId)))
        {
            costs.Add(Hair.Cost);
        }
        if (HairColor != null && (includeBought || !playerResources.HasAvatarPart(HairColor.ProfileId)))
        {
            costs.Add(HairColor.Cost);
        }
        if (Eyes != null && (includeBought || !playerResources.HasAvatarPart(Eyes.ProfileId)))
        {
            costs.Add(Eyes.Cost);
        }
        if (EyeColor != null && (includeBought || !playerResources.HasAvatarPart(EyeColor.ProfileId)))
        {
            costs.Add(EyeColor.Cost);
        }
        if (Outfit != null && (includeBought || !playerResources.HasAvatarPart(Outfit.ProfileId)))
        {
            costs.Add(Outfit.Cost);
        }

        return costs.ToArray();
    }

    /// <summary>
    /// Collects the other avatar's id for each slot where this avatar's part is null or has a
    /// different ProfileId. Every part of avatarToCompare is dereferenced, so all of them must be
    /// set. If only the hair differs, the result is a single entry holding the other avatar's hair
    /// id.
    /// </summary>
    public List<int> Difference(AvatarState avatarToCompare)
    {
        var diff = new List<int>();
        
        if (Skin == null || avatarToCompare.Skin.ProfileId != Skin.ProfileId)
        {
            diff.Add(avatarToCompare.Skin.ProfileId);
        }
        if (Outfit == null || avatarToCompare.Outfit.ProfileId != Outfit.ProfileId)
        {
            diff.Add(avatarToCompare.Outfit.ProfileId);
        }
        if (Hair == null || avatarToCompare.Hair.ProfileId != Hair.ProfileId)
        {
            diff.Add(avatarToCompare.Hair.ProfileId);
        }
        if (HairColor == null || avatarToCompare.HairColor.ProfileId != HairColor.ProfileId)
        {
            diff.Add(avatarToCompare.HairColor.ProfileId);
        }
        if (Eyes == null || avatarToCompare.Eyes.ProfileId != Eyes.ProfileId)
        {
            diff.Add(avatarToCompare.Eyes.ProfileId);
        }
        if (EyeColor == null || avatarToCompare.EyeColor.ProfileId != EyeColor.ProfileId)
        {
            diff.Add(avatarToCompare.EyeColor.ProfileId);
        }

        Log.Ds("AVATAR STATE", "Avatar diff: [{0}]", string.Join(", ", diff.Select(x => x.ToString()).ToArray()));
        
        return diff;
    }

    /// <summary>
    /// Returns true at the first locked part. Skins, parts and dyes each use their own lock check,
    /// and null parts are skipped, so an empty avatar reports unlocked.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            var playerResources = PlayerState.Instance.Resources;
            if (Skin != null && playerResources.IsAvatarSkinLocked(Skin.ProfileId)) { return true; }
            if (Hair != null && playerResources.IsAvatarPartLocked(Hair.ProfileId)) { return true; }
            if (HairColor != null && playerResources.IsDyeLocked(HairColor.ProfileId)) { return true; }
            if (Eyes != null && playerResources.IsAvatarPartLocked(Eyes.ProfileId)) { return true; }
            if (EyeColor != null && playerResources.IsDyeLocked(EyeColor.ProfileId)) { return true; }
            if (Outfit != null && playerResources.IsAvatarPartLocked(Outfit.ProfileId)) { return true; }
          
            return false;
        }
    }
    
    public bool WearsHat
    {
        // With no outfit this is false; otherwise it is true only when the outfit's SkinIds
        // contain 10.
        get { return Outfit != null && Outfit.SkinIds.Contains(10); }
    }

    public Dictionary<string, object> ToElvivexMessageData()
    {
        // Uses the same keys that LoadAvatar(JSONObject) reads.
        return new Dictionary<string, object>()
        {
            { "skin", Skin.ProfileId },
            { "outfit", Outfit.ProfileId },
            { "hair", Hair.ProfileId },
            { "eyes", Eyes.ProfileId },
            { "hairColor", HairColor.ProfileId },
            { "eyeColor", EyeColor.ProfileId }
        };
    }
    
    public override string ToString()
    {
        // Starts with the text from base.ToString, then appends each part's own text; a null part
        // formats as empty.
        return base.ToString() + string.Format(" [{0}, {1}, {2}, {3}, {4}, {5}]", Skin, Outfit, Hair, HairColor, Eyes, EyeColor);
    }
}
