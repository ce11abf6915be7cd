using System;

namespace ELVIVEX
{
	/// <summary>
	/// Raised through a request's answer observable when the server gives no answer to it; callers
	/// may retry the request.
	/// </summary>
	public class SyncRequestTimeout : Exception
	{
		public SyncRequestTimeout(RequestType type)
			: base("No answer from the server to " + type)
		{
			RequestType = type;
		}

		public RequestType RequestType { get; private set; }
	}
}
