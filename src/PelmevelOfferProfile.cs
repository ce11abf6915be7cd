/*
 * Turns one server JSON entry into a limited-time offer and passes it on as store purchase
 * profiles. LoadFromJson fills the reward, duration, target group, unlock level and prices. The
 * displayed Price comes from the store's localized string when the IAP manager is initialized and
 * knows the product, and from the dollar amount otherwise. OfferInApp and SoftInApp build their
 * profiles from these loaded fields, so read them only after loading.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine.Purchasing;
using System.Text.RegularExpressions;

[Serializable]
public class PelmevelOfferProfile : Profile, IOfferProfile, IInappProfile
{
    public string ApplePID;
    public string ProductId;

    public ResourceDictionary Reward;
    public string OfferTitle;
    public string CurrencyCode = "USD";

    public PurchaseType PurchaseType;
    public double PriceInDollars;
    public double PriceInCurrency;
    public int LTVIncrease;

    /// <summary>
    /// Holds Price after the setter has reformatted it, not the raw input.
    /// </summary>
    private string _price;

    /// <summary>
    /// These defaults mark an offer that has not been loaded yet: id -1, no old price link, zero
    /// duration, level 0 and the Zombie category.
    /// </summary>
    public PelmevelOfferProfile()
    {
        ProfileId = -1;
        OldPriceInAppId = 0;
        Duration = 0;

        UnlockLevel = 0;
        UserCategory = PlayerStats.UserCategory.Zombie;
    }

    public PelmevelOfferProfile(int oldPriceInAppId, int duration, PlayerStats.UserCategory userCategory,
        int unlockLevel)
    {
        OldPriceInAppId = oldPriceInAppId;
        Duration = duration;

        UserCategory = userCategory;
        UnlockLevel = unlockLevel;
    }

    public string Price
    {
        get { return _price; }
        set
        {
            // Removes all whitespace, then splits around each decimal number. Because the pattern
            // has a capture group, Regex.Split keeps each matched number, and the pieces are
            // joined with single spaces. For example, "1 234,56 €" becomes "1234,56€", splits into
            // "", "1234,56" and "€", and ends as " 1234,56 €". Likewise, "$4.99" ends as "$ 4.99
            // ". A null value throws in Where.
            char[] onlyValidSymbols = value.Where(c => !char.IsWhiteSpace(c)).ToArray();
            var onlyValidStrSymbols = new string(onlyValidSymbols);
            _price = string.Join(" ", Regex.Split(onlyValidStrSymbols, "([0-9]+[,.][0-9]+)"));
        }
    }

    public string Quantity
    {
        get { return Reward.hard.ToString(); }
    }

    public InAppType Type { get; private set; }

    public int SoftReward { get; protected set; }

    public int SoftInAppId
    {
        get { return ProfileId; }
    }

    public int Duration { get; private set; }

    public int OldPriceInAppId { get; private set; }

    public int OfferInAppId
    {
        get { return ProfileId; }
    }

    public PlayerStats.UserCategory UserCategory { get; protected set; }
    public int UnlockLevel { get; protected set; }
    public bool IsActive { get; protected set; }

    public string PackageName
    {
        get { return OfferTitle; }
    }

    public bool BestBuy()
    {
        return false;
    }

    public bool MostPopular()
    {
        return false;
    }

    public override bool LoadFromJson(JSONObject rootNode)
    {
        // applePid is read as a number and stored as text, so a missing field gives "-1".
        ApplePID = rootNode.GetIntField("applePid", -1).ToString();
        ProductId = rootNode.GetStringField("productId", string.Empty);
        OfferTitle = rootNode.GetStringField("offerTitle", "Limited Time Offer");
        
        // The parse ignores case, and a name that PurchaseType does not define throws an
        // ArgumentException.
        PurchaseType =
            (PurchaseType) Enum.Parse(typeof(PurchaseType), rootNode.GetStringField("type", "OFFER"), true);

        JSONObject rewardNode = rootNode.GetObjectField("reward", JSONObject.Type.NULL);
        if (rewardNode != null && !rewardNode.IsNull)
            Reward = new ResourceDictionary(rewardNode);
        // If the node is missing, any earlier Reward is kept; otherwise an empty one is created,
        // so Reward is never null after loading.
        if (Reward == null)
            Reward = new ResourceDictionary();

        SoftReward = rootNode.GetIntField("softReward", 0);
        // softReward overwrites any soft amount that the reward node carried.
        Reward.soft = SoftReward;
        
        Duration = (int) rootNode.GetDoubleField("duration", 0);

        Type = InAppType.Hard;
        // newPriceUsdCents is kept as-is in LTVIncrease and divided by 100 for dollars, so 499
        // gives about 4.99, which the fallback formats as "$4.99".
        LTVIncrease = rootNode.GetIntField("newPriceUsdCents", 0);
        PriceInDollars = LTVIncrease / 100f;

        if (Garvolix.UnityIAPManager.IsInitialized() &&
            Garvolix.UnityIAPManager.GetProductWithId(ProductId) != null)
        {
            var iapProduct = Garvolix.UnityIAPManager.GetProductWithId(ProductId);
            Log.Debug("PelmevelOfferProfile", "Fetch {0} -> localizedPriceString: {1}", PriceInDollars,
                iapProduct.metadata.localizedPriceString);

            Price = iapProduct.metadata.localizedPriceString.Trim();
        }
        else
        {
            Price = string.Format("${0:F2}", PriceInDollars);

            Log.Debug("PelmevelOfferProfile", "Format PriceInDollars: {0}", Price);
        }
        
        OldPriceInAppId = rootNode.GetIntField("oldPriceIapId", 0);

        UserCategory = (PlayerStats.UserCategory) Enum.Parse(typeof(PlayerStats.UserCategory),
            rootNode.GetStringField("userCategory", "Zombie"), true);

        UnlockLevel = rootNode.GetIntField("unlockLevel", 0);

        IsActive = rootNode.GetBoolField("isActive", false);
        
        // Base loading runs only after every offer field is set, and its result is returned.
        return base.LoadFromJson(rootNode);
    }

    public InAppProfileSoft SoftInApp
    {
        get
        {
            return new InAppProfileSoft(new ResourceDictionary(SoftReward), new ResourceDictionary());
        }
    }

    public InAppProfile OfferInApp
    {
        get { return ExtractInAppProfile(); }
    }

    private InAppProfile ExtractInAppProfile()
    {
        // Each access builds a new InAppProfile, but Reward is passed by reference, so edits to
        // that dictionary also show in this offer. PriceInDollars is recomputed from LTVIncrease
        // here rather than copied from the field.
        InAppProfile retProfile = new InAppProfile(ProfileId, Type, PurchaseType)
        {
            ApplePID = ApplePID,
            ProductId = ProductId,
            PackageName = PackageName,
            Reward = Reward,

            LTVIncrease = LTVIncrease,
            PriceInDollars = LTVIncrease / 100f,
            PriceInCurrency = PriceInCurrency,
            Price = Price,
            CurrencyCode = CurrencyCode
        };

        Log.Ds("PelmevelOfferProfile",
        "EXTRACT IAP: ID:{0} Type:{1} PurchaseType:{2}\nAPID:{3} GPID:{4}\nPackageName:{5}\nReward:{6}\nLTV:{7} Price$:{8} Currency:{9}\nPrice:{10} CurrencyCode:{11}",
            ProfileId, Type, PurchaseType, 
            ApplePID, ProductId, 
            PackageName,
            Reward.hard,
            LTVIncrease, PriceInDollars, PriceInCurrency, Price, CurrencyCode);
        
        return retProfile;
    }
}
