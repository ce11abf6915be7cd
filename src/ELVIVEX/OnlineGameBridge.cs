using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ELVIVEX
{
	/// <summary>
	/// The client's link to the game server. Each call builds its request with the GameMessage
	/// factories, wraps it in a Game message of this session, packs it and hands the bytes to the
	/// server (the in-process GameServer.Server), then turns the server's answers into Responses.
	/// </summary>
	public class OnlineGameBridge
	{
		private static OnlineGameBridge instance;

		private readonly HeaderFactory headerFactory = new HeaderFactory();

		/// <summary>
		/// Made on first use and kept for the rest of the run.
		/// </summary>
		public static OnlineGameBridge Instance
		{
			get
			{
				if (instance == null) instance = new OnlineGameBridge();
				return instance;
			}
		}

		/// <summary>
		/// Forwards the bus events that the server records.
		/// </summary>
		private OnlineGameBridge()
		{
			EventManager.EventBus.Receive<global::BuildingActivated>().Subscribe(e => BuildingActivated(e.Uid));
			EventManager.EventBus.Receive<NoticeBoardSeen>().Subscribe(e => NoticeBoardSeen(e.ProfileId, e.Version, e.Date));
			EventManager.EventBus.Receive<FreebieRewardCollected>().Subscribe(e => FreebieRewardCollected(e.ProfileId, e.Rewards));
		}

		/// <summary>
		/// Makes the headers of this session's messages.
		/// </summary>
		public HeaderFactory HeaderFactory { get { return headerFactory; } }

		/// <summary>
		/// Sends the requests together in one message and returns the server's answers in the same
		/// order. A request the server did not answer has no entry.
		/// </summary>
		public List<Response> Send(params Request[] requests)
		{
			GameMessage message = GameMessage.CreateGameRequest(headerFactory, requests);
			byte[] packed = message.Serialize();
			Log.Ds("OGB", "SEND {0} ({1} bytes)", message, packed.Length);

			var responses = new List<Response>();
			foreach (GameServer.Reply reply in GameServer.Server.Instance.Handle(packed))
			{
				responses.Add(ToResponse(reply));
			}
			return responses;
		}

		/// <summary>
		/// Asks for the player's save and returns it as JSON. A new player (the server has no save)
		/// gets an empty object.
		/// </summary>
		public JSONObject GetSave()
		{
			return SaveIn(SendOne(GameMessage.CreateGetSave(TimezoneOffset())));
		}

		/// <summary>
		/// Asks for a friend's save, as GetSave does for the player's own.
		/// </summary>
		public JSONObject GetVisitSave(string userId)
		{
			return SaveIn(SendOne(GameMessage.CreateVisit(userId)));
		}

		/// <summary>
		/// The save an answer carries, or an empty object when it has none.
		/// </summary>
		private static JSONObject SaveIn(Response response)
		{
			object save;
			if (response != null && response.Data.TryGetValue("save", out save) && save is string)
			{
				return new JSONObject((string)save);
			}
			return new JSONObject(JSONObject.Type.OBJECT);
		}

		/// <summary>
		/// The machine's offset from UTC in minutes, as sent with GetSave.
		/// </summary>
		public static int TimezoneOffset()
		{
			return (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;
		}

		public void ResetSaveGame()
		{
			SendOne(GameMessage.CreateResetSavegame());
		}

		/// <summary>
		/// Tells the server of a Facebook login. The observable gives the server's answer (its Data
		/// holds "rewarded", true only for the first connect of the id), or fails with
		/// SyncRequestTimeout when the server gave none.
		/// </summary>
		public IObservable<Response> FacebookConnect(string facebookId, string facebookName, string facebookEmail, List<string> friendsIds)
		{
			Response response = SendOne(GameMessage.CreateFacebookConnect(facebookId, facebookName, facebookEmail, friendsIds));
			if (response == null)
			{
				return System.Reactive.Linq.Observable.Throw<Response>(new SyncRequestTimeout(RequestType.FacebookConnect));
			}
			return System.Reactive.Linq.Observable.Return(response);
		}

		public void FacebookInvite(List<string> fbIds)
		{
			SendOne(GameMessage.CreateFacebookInvite(fbIds));
		}

		public void FacebookLogout()
		{
			SendOne(GameMessage.CreateFacebookLogout());
		}

		public void AreaUnlocked(int profileId, List<Dictionary<string, object>> levelObjects)
		{
			SendOne(GameMessage.CreateAreaUnlocked(profileId, levelObjects));
		}

		public void AreaSkipped(int profileId)
		{
			SendOne(GameMessage.CreateAreaSkipped(profileId));
		}

		public void CustomerUnseated(string chairUid, int seating)
		{
			SendOne(GameMessage.CreateCustomerUnseated(chairUid, seating));
		}

		public void CollectibleDiscarded(ResourceDictionary resources)
		{
			SendOne(GameMessage.CollectibleDiscarded(resources));
		}

		public void IngredientSold(int ingredientId)
		{
			SendOne(GameMessage.IngredientSold(ingredientId));
		}

		public void LevelObjectBought(string uid, int profileId, Vector2 position, int orientation)
		{
			SendOne(GameMessage.CreateLevelObjectBought(uid, profileId, position, orientation));
		}

		public void LevelObjectMoved(string uid, Vector2 newPosition, int orientation)
		{
			SendOne(GameMessage.CreateLevelObjectMoved(uid, newPosition, orientation));
		}

		public void LevelObjectStored(string uid)
		{
			SendOne(GameMessage.CreateLevelObjectStored(uid));
		}

		public void LevelObjectSold(string uid)
		{
			SendOne(GameMessage.CreateLevelObjectSold(uid));
		}

		public void StoredPlaced(string uid, Dictionary<string, object> position)
		{
			SendOne(GameMessage.CreateStoredPlaced(uid, position));
		}

		public void TilePlaced(List<Dictionary<string, object>> tiles)
		{
			SendOne(GameMessage.CreateTilePlaced(tiles));
		}

		public void TileMoved(Vector2 fromPosition, Vector2 toPosition)
		{
			SendOne(GameMessage.CreateTileMoved(fromPosition, toPosition));
		}

		public void TileRemoved(Vector2 position)
		{
			SendOne(GameMessage.CreateTileRemoved(position));
		}

		public void WallMoved(Dictionary<string, object> fromSection, Dictionary<string, object> toSection)
		{
			SendOne(GameMessage.CreateWallMoved(fromSection, toSection));
		}

		public void WallRemoved(Vector2 position, int orientation)
		{
			SendOne(GameMessage.CreateWallRemoved(position, orientation));
		}

		public void WallDecorationPlaced(int profileId, Dictionary<string, object> position)
		{
			SendOne(GameMessage.CreateWallDecorationPlaced(profileId, position));
		}

		public void WallDecorationMoved(Dictionary<string, object> fromPosition, Dictionary<string, object> toPosition)
		{
			SendOne(GameMessage.CreateWallDecorationMoved(fromPosition, toPosition));
		}

		public void WallDecorationSold(Vector2 position, int orientation)
		{
			SendOne(GameMessage.CreateWallDecorationSold(position, orientation));
		}

		public void StashUpgraded()
		{
			SendOne(GameMessage.CreateStashUpgraded());
		}

		public void FoodStashUpgraded()
		{
			SendOne(GameMessage.CreateFoodStashUpgraded());
		}

		public void BuildingActivated(string uid)
		{
			SendOne(GameMessage.CreateBuildingActivated(uid));
		}

		public void ResourcesConverted(ResourceDictionary resources, ConversionReason reason, int targetProfileId)
		{
			SendOne(GameMessage.ResourcesConverted(resources, reason, targetProfileId));
		}

		public void NoticeBoardSeen(int profileId, string version, double date)
		{
			SendOne(GameMessage.CreateNoticeBoardSeen(profileId, version, date));
		}

		public void FreebieRewardCollected(int profileId, string[] rewards)
		{
			SendOne(GameMessage.CreateFreebieRewardCollected(profileId, rewards));
		}

		/// <summary>
		/// Sends one request; its answer, or null when the server gave none.
		/// </summary>
		private Response SendOne(Request request)
		{
			Response response = Send(request).FirstOrDefault();
			if (response == null)
			{
				Log.Ws("OGB", "No answer to {0}", request.Type);
			}
			else if (!response.IsOk)
			{
				Log.Ws("OGB", "{0}", response);
			}
			return response;
		}

		private static Response ToResponse(GameServer.Reply reply)
		{
			RequestType request;
			ResponseType type;
			StatusType status;
			if (!Enum.TryParse(reply.RequestType, out request)) request = RequestType.NoRequestType;
			if (!Enum.TryParse(reply.ResponseType, out type)) type = ResponseType.NoResponseType;
			if (!Enum.TryParse(reply.Status, out status)) status = StatusType.Unknown;
			return new Response(request, type, status, reply.Data);
		}
	}
}
