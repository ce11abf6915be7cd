// Stand-in for the game server, run in-process. It takes each packed message (MsgPack, a map
// {"header": {...}, "requests": [{"type": name, "data": {...}}, ...]}), unpacks it generically,
// logs every request through UnityEngine.Debug.Log, keeps it for tests to read, and answers each
// request in order: GetSave with the save from the save file, FacebookConnect with "rewarded"
// (true only on the first connect of a Facebook id), ResetSave by replacing the save file's
// content with an empty new-player save, SocialGetVisitSaveGame with the friend's save from the
// friends' folder, anything else with a plain OK. Its clock is the machine's.
using System;
using System.Collections.Generic;
using System.IO;
using MsgPack;
using MsgPack.Serialization;

namespace GameServer
{
	public class Server
	{
		/// <summary>The content of a new player's save: nothing stored yet.</summary>
		public const string NewPlayerSave = "{}";

		private static Server instance;
		private static readonly object instanceLock = new object();

		private readonly object handleLock = new object();
		private readonly HashSet<string> connectedFacebookIds = new HashSet<string>();
		private readonly MessagePackSerializer<MessagePackObject> unpacker =
			MessagePackSerializer.Get<MessagePackObject>(new SerializationContext());

		/// <summary>
		/// The server the client talks to; made on first use. Set it to start from a fresh server.
		/// </summary>
		public static Server Instance
		{
			get
			{
				lock (instanceLock)
				{
					if (instance == null) instance = new Server();
					return instance;
				}
			}
			set
			{
				lock (instanceLock) instance = value;
			}
		}

		public Server()
		{
			Requests = new List<ReceivedRequest>();
		}

		/// <summary>
		/// The file holding the player's save (JSON text). Null, or a file that does not exist,
		/// means a new player.
		/// </summary>
		public string SaveFilePath { get; set; }

		/// <summary>
		/// The folder of friends' saves, one file a user id ("ID.json"). Null means no friends.
		/// </summary>
		public string FriendsFolderPath { get; set; }

		/// <summary>Every request received, in arrival order.</summary>
		public List<ReceivedRequest> Requests { get; private set; }

		/// <summary>The machine's clock in Unix seconds.</summary>
		public double Now
		{
			get { return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }
		}

		/// <summary>
		/// Unpacks one packed message and answers each of its requests, in order. A message that
		/// cannot be read is logged and gets no answers.
		/// </summary>
		public List<Reply> Handle(byte[] packed)
		{
			lock (handleLock)
			{
				var replies = new List<Reply>();
				MessagePackObject message;
				try
				{
					message = unpacker.UnpackSingleObject(packed);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("[Server] unreadable message: " + ex.Message);
					return replies;
				}

				if (!message.IsDictionary)
				{
					UnityEngine.Debug.LogError("[Server] message is not a map: " + message);
					return replies;
				}
				MessagePackObjectDictionary fields = message.AsDictionary();
				MessagePackObject header = Field(fields, "header");
				MessagePackObject requests = Field(fields, "requests");
				if (!requests.IsArray) return replies;

				foreach (MessagePackObject item in requests.AsList())
				{
					if (!item.IsDictionary) continue;
					MessagePackObjectDictionary request = item.AsDictionary();
					MessagePackObject typeObj = Field(request, "type");
					string type = typeObj.IsNil ? "" : typeObj.ToObject().ToString();
					MessagePackObject dataObj = Field(request, "data");
					MessagePackObjectDictionary data = dataObj.IsDictionary ? dataObj.AsDictionary() : new MessagePackObjectDictionary();

					var received = new ReceivedRequest(type, data, header);
					Requests.Add(received);
					UnityEngine.Debug.Log("[Server] <- " + received);

					Reply reply = Answer(received);
					UnityEngine.Debug.Log("[Server] -> " + reply);
					replies.Add(reply);
				}
				return replies;
			}
		}

		private Reply Answer(ReceivedRequest request)
		{
			var data = new Dictionary<string, object>();
			switch (request.Type)
			{
				case "GetSave":
					string save = ReadSave(SaveFilePath);
					if (save == null)
						return new Reply(request.Type, "SaveGameMissing", "OK", data, Now);
					data["save"] = save;
					return new Reply(request.Type, "SaveGame", "OK", data, Now);

				// The client's enum gives this request two names; it may be packed under either.
				case "SocialGetVisitSaveGame":
				case "Visit":
					MessagePackObject userId = request["userId"];
					string friendSave = userId.IsNil || string.IsNullOrEmpty(FriendsFolderPath) ? null
						: ReadSave(Path.Combine(FriendsFolderPath, userId.ToObject() + ".json"));
					if (friendSave == null)
						return new Reply(request.Type, "SaveGameMissing", "OK", data, Now);
					data["save"] = friendSave;
					return new Reply(request.Type, "VisitSaveGame", "OK", data, Now);

				case "FacebookConnect":
					MessagePackObject id = request["facebookId"];
					string facebookId = id.IsNil ? null : id.ToObject().ToString();
					data["rewarded"] = facebookId != null && connectedFacebookIds.Add(facebookId);
					return new Reply(request.Type, "EventProcessed", "OK", data, Now);

				case "ResetSave":
					if (!string.IsNullOrEmpty(SaveFilePath))
						File.WriteAllText(SaveFilePath, NewPlayerSave);
					return new Reply(request.Type, "EventProcessed", "OK", data, Now);

				default:
					return new Reply(request.Type, "EventProcessed", "OK", data, Now);
			}
		}

		/// <summary>
		/// A save file's text, or null for a new player: no file set, no file there, or a file
		/// holding only the empty new-player save.
		/// </summary>
		private static string ReadSave(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
			string text = File.ReadAllText(path).Trim();
			if (text.Length == 0 || text == NewPlayerSave) return null;
			return text;
		}

		private static MessagePackObject Field(MessagePackObjectDictionary dict, string key)
		{
			MessagePackObject value;
			return dict.TryGetValue(key, out value) ? value : MessagePackObject.Nil;
		}
	}
}
