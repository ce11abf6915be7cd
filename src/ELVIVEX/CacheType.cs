namespace ELVIVEX
{
	/// <summary>
	/// Cache type. Only for iOS,
	/// On Android this is a no-op.
	/// </summary>
    public enum CacheType {
		/// <summary>
		/// The cache can be evicted at any time.
		/// </summary>
        Normal, // cache can be evicted at any time
		/// <summary>
		/// Items which need to be processed when the app comes out of the background.
		/// </summary>
        OutOfBand, // data processed when app comes out of the background.
		/// <summary>
		/// Use for time sensitive offline storage, which is reliably available through restarts and crashes
		/// </summary>
        TimeSensitive // time sensitive reliably available through restarts and crashes 
    }
}
