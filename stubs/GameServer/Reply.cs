// Stand-in for the game server: one answer to one request, in plain values so the client can
// read it without sharing types with the server.
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// The answer to one request. ResponseType and Status are the names the client's own response
	/// and status enums use (e.g. "SaveGame", "EventProcessed"; "OK").
	/// </summary>
	public class Reply
	{
		public Reply(string requestType, string responseType, string status, Dictionary<string, object> data, double timestamp)
		{
			RequestType = requestType;
			ResponseType = responseType;
			Status = status;
			Data = data ?? new Dictionary<string, object>();
			Timestamp = timestamp;
		}

		/// <summary>The type name of the request answered, as it was packed.</summary>
		public string RequestType { get; private set; }
		public string ResponseType { get; private set; }
		public string Status { get; private set; }
		public Dictionary<string, object> Data { get; private set; }
		/// <summary>The server's clock when it answered, in Unix seconds.</summary>
		public double Timestamp { get; private set; }

		public override string ToString()
		{
			var parts = new List<string>();
			foreach (var kv in Data) parts.Add(kv.Key + "=" + kv.Value);
			return string.Format("{0} -> {1} {2} {{{3}}}", RequestType, ResponseType, Status, string.Join(", ", parts));
		}
	}
}
