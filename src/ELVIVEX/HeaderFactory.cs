using System;

namespace ELVIVEX
{
	/// <summary>
	/// Makes the headers of one session: each header gets the next message number (1, 2, 3...)
	/// and the time it was made.
	/// </summary>
	public class HeaderFactory
	{
		private int lastMessageId;

		/// <summary>
		/// A null session id gets a fresh one.
		/// </summary>
		public HeaderFactory(string sessionId = null)
		{
			SessionId = sessionId ?? Guid.NewGuid().ToString("N");
		}

		public string SessionId { get; private set; }

		public Header CreateHeader(MessageType type)
		{
			int id = System.Threading.Interlocked.Increment(ref lastMessageId);
			double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			return new Header(type, id, SessionId, now);
		}
	}
}
