// Stand-in for Spine's Unity components: SkeletonDataAsset (exported skeleton JSON), the
// SkeletonRenderer base with its skeleton and material overrides, SkeletonAnimation (the current
// animation by name) and SkeletonAnimator. State only: nothing is drawn or animated.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        /// <summary>The exported skeleton JSON; without it the data is empty (no slots, no skins).</summary>
        public TextAsset skeletonJSON;
        SkeletonData skeletonData;

        /// <summary>Reads the JSON once and keeps the result.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
                skeletonData = skeletonJSON != null ? SkeletonData.ReadJson(skeletonJSON.text, name) : new SkeletonData { Name = name };
            return skeletonData;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton skeletonField;

        /// <summary>Built on first use from skeletonDataAsset, so it exists whichever component wakes first.</summary>
        public Skeleton skeleton
        {
            get
            {
                if (skeletonField == null)
                    skeletonField = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
                return skeletonField;
            }
        }

        /// <summary>Materials drawn in place of the keys' originals; kept per instance.</summary>
        public Dictionary<Material, Material> CustomMaterialOverride { get; } = new Dictionary<Material, Material>();
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] string _animationName;

        /// <summary>The animation playing on the first track; null or empty plays none.</summary>
        public string AnimationName
        {
            get => _animationName;
            set => _animationName = value;
        }
    }

    public class SkeletonAnimator : SkeletonRenderer { }
}
