using System.Collections.Generic;
using System.Linq;

namespace ELVIVEX
{
	/// <summary>
	/// The server's answer to one request: what kind of answer, its status and the named data
	/// keys it carries (for example "rewarded" after a Facebook connect, "save" for a save).
	/// </summary>
	public class Response
	{
		public Response(RequestType request, ResponseType type, StatusType status, Dictionary<string, object> data)
		{
			Request = request;
			Type = type;
			Status = status;
			Data = data ?? new Dictionary<string, object>();
		}

		/// <summary>
		/// The type of the request this answers.
		/// </summary>
		public RequestType Request { get; private set; }
		public ResponseType Type { get; private set; }
		public StatusType Status { get; private set; }
		public Dictionary<string, object> Data { get; private set; }

		public bool IsOk { get { return Status == StatusType.OK; } }

		public override string ToString()
		{
			return string.Format("[Response: Request={0}, Type={1}, Status={2}, Data={{{3}}}]", Request, Type, Status,
				string.Join(", ", Data.Select(kv => kv.Key + "=" + kv.Value).ToArray()));
		}
	}
}
