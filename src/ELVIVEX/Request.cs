using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MsgPack.Serialization;

namespace ELVIVEX
{
	/// <summary>
	/// One request inside a GameMessage: its type (packed by name) and named data keys.
	/// </summary>
	public class Request
	{
		/// <summary>
		/// For the unpacker; CreateMessageRequest makes a request for sending.
		/// </summary>
		public Request()
		{
			Data = new Dictionary<string, object>();
		}

		[MessagePackMember(0, Name="type")]
		public RequestType Type { get; set; }

		/// <summary>
		/// Starts empty; the GameMessage factories add keys or replace it whole.
		/// </summary>
		[MessagePackMember(1, Name="data")]
		public Dictionary<string, object> Data { get; set; }

		public static Request CreateMessageRequest(RequestType type)
		{
			return new Request { Type = type };
		}

		public override string ToString()
		{
			return string.Format("[Request: Type={0}, Data={1}]", Type, Format(Data));
		}

		/// <summary>
		/// Writes dictionaries as {key=value, ...} and other collections as [a, b, ...], so nested
		/// data reads in the logs.
		/// </summary>
		private static string Format(object value)
		{
			if (value == null) return "null";
			if (value is string) return (string)value;
			var dictionary = value as IDictionary;
			if (dictionary != null)
			{
				var entries = new List<string>();
				foreach (DictionaryEntry entry in dictionary) entries.Add(entry.Key + "=" + Format(entry.Value));
				return "{" + string.Join(", ", entries.ToArray()) + "}";
			}
			var items = value as IEnumerable;
			if (items != null)
			{
				return "[" + string.Join(", ", items.Cast<object>().Select(Format).ToArray()) + "]";
			}
			return value.ToString();
		}
	}
}
