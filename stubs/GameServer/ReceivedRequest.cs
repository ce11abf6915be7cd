// Stand-in for the game server: one request as the server unpacked it (generic MsgPack form).
using MsgPack;

namespace GameServer
{
	/// <summary>
	/// A request the server received: its type name as packed, its data keys, and the header of
	/// the message it came in.
	/// </summary>
	public class ReceivedRequest
	{
		public ReceivedRequest(string type, MessagePackObjectDictionary data, MessagePackObject header)
		{
			Type = type;
			Data = data ?? new MessagePackObjectDictionary();
			Header = header;
		}

		public string Type { get; private set; }
		public MessagePackObjectDictionary Data { get; private set; }
		public MessagePackObject Header { get; private set; }

		/// <summary>True when the data holds the key.</summary>
		public bool Has(string key)
		{
			return Data.ContainsKey(key);
		}

		/// <summary>The value under the key, or nil when it is missing.</summary>
		public MessagePackObject this[string key]
		{
			get
			{
				MessagePackObject value;
				return Data.TryGetValue(key, out value) ? value : MessagePackObject.Nil;
			}
		}

		public override string ToString()
		{
			return Type + " " + new MessagePackObject(Data);
		}
	}
}
