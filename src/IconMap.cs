/*
 * Finds the icon sprite of anything the menus show: currencies, map objects, products, rewards,
 * avatar parts and game events. Icons load from Resources under Icons/, named after the asset or
 * type; avatar part thumbnails come from AvatarManager's thumbnail generators.
 */
using UnityEngine;

public class IconMap
{
    private const string ICON_FOLDER = "Icons/";
    private const string MAP_OBJECT_FOLDER = ICON_FOLDER + "MapObjects/";
    private const string PRODUCT_FOLDER = ICON_FOLDER + "Products/";
    private const string AVATAR_FOLDER = ICON_FOLDER + "Avatar/";
    private const string GAME_EVENT_FOLDER = ICON_FOLDER + "GameEvents/";
    private const string STASH_FOLDER = ICON_FOLDER + "Stash/";
    private const string STORAGE_FOLDER = ICON_FOLDER + "Storage/";
    private const string PROFILE_FOLDER = ICON_FOLDER + "Profiles/";

    private static IconMap _instance;

    static IconMap()
    {
        Engine.ResetHooks.Add(() => _instance = null);
    }

    public static IconMap Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IconMap();
            }
            return _instance;
        }
    }

    public Sprite SoftCurrency { get { return Load(ICON_FOLDER + "SoftCurrency"); } }
    public Sprite HardCurrency { get { return Load(ICON_FOLDER + "HardCurrency"); } }
    public Sprite Experience { get { return Load(ICON_FOLDER + "Experience"); } }
    public Sprite StylePoints { get { return Load(ICON_FOLDER + "StylePoints"); } }
    public Sprite Quests { get { return Load(ICON_FOLDER + "Quests"); } }

    public Sprite GetMapObjectIcon(MapObjectProfile profile)
    {
        return Load(MAP_OBJECT_FOLDER + profile.AssetName);
    }

    /// <summary>
    /// The icon of any profile: map objects, products, avatar parts and characters by their own
    /// art, anything else by its profile id.
    /// </summary>
    public Sprite GetProfileIcon(Profile profile)
    {
        if (profile is MapObjectProfile)
        {
            return GetMapObjectIcon((MapObjectProfile)profile);
        }
        if (profile is ProductProfile)
        {
            return Load(PRODUCT_FOLDER + ((ProductProfile)profile).AssetName);
        }
        if (profile is AvatarPartProfile)
        {
            return GetAvatarPartIcon((AvatarPartProfile)profile, Color.white);
        }
        if (profile is AvatarSkinProfile)
        {
            return GetColorIcon(((AvatarSkinProfile)profile).Color, Manager != null ? Manager.SkinThumbnailGenerator : null);
        }
        if (profile is DyeProductProfile)
        {
            return GetColorIcon(((DyeProductProfile)profile).Color, Manager != null ? Manager.DyeThumbnailGenerator : null);
        }
        if (profile is CharacterProfile)
        {
            return ((CharacterProfile)profile).GetIconSprite();
        }
        return Load(PROFILE_FOLDER + profile.ProfileId);
    }

    /// <summary>
    /// The icon of a reward: currencies and experience by type, items by the profile with that id.
    /// </summary>
    public Sprite GetRewardIcon(CollectableReward.RewardType type, int profileId)
    {
        switch (type)
        {
            case CollectableReward.RewardType.Soft:
                return SoftCurrency;
            case CollectableReward.RewardType.Hard:
                return HardCurrency;
            case CollectableReward.RewardType.XP:
                return Experience;
            case CollectableReward.RewardType.StylePoints:
                return StylePoints;
        }

        Profile profile = ApplicationController.Instance.GameProfile.GetProfile<Profile>(profileId);
        return profile != null ? GetProfileIcon(profile) : Load(PROFILE_FOLDER + profileId);
    }

    /// <summary>
    /// A thumbnail of the part in the given tint, from the generator for its part type.
    /// </summary>
    public Sprite GetAvatarPartIcon(AvatarPartProfile profile, Color tint)
    {
        AvatarThumbnailGenerator generator = GetGenerator(profile.Type);
        if (generator != null)
        {
            return generator.Generate(profile, tint);
        }
        return Load(AVATAR_FOLDER + profile.TextureName);
    }

    public Sprite IconForGameEvent(Cheftown2.GameEventType eventType)
    {
        return Load(GAME_EVENT_FOLDER + eventType);
    }

    public Sprite GetStashIcon(BaseStashController.FillStage stage)
    {
        return Load(STASH_FOLDER + stage);
    }

    public Sprite GetStorageIcon(BaseStashController.FillStage stage)
    {
        return Load(STORAGE_FOLDER + stage);
    }

    private static AvatarThumbnailGenerator GetGenerator(AvatarPartType type)
    {
        AvatarManager manager = Manager;
        if (manager == null)
        {
            return null;
        }

        switch (type)
        {
            case AvatarPartType.Hair:
                return manager.HairThumbnailGenerator;
            case AvatarPartType.Eyes:
                return manager.EyesThumbnailGenerator;
            case AvatarPartType.Outfit:
                return manager.OutfitThumbnailGenerator;
            default:
                return manager.SkinThumbnailGenerator;
        }
    }

    /// <summary>
    /// The avatar manager, or null before the game has made it.
    /// </summary>
    private static AvatarManager Manager
    {
        get { return GameController.Instance != null ? AvatarManager.Instance : null; }
    }

    private static Sprite GetColorIcon(Color color, AvatarThumbnailGenerator generator)
    {
        return generator != null ? generator.Generate(color) : Load(AVATAR_FOLDER + "Color");
    }

    private static Sprite Load(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
