// Stand-in for Unity's Caching: the cache of downloaded asset bundles. Nothing is downloaded, so
// the cache is always empty.
namespace UnityEngine
{
    public static class Caching
    {
        /// <summary>Empties the cache; true when that succeeded, which it always does as it holds nothing.</summary>
        public static bool CleanCache() => true;
    }
}
