/*
 * Builds the messages a game client sends to its server: a GameMessage holds one Header plus an
 * ordered list of Request objects and packs itself with MsgPack. Most static methods here build a
 * single Request from Request.CreateMessageRequest with a RequestType and fill its Data dictionary
 * under fixed string keys. Callers then wrap one or more of these requests with CreateGameRequest,
 * which takes the header from a HeaderFactory for MessageType.Game. CreateSessionInit is the one
 * builder that returns a complete message. Serialize packs the message with a single static
 * serializer and logs and rethrows any failure.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using MsgPack.Serialization;
using Cheftown2;

namespace ELVIVEX
{
	/// <summary>
	/// A message is one header followed by a batch of requests, so several game events can travel
	/// in one packed payload.
	/// </summary>
	public class GameMessage : Message
	{
		/// <summary>
		/// Fetched once for the type from the shared Message.Context and reused by every Serialize
		/// call.
		/// </summary>
		static MessagePackSerializer<GameMessage> serializer = Message.Context.GetSerializer<GameMessage>();
		
		/// <summary>
		/// Header and Requests stay null here until something assigns them.
		/// </summary>
		public GameMessage ()
		{
		}
		
		/// <summary>
		/// Chains to the header constructor first, so the list exists before the requests are
		/// appended in the order given.
		/// </summary>
		public GameMessage (Header h, params Request[] reqs) : this(h)
		{
			Requests.AddRange(reqs);
		}
		
		public GameMessage (Header h, IEnumerable<Request> reqs) : this(h)
		{
			Requests.AddRange(reqs);
		}
		
		/// <summary>
		/// Every constructor that takes a header runs this one, which creates an empty request
		/// list.
		/// </summary>
		public GameMessage (Header h)
		{
			Header = h;
			Requests = new List<Request>();
		}

		/// <summary>
		/// The member id and the Name in the attribute tell the MsgPack serializer how the header
		/// is packed; the requests are member 1.
		/// </summary>
		[MessagePackMember(0, Name="header")]
		public Header Header { get; set; }

		/// <summary>
		/// The setter is private, so code outside the class adds to or reads the list but cannot
		/// replace it.
		/// </summary>
		[MessagePackMember(1, Name="requests")]
		public List<Request> Requests { get; private set; }
		
		/// <summary>
		/// Builds a complete message that holds only the session-init request. The factory methods
		/// that follow return bare requests.
		/// </summary>
		public static GameMessage CreateSessionInit(HeaderFactory headerFactory)
		{
			Request request = Request.CreateMessageRequest(RequestType.SessionInit);
			return new GameMessage(headerFactory.CreateHeader(MessageType.Game), request);
		}
		
		public static Request SessionEnd()
		{
			Request request = Request.CreateMessageRequest(RequestType.SessionEnd);
			return request;
		}
		
		public static Request CreateRegister(string username)
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialRegisterPlayer);
			request.Data.Add("username", username);
			return request;
		}

		public static Request CreatePushToken(string token, int platformId, bool debug)
		{
			Request request = Request.CreateMessageRequest(RequestType.PushToken);
			request.Data.Add("token", token);
			request.Data.Add("platformId", platformId);
			request.Data.Add("debug", debug);
			return request;
		}

		/// <summary>
		/// Every request passed in lands in one message under a new Game header, in argument order.
		/// </summary>
		public static GameMessage CreateGameRequest(HeaderFactory headerFactory, params Request[] reqs)
		{
			return new GameMessage(headerFactory.CreateHeader(MessageType.Game), reqs);
		}

		public static Request CreateResetSavegame()
		{
			Request request = Request.CreateMessageRequest(RequestType.ResetSave);
			return request;
		}

		public static Request AgeGateConfirmed(bool isActive)
		{
			Request request = Request.CreateMessageRequest(RequestType.AgeGate);
			// The bool is sent as the integer 1 or 0, not as a MsgPack boolean.
			request.Data["ageGate"] = isActive ? 1 : 0;
			return request;
		}

		public static Request CreateGetSave(int tzOffset)
		{
			Request request = Request.CreateMessageRequest(RequestType.GetSave);
			request.Data["timezoneOffset"] = tzOffset;
			return request;
		}

		/// <summary>
		/// The parameters and downloads hashes are written into the caller's dictionary itself, so
		/// the caller sees those two keys afterwards. An existing entry under either key is
		/// overwritten.
		/// </summary>
		public static Request CreateGetProfiles(
			string abTestName, // null if no AB test
			int group, // 0 if no AB test
			Dictionary<string, string> profileHashes,
			string parametersHash,
			string downloadsHash)
		{
			profileHashes["parameters"] = parametersHash;
			profileHashes["downloads"] = downloadsHash;

			Request request = Request.CreateMessageRequest(RequestType.GetProfiles);
			request.Data["hashes"] = profileHashes;
			// The profile set is sent only when both a group and a non-empty test name are given.
			// For example, "testA" with group 2 adds "testA:2", while "testA" with group 0 adds
			// nothing.
			if (group != 0 && ! String.IsNullOrEmpty(abTestName))
			{
				request.Data["profileset"] = abTestName + ":" + group.ToString();
			}
			return request;
		}
		
		public static Request CreateVisit(string userId)
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialGetVisitSaveGame);
			request.Data["userId"] = userId;
			return request;
		}

		/// <summary>
		/// Only facebookId and the timezone offset go into the request data.
		/// </summary>
		public static Request CreateFirstCommunication(
			bool newInstallation, 
			string gamecenterId, 
			string facebookId,
			int tzOffset)
		{
			Request request = Request.CreateMessageRequest(RequestType.FirstCommunication);
			// A null id leaves the key out, but an empty string is still sent.
			if (facebookId != null)
				request.Data["facebookId"] = facebookId;
			request.Data["timezoneOffset"] = tzOffset;
			return request;
		}

		public static Request CreateDailyRewardGet()
		{
			Request request = Request.CreateMessageRequest(RequestType.DailyRewardGet);
			return request;
		}

		/// <summary>
		/// The request data holds the transaction id, the numeric in-app id and, when given, the
		/// coin package id.
		/// </summary>
		public static Request CreateInAppPurchase(
			string transactionId,
			string productId,
			int numericId,
			int? coinPackageId
			)
		{
			Request request = Request.CreateMessageRequest(RequestType.InAppPurchase);
			request.Data["transactionId"] = transactionId;
			request.Data["inappId"] = numericId;
			// The coin key is present only when the nullable has a value; the cast unwraps it to a
			// plain int.
			if (coinPackageId != null)
				request.Data["coinId"] = (int)coinPackageId;
			return request;
		}

		public static Request CreateInAppPurchaseSoft(int inappId)
		{
			Request request = Request.CreateMessageRequest(RequestType.InAppPurchaseSoft);
			request.Data["softInappId"] = inappId;
			return request;
		}

		/// <summary>
		/// The caller's dictionary becomes the request data by reference, so later changes the
		/// caller makes to it appear in this request.
		/// </summary>
		public static Request CreateSaleUpdate(Dictionary<string, object> data)
		{
			Request request = Request.CreateMessageRequest(RequestType.SaleUpdate);
			request.Data = data;
			return request;
		}
		public static Request CreateSpecialOfferStarted(Dictionary<string, object> data)
		{
			Request request = Request.CreateMessageRequest(RequestType.SpecialOfferStarted);
			request.Data = data;
			return request;
		}

		public static Request CreateSpecialOfferEnded()
		{
			Request request = Request.CreateMessageRequest(RequestType.SpecialOfferEnded);
			return request;
		}

		public static Request CreateAchievementCollect(int achievementId, int stageIndex)
		{
			Request request = Request.CreateMessageRequest(RequestType.AchievementCollect);
			request.Data["achievementId"] = achievementId;
			request.Data["stageIdx"] = stageIndex;
			return request;
		}

		/// <summary>
		/// Ranks equal to the defaults are left out of the data. For example, (type, 0, 25) sends
		/// only leaderboardType and endRank=25, and (type, 5, 10) sends only leaderboardType and
		/// startRank=5.
		/// </summary>
		public static Request CreateGetLeaderboard(GlobalLeaderboardType type, uint startRank = 0, uint endRank = 10)
		{
			Request request = Request.CreateMessageRequest(RequestType.GetLeaderboard);
			request.Data["leaderboardType"] = type;
			if (startRank != 0) {
				request.Data["startRank"] = startRank;
			}

			if (endRank != 10) {
				request.Data["endRank"] = endRank;
			}
			return request;
		}

		public static Request CreateUserRated()
		{
			Request request = Request.CreateMessageRequest(RequestType.UserRated);
			return request;
		}

		/// <summary>
		/// The resources go in as the plain dictionary from ToDictionary, and the reason is sent as
		/// the string form of its Value.
		/// </summary>
		public static Request ResourcesConverted(ResourceDictionary resources, ConversionReason conversionReason, int targetProfileId)
		{
			Request request = Request.CreateMessageRequest(RequestType.ResourcesConverted);
			request.Data["res"] = resources.ToDictionary();
			// A null reason falls back to ConversionReason.Error, so the reason key is always
			// present.
			request.Data["reason"] = (conversionReason != null ? conversionReason.Value : ConversionReason.Error.Value).ToString();
			// A target profile id of 0 means none and leaves targetId out.
			if (targetProfileId != 0) {
				request.Data["targetId"] = targetProfileId;
			}
			return request;
		}

		public static Request FoodCollected(string applianceUid, int index)
		{
			Request request = Request.CreateMessageRequest(RequestType.FoodCollected);
			request.Data["index"] = index;
			request.Data["uid"] = applianceUid;
			return request;
		}

		public static Request FoodSkiped(string applianceUid, int index, bool isRewardedVideoAward)
		{
			Request request = Request.CreateMessageRequest(RequestType.FoodSkipped);
			request.Data["uid"] = applianceUid;
			request.Data["index"] = index;
			request.Data["isRewardedVideo"] = isRewardedVideoAward;
			return request;
		}

		public static Request CollectibleDiscarded(ResourceDictionary res)
		{
			Request request = Request.CreateMessageRequest(RequestType.CollectibleDiscarded);
			request.Data["res"] = res.ToDictionary();
			return request;
		}

		public static Request IngredientSold(int ingredientId)
		{
			Request request = Request.CreateMessageRequest(RequestType.IngredientSold);
			request.Data["ingredientId"] = ingredientId;
			return request;
		}

		/// <summary>
		/// The float position is cut to whole numbers before sending.
		/// </summary>
		public static Request CreateLevelObjectBought(
			string uid,
			int profileId,
			UnityEngine.Vector2 objectPos,
			int orientation)
		{
			Request request = Request.CreateMessageRequest(RequestType.LevelObjectBought);
			request.Data["uid"] = uid;
			request.Data["profileId"] = profileId;
			// Casting a float to int truncates toward zero, so 3.7 becomes 3 and -1.5 becomes -1.
			request.Data["x"] = (int)objectPos.x;
			request.Data["y"] = (int)objectPos.y;
			request.Data["orientation"] = orientation;
			return request;
		}

		public static Request CreateBuildingActivationSkipped(string uid)
		{
			Request request = Request.CreateMessageRequest(RequestType.BuildingActivationSkipped);
			request.Data["uid"] = uid;
			return request;
		}

		public static Request CreateBuildingActivated(string uid)
		{
			Request request = Request.CreateMessageRequest(RequestType.BuildingActivated);
			request.Data["uid"] = uid;
			return request;
		}

		/// <summary>
		/// The coordinates are truncated to int the same way as when an object is bought.
		/// </summary>
		public static Request CreateLevelObjectMoved(string uid, UnityEngine.Vector2 newPos, int orientation)
		{
			Request request = Request.CreateMessageRequest(RequestType.LevelObjectMoved);
			request.Data["uid"] = uid;
			request.Data["x"] = (int)newPos.x;
			request.Data["y"] = (int)newPos.y;
			request.Data["orientation"] = orientation;
			return request;
		}

		/// <summary>
		/// The level-object list is sent as an array copy, so later changes to the list do not
		/// reach this request.
		/// </summary>
		public static Request CreateAreaUnlocked(int profileId, List<Dictionary<string, object>> levelObjectsForELVIVEX)
		{
			Request request = Request.CreateMessageRequest(RequestType.AreaUnlocked);
			request.Data["areaId"] = profileId;
			request.Data["levelObjects"] = levelObjectsForELVIVEX.ToArray();
			return request;
		}

		public static Request CreateAreaUnlockStarted(int profileId)
		{
			Request request = Request.CreateMessageRequest(RequestType.AreaUnlockStarted);
			request.Data["areaId"] = profileId;
			return request;
		}
		public static Request CreateAreaSkipped(int profileId)
		{
			Request request = Request.CreateMessageRequest(RequestType.AreaSkipped);
			request.Data["areaId"] = profileId;
			return request;
		}

		public static Request CreateExpandUnlocked(int profileId)
		{
			Request request = Request.CreateMessageRequest(RequestType.ExpandUnlocked);
			request.Data["expandId"] = profileId;
			return request;
		}

		public static Request CreateProductionStarted(string productionBuildingUid, int itemProfileId)
		{
			Request request = Request.CreateMessageRequest(RequestType.ProductionStarted);
			request.Data["uid"] = productionBuildingUid;
			request.Data["profileId"] = itemProfileId;
			return request;
		}

		public static Request CreatePlotProductionStarted(string productionBuildingUid, int itemProfileId, int slot)
		{
			Request request = Request.CreateMessageRequest(RequestType.PlotProductionStarted);
			request.Data["uid"] = productionBuildingUid;
			request.Data["profileId"] = itemProfileId;
			request.Data["slotIdx"] = slot;
			return request;
		}

		public static Request CreateObstacleRemoved(string uid)
		{
			Request request = Request.CreateMessageRequest(RequestType.ObstacleRemoved);
			request.Data["uid"] = uid;
			return request;
		}

		public static Request CreateLevelObjectStored(string uid)
		{
			Request request = Request.CreateMessageRequest(RequestType.LevelObjectStored);
			request.Data["uid"] = uid;
			return request;
		}

		public static Request CreateLevelObjectSold(string uid)
		{
			Request request = Request.CreateMessageRequest(RequestType.LevelObjectSold);
			request.Data["uid"] = uid;
			return request;
		}

		/// <summary>
		/// The position dictionary is stored by reference, exactly as the caller built it.
		/// </summary>
		public static Request CreateStoredPlaced(string uid, Dictionary<string, object> pos)
		{
			Request request = Request.CreateMessageRequest(RequestType.StoredPlaced);
			request.Data["uid"] = uid;
			request.Data["pos"] = pos;
			return request;
		}

		public static Request CreateCollectableCollected(int index, string factoryUid)
		{
			Request request = Request.CreateMessageRequest(RequestType.CollectableCollected);
			request.Data["index"] = index;
			request.Data["uid"] = factoryUid;
			return request;
		}

		public static Request CreateCollectableSkipped(int index, string factoryUid)
		{
			Request request = Request.CreateMessageRequest(RequestType.CollectableSkipped);
			request.Data["index"] = index;
			request.Data["uid"] = factoryUid;
			return request;
		}

		/// <summary>
		/// The food map goes into the data unchanged as the order. The tip is sent under tipBonus.
		/// </summary>
		public static Request CreateCustomerSeated(string chairUid, Dictionary<int, int> food, int profileId, int seating, int tip, int initialOrderId)
		{
			Request request = Request.CreateMessageRequest(RequestType.CustomerSeated);
			request.Data["uid"] = chairUid;
			request.Data["order"] = food;
			request.Data["customerId"] = profileId;
			request.Data["seating"] = seating;
			request.Data["tipBonus"] = tip;
			// 0 means no initial order and leaves the key out.
			if (initialOrderId != 0) {
				request.Data["initialOrderId"] = initialOrderId;
			}
			return request;
		}

		public static Request CreateCustomerUnseated(string chairUid, int seating)
		{
			Request request = Request.CreateMessageRequest(RequestType.CustomerUnseated);
			request.Data["uid"] = chairUid;
			request.Data["seating"] = seating;
			return request;
		}

		public static Request CreateCustomerAssigned(string chairUid, int seating)
		{
			Request request = Request.CreateMessageRequest(RequestType.CustomerAssigned);
			request.Data["uid"] = chairUid;
			request.Data["seating"] = seating;
			return request;
		}

		public static Request CreateCustomerBilled(string chairUid, int aff, int seating, int orderBucket)
		{
			Request request = Request.CreateMessageRequest(RequestType.CustomerBilled);
			request.Data["uid"] = chairUid;
			request.Data["aff"] = aff;
			request.Data["seating"] = seating;
			request.Data["OrderBucket"] = orderBucket;
			return request;
		}

		/// <summary>
		/// Each suborder becomes its own resource dictionary holding one entry, either food or
		/// collectibles, chosen by the type of its profile.
		/// </summary>
		public static Request CreateDeliveryOrderCreated(DeliveryOrder order)
		{
			Request request = Request.CreateMessageRequest(RequestType.DeliveryOrderCreated);

			// Suborders data
			List<object> suborders = new List<object>();
			// Suborder order is kept, so the index of each entry in reqs matches the suborder
			// index used by the fulfil and collect requests below.
			for (int i = 0; i < order.Suborders.Count; i++)
			{
				int pid = order.Suborders[i].Key;

				ResourceDictionary currScore = new ResourceDictionary();
				Dictionary<int, int> food = new Dictionary<int, int>();
				Dictionary<int, int> collectibles = new Dictionary<int, int>();

				// Looks up the product profile for the suborder's key. A FoodProfile puts the
				// amount into food; any other profile puts it into collectibles.
				ProductProfile profile = GameProfile.Instance.GetProfile<ProductProfile>(order.Suborders[i].Key);
				if (profile is FoodProfile) {
					food.Add(pid, order.Suborders[i].Value);
					currScore.AddFood(food);
				} else {
					collectibles.Add(pid, order.Suborders[i].Value);
					currScore.AddCollectibles(collectibles);
				}

				// Fresh dictionaries are made for every suborder, so each entry holds only that
				// suborder's single amount.
				suborders.Add(currScore.ToDictionary());
			}



			request.Data["reqs"] = suborders;
			request.Data["doIdx"] = order.OrderIdx;
			request.Data["totalDifficulty"] = order.Complexity();
			// The duration key is sent only when the order reports a positive duration.
			if (order.Duration() > 0) {
				request.Data["duration"] = order.Duration();
			}
			return request;
		}

		public static Request CreateDeliveryOrderSuborderFulfilled(int orderIdx, int suborderIdx)
		{
			Request request = Request.CreateMessageRequest(RequestType.DeliveryOrderSuborderFulfilled);
			request.Data["doIdx"] = orderIdx;
			request.Data["reqIdx"] = suborderIdx;
			return request;
		}

		public static Request CreateDeliveryOrderDispatched(int orderIdx, int duration)
		{
			Request request = Request.CreateMessageRequest(RequestType.DeliveryOrderDispatched);
			request.Data["doIdx"] = orderIdx;
			request.Data["dispatchDuration"] = duration;
			return request;
		}

		public static Request CreateDeliveryOrderSuborderCollected(int orderIdx, int suborderIdx, int toolId, int xpThreshold)
		{
			Request request = Request.CreateMessageRequest(RequestType.DeliveryOrderSuborderCollected);
			request.Data["doIdx"] = orderIdx;
			request.Data["reqIdx"] = suborderIdx;
			request.Data["toolId"] = toolId;
			request.Data["xpThreshold"] = xpThreshold;
			return request;
		}

		public static Request CreateDeliveryOrderCollected(int orderIdx)
		{
			Request request = Request.CreateMessageRequest(RequestType.DeliveryOrderCollected);
			request.Data["doIdx"] = orderIdx;
			return request;
		}

		public static Request CreateDeliveryOrderTimeout(int orderIdx)
		{
			Request request = Request.CreateMessageRequest(RequestType.DeliveryOrderTimeout);
			request.Data["doIdx"] = orderIdx;
			return request;
		}

		public static Request CreateDeliveryOrderCooldownSkipped(int orderIdx)
		{
			Request request = Request.CreateMessageRequest(RequestType.DeliveryOrderCooldownSkipped);
			request.Data["doIdx"] = orderIdx;
			return request;
		}

		public static Request CreateDeliveryOrderDeliverySkipped(int orderIdx)
		{
			Request request = Request.CreateMessageRequest(RequestType.DeliveryOrderDeliverySkipped);
			request.Data["doIdx"] = orderIdx;
			return request;
		}

		public static Request CreateTableSetUpgraded(string tableUid, int profileId)
		{
			Request request = Request.CreateMessageRequest(RequestType.TableUpgraded);
			request.Data["uid"] = tableUid;
			request.Data["profileId"] = profileId;
			return request;
		}

		public static Request CreateAddResource(ResourceDictionary dict)
		{
			Request request = Request.CreateMessageRequest(RequestType.AddResource);
			request.Data["resources"] = dict.ToDictionary();
			return request;
		}

		public static Request CreateAddLikeability(int likeability)
		{
			Request request = Request.CreateMessageRequest(RequestType.AddLikeability);
			request.Data["likeability"] = likeability;
			return request;
		}

		public static Request CreateIncreaseLikeabilityLimit(int likeabilityLimit)
		{
			Request request = Request.CreateMessageRequest(RequestType.IncreaseLikeabilityLimit);
			request.Data["likeabilityLimit"] = likeabilityLimit;
			return request;
		}

		/// <summary>
		/// The nano id is sent under the key username, as with the other friend requests.
		/// </summary>
		public static Request CreateAddFriendRequest(string nanoId)
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialAddFriend);
			request.Data["username"] = nanoId;
			return request;
		}

		/// <summary>
		/// Builds the same request type and data as CreateRemoveFriend below.
		/// </summary>
		public static Request CreateDeleteFriendRequest(string nanoId)
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialRemoveFriend);
			request.Data["username"] = nanoId;
			return request;
		}

		public static Request CreateSendFriendRequest(string nanoId)
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialSendFriendRequest);
			request.Data["username"] = nanoId;
			return request;
		}

		/// <summary>
		/// The id list is stored by reference, not copied.
		/// </summary>
		public static Request CreateFacebookInvite(List<string> fbIds)
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialFacebookInvite);
			request.Data["fbIds"] = fbIds;
			return request;
		}

		public static Request CreateFacebookLogout()
		{
			Request request = Request.CreateMessageRequest(RequestType.FacebookDisconnect);
			return request;
		}

		public static Request CreateCollectReferralReward(int level)
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialCollectFbInviteLevelReward);
			request.Data["level"] = level;
			return request;
		}

		public static Request CreateRemoveFriend(string nanoId)
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialRemoveFriend);
			request.Data["username"] = nanoId;
			return request;
		}

		public static Request CreateRequestFriendsList()
		{
			Request request = Request.CreateMessageRequest(RequestType.SocialRequestFriendsList);
			return request;
		}

		/// <summary>
		/// The tile list is stored by reference as posAndSize, in whatever shape the caller built.
		/// </summary>
		public static Request CreateTilePlaced(List < Dictionary <string, object > > tiles)
		{
			Request request = Request.CreateMessageRequest(RequestType.TilePlaced);
			request.Data["posAndSize"] = tiles;
			return request;
		}

		/// <summary>
		/// Sends both positions as nested x/y maps under pos and dest, each coordinate truncated to
		/// int.
		/// </summary>
		public static Request CreateTileMoved(UnityEngine.Vector2 fromPos, UnityEngine.Vector2 toPos)
		{
			Request request = Request.CreateMessageRequest(RequestType.TileMoved);

			Dictionary<string, Dictionary<string, int>> data = new Dictionary<string, Dictionary<string, int>>();
			Dictionary<string, int> positionDict = new Dictionary<string, int> ();
			positionDict.Add("x", (int)fromPos.x);
			positionDict.Add("y", (int)fromPos.y);
			data.Add("pos", positionDict);
			Dictionary<string, int> destDict = new Dictionary<string, int> ();
			destDict.Add("x", (int)toPos.x);
			destDict.Add("y", (int)toPos.y);
			data.Add("dest", destDict);

			request.Data["posAndDest"] = data;
			return request;
		}

		/// <summary>
		/// The single position is wrapped in a one-element list, so the pos value has a list shape
		/// rather than a lone map.
		/// </summary>
		public static Request CreateTileRemoved(UnityEngine.Vector2 removedTilePos)
		{
			Request request = Request.CreateMessageRequest(RequestType.TileRemoved);
			List<Dictionary<string, int>> tilesdata = new List<Dictionary<string, int>>();
			Dictionary<string, int> positionDict = new Dictionary<string, int> ();
			positionDict.Add("x", (int)removedTilePos.x);
			positionDict.Add("y", (int)removedTilePos.y);
			tilesdata.Add(positionDict);

			request.Data["pos"] = tilesdata;
			return request;
		}

		/// <summary>
		/// An empty list sends an empty walls list, not a missing key.
		/// </summary>
		public static Request CreateWallPlaced(List<WallPlaced> walls)
		{
			Request request = Request.CreateMessageRequest(RequestType.WallPlaced);

			// Each wall becomes a four-key map, and the order of the input list is kept by ToList.
			var wallsDic = walls.Select( 
				wp =>
					new Dictionary<string, object> { 
						{ "x", wp.X },
						{ "y", wp.Y },
						{ "orientation", wp.O },
						{ "wallpaperId", wp.WallpaperId }
				}).ToList();

			request.Data["walls"] = wallsDic;

			return request;
		}

		/// <summary>
		/// Both position dictionaries are passed through unchanged and by reference.
		/// </summary>
		public static Request CreateWallMoved(Dictionary<string, object> fromPos, Dictionary<string, object> toPos)
		{
			Request request = Request.CreateMessageRequest(RequestType.WallMoved);
			request.Data["pos"] = fromPos;
			request.Data["dest"] = toPos;
			return request;
		}

		public static Request CreateWallRemoved(UnityEngine.Vector2 position, int orientation)
		{
			Request request = Request.CreateMessageRequest(RequestType.WallRemoved);
			// Orientation 0 is sent as "z" and every other value as "x", so 1 and 2 both give "x".
			var data = new Dictionary<string, object> { 
				{ "x", (int)position.x },
				{ "y", (int)position.y },
				{ "orientation", orientation == 0 ? "z" : "x" }
			};
			request.Data["pos"] = data;

			return request;
		}

		public static Request CreateWallDecorationPlaced(int profileId, Dictionary<string, object> position)
		{
			Request request = Request.CreateMessageRequest(RequestType.WallDecorationPlaced);
			request.Data["profileId"] = profileId;
			request.Data["pos"] = position;

			return request;
		}

		public static Request CreateWallDecorationMoved(Dictionary<string, object> fromPos, Dictionary<string, object> toPos)
		{
			Request request = Request.CreateMessageRequest(RequestType.WallDecorationMoved);
			request.Data["pos"] = fromPos;
			request.Data["dest"] = toPos;
			return request;
		}

		/// <summary>
		/// Builds its position map the same way as CreateWallRemoved: truncated coordinates and
		/// orientation 0 as "z", anything else as "x".
		/// </summary>
		public static Request CreateWallDecorationSold(UnityEngine.Vector2 position, int orientation)
		{
			Request request = Request.CreateMessageRequest(RequestType.WallDecorationSold);
			var data = new Dictionary<string, object> { 
				{ "x", (int)position.x },
				{ "y", (int)position.y },
				{ "orientation", orientation == 0 ? "z" : "x" }
			};
			request.Data["pos"] = data;

			return request;
		}

		/// <summary>
		/// The chosen value is always "new" here, and the leftover tutorial data is sent by
		/// reference under tutData.
		/// </summary>
		public static Request CreateChooseNewSavegame(int tzOffset, Dictionary<string, object> leftoverTutorialData)
		{
			Log.DR("<color=#40B3FFFF>ELVIVEX</color>", "CreateChooseNewSavegame");
			Request request = Request.CreateMessageRequest(RequestType.ChooseSave);
			request.Data["chosen"] = "new";
			request.Data["timezoneOffset"] = tzOffset;
			request.Data["tutData"] = leftoverTutorialData;
			return request;
		}

		/// <summary>
		/// The caller's dictionary becomes the whole request data, with no keys added.
		/// </summary>
		public static Request CreateAnalyticsEvent(Dictionary<string, object> data)
		{
			Request request = Request.CreateMessageRequest(RequestType.SendAnalyticsEvent);
			request.Data = data;
			return request;
		}

		/// <summary>
		/// The friend id list is stored by reference under friendFacebookIds.
		/// </summary>
		public static Request CreateFacebookConnect(
			string facebookId,
			string facebookName,
			string facebookEmail,
			List<string> friendsIds)
		{
			Request request = Request.CreateMessageRequest(RequestType.FacebookConnect);
			request.Data["facebookId"] = facebookId;
			request.Data["facebookName"] = facebookName;
			request.Data["facebookEmail"] = facebookEmail;
			request.Data["friendFacebookIds"] = friendsIds;
			return request;
		}

		public static Request CreateSlotAdded(string uid)
		{
			Request request = Request.CreateMessageRequest(RequestType.SlotAdded);
			request.Data["uid"] = uid;
			return request;
		}

		public static Request CreateStashUpgraded()
		{
			Request request = Request.CreateMessageRequest(RequestType.StashUpgraded);
			return request;
		}

		public static Request CreateFoodStashUpgraded()
		{
			Request request = Request.CreateMessageRequest(RequestType.FoodStashUpgraded);
			return request;
		}

		public static Request CreateStashUpgradeResourceBought(int profileId, int amount)
		{
			Request request = Request.CreateMessageRequest(RequestType.StashUpgradeResourceBought);
			request.Data["profileId"] = profileId;
			request.Data["amount"] = amount;
			return request;
		}

		public static Request CreateQuestlikeStepUpdated(int profileId, int step)
		{
			Request request = Request.CreateMessageRequest(RequestType.QuestlikeStepUpdated);
			request.Data["profileId"] = profileId;
			request.Data["step"] = step;
			return request;
		}

		public static Request CreateQuestExpired(int profileId)
		{
			Request request = Request.CreateMessageRequest(RequestType.QuestlikeExpired);
			request.Data["profileId"] = profileId;
			return request;
		}

		/// <summary>
		/// Cost is optional; when it is null the cost key is left out.
		/// </summary>
		public static Request CreateQuestlikeObjectiveUpdated(int profileId, int objIndex, int amount, ResourceDictionary cost = null)
		{
			Request request = Request.CreateMessageRequest(RequestType.QuestlikeObjUpdated);
			request.Data["profileId"] = profileId;
			request.Data["objIdx"] = objIndex;
			request.Data["amount"] = amount;
			if (cost != null) {
				request.Data["cost"] = cost.ToDictionary();
			}
			return request;
		}

		public static Request CreateVideoWatched()
		{
			Request request = Request.CreateMessageRequest(RequestType.VideoWatched);
			return request;
		}

		/// <summary>
		/// Each reward id of 0 is treated as absent, so calling with no arguments sends an empty
		/// data set.
		/// </summary>
		public static Request CreateDailyRewardCollected(int rewardProfileId = 0, int extraRewardProfileId = 0)
		{
			Request request = Request.CreateMessageRequest(RequestType.DailyRewardCollected);
			if (rewardProfileId != 0) {
				request.Data["reward"] = rewardProfileId;
			}
			if (extraRewardProfileId != 0) {
				request.Data["extraReward"] = extraRewardProfileId;
			}
			return request;
		}
		
		/// <summary>
		/// The string array is stored as it is, not copied.
		/// </summary>
		public static Request CreateKeroppiBirthdayFreebieCollected(string[] freebies)
		{
			Request request = Request.CreateMessageRequest(RequestType.KeroppiBirthdayFreebieCollected);
			request.Data["rewards"] = freebies;
			return request;
		}

		/// <summary>
		/// The date is sent as a double, exactly as the caller passed it.
		/// </summary>
		public static Request CreateNoticeBoardSeen(int profileId, string version, double date)
		{
			Request request = Request.CreateMessageRequest(RequestType.NoticeBoardSeen);
			request.Data["profileId"] = profileId;
			request.Data["version"] = version;
			request.Data["date"] = date;
			return request;
		}

		public static Request CreateFreebieRewardCollected(int profileId, string[] rewards)
		{
			Request request = Request.CreateMessageRequest(RequestType.FreebieRewardCollected);
			request.Data["profileId"] = profileId;
			request.Data["rewards"] = rewards;
			return request;
		}

		public static Request CreateAppRated()
		{
			Request request = Request.CreateMessageRequest(RequestType.AppRated);
			return request;
		}

		public static Request CreateSpecialDecorationActivationStarted(string uid)
		{
			Request request = Request.CreateMessageRequest(RequestType.SpecialDecorationActivationStarted);
			request.Data["uid"] = uid;
			return request;
		}

		/// <summary>
		/// Packs the header and the requests with the shared static serializer.
		/// </summary>
		public override byte[] Serialize()
		{
			try
			{
				return serializer.PackSingleObject(this);
			}
			catch (Exception ex)
			{
				// Logs the exception, then the bare throw rethrows it with its original stack
				// trace, so callers still see the failure.
				Log.Xs("<color=#40B3FFFF>ELVIVEX</color>", ex);
				throw;
			}		
		}

		public override string ToString()
		{
			// Each request is formatted with its own ToString and joined with ", ". An empty list
			// gives "Requests=", and a null Header formats as an empty string.
			return string.Format("[GameMessage: Header={0}, Requests={1}]", Header, string.Join(", ",Requests.Select(req => req.ToString()).ToArray()));
		}

	}
}
