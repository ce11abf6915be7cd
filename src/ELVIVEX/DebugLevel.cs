namespace ELVIVEX
{
	/// <summary>
	/// Determines the debug/logging level of the web service.
	/// </summary>
	public enum DebugLevel
	{
		/// <summary>
		/// Debug log level - logs nearly everything that is going on in the communication between the client and the web service
		/// </summary>
		Debug = 2,
		
		/// <summary>
		/// Release log level - logs only important events around the communication between the client and the web service
		/// </summary>
		Release = 1,
		
		/// <summary>
		/// Production log level - logs only errors and no other information related to the communication between the client and the web service
		/// </summary>
		Production = 0
	}
}
