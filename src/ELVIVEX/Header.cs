using System;
using MsgPack.Serialization;

namespace ELVIVEX
{
	/// <summary>
	/// Heads every message: what kind of message it is, its number within the session, the
	/// session it belongs to and when it was made (Unix seconds, machine clock).
	/// </summary>
	public class Header
	{
		/// <summary>
		/// For the unpacker; HeaderFactory fills a header for sending.
		/// </summary>
		public Header()
		{
		}

		public Header(MessageType type, int messageId, string sessionId, double timestamp)
		{
			Type = type;
			MessageId = messageId;
			SessionId = sessionId;
			Timestamp = timestamp;
		}

		[MessagePackMember(0, Name="type")]
		public MessageType Type { get; set; }

		[MessagePackMember(1, Name="msgId")]
		public int MessageId { get; set; }

		[MessagePackMember(2, Name="sessionId")]
		public string SessionId { get; set; }

		[MessagePackMember(3, Name="ts")]
		public double Timestamp { get; set; }

		public override string ToString()
		{
			return string.Format("[Header: Type={0}, MessageId={1}, SessionId={2}, Timestamp={3}]", Type, MessageId, SessionId, Timestamp);
		}
	}
}
