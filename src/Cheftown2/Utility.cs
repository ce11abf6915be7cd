using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cheftown2
{
    /// <summary>
    /// Shared helpers: delayed calls, time conversions, profile id ranges, reward and skip price
    /// lookups. The global Utility class derives from this one, so `Utility.X` reaches the same
    /// members from files that do not import Cheftown2.
    /// </summary>
    public class Utility
    {
        protected Utility()
        {
        }

        /// <summary>
        /// Profile id range of each profile class, as (First, Second). Ids are compared against the
        /// bounds (AvatarManager.IsAvatarPart takes First exclusive, Second inclusive), so the
        /// avatar parts are the ids 81001 to 81999.
        /// </summary>
        public static readonly Dictionary<Type, Pair<int, int>> PROFILE_ID_RANGES = new Dictionary<Type, Pair<int, int>>
        {
            { typeof(AvatarPartProfile), new Pair<int, int>(81000, 81999) },
            { typeof(AvatarSkinProfile), new Pair<int, int>(82000, 82999) },
            { typeof(DyeProductProfile), new Pair<int, int>(83000, 83999) },
        };

        private static Material _grayscaleMaterialImage;

        /// <summary>
        /// Material that shows a UI image or text greyed out (e.g. a disabled confirm button).
        /// </summary>
        public static Material GrayscaleMaterialImage
        {
            get
            {
                if (_grayscaleMaterialImage == null)
                {
                    _grayscaleMaterialImage = Resources.Load<Material>("Materials/GrayscaleImage");
                }
                return _grayscaleMaterialImage;
            }
        }

        /// <summary>
        /// Calls callback once, seconds (game time) from now, with the tick count 0. Disposing the
        /// returned handle before then cancels the call.
        /// </summary>
        public static IDisposable WaitForIt(float seconds, Action<long> callback)
        {
            return CoroutineRunner.Run(null, seconds, () => callback(0L));
        }

        /// <summary>
        /// The collectable reward kind that shows a resource of the given type.
        /// </summary>
        public static CollectableReward.RewardType ConvertResourceToReward(ResourceType resourceType)
        {
            switch (resourceType)
            {
                case ResourceType.SoftCurrency: return CollectableReward.RewardType.Soft;
                case ResourceType.HardCurrency: return CollectableReward.RewardType.Hard;
                case ResourceType.Experience: return CollectableReward.RewardType.XP;
                case ResourceType.Collectibles: return CollectableReward.RewardType.Cols;
                case ResourceType.Food: return CollectableReward.RewardType.Food;
                case ResourceType.StylePoints: return CollectableReward.RewardType.StylePoints;
                case ResourceType.AvatarParts: return CollectableReward.RewardType.AvatarParts;
                case ResourceType.AvatarSkins: return CollectableReward.RewardType.AvatarSkins;
                case ResourceType.Dyes: return CollectableReward.RewardType.Dyes;
                default: throw new ArgumentOutOfRangeException("resourceType", resourceType, null);
            }
        }

        /// <summary>
        /// The machine's offset from UTC, in hours (e.g. 2 for UTC+2, 5.5 for UTC+5:30).
        /// </summary>
        public static double GetTimeZoneOffsetInHours()
        {
            return TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours;
        }

        /// <summary>
        /// The date and time of a Unix timestamp in seconds: in UTC, or converted to the machine's
        /// local time when toLocalTime is set.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp, bool toLocalTime = false)
        {
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTimeStamp);
            return toLocalTime ? dateTime.ToLocalTime() : dateTime;
        }
    }
}
