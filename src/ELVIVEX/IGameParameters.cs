/*
 * Declares the contracts and codes the client shares with the game server. IGameParameters and
 * IGameStrings take a whole string in UpdateParameters and answer Hash per key, so a caller can
 * compare a server hash with one computed from loaded data; IGameProfile gives all profile hashes
 * at once. ISaveGame serializes through SavegameJSON and is refreshed through OnSaveGameReceived.
 * RequestType, ResponseType, SavegameType and StatusType carry explicit numbers, which in the
 * first two do not follow declaration order, and equal numbers do not pair a request with a
 * response: request 101 is FirstCommunication, response 101 is SessionStart.
 */
using System;
using System.Collections.Generic;

namespace ELVIVEX
{
    /// <summary>
    /// Interface for game parameters.
    /// </summary>
    public interface IGameParameters
    {
        /// <summary>
        /// Returns, if defined, a hash from the backend that the client can compare to a hash he computed from his loaded data
        /// </summary>
        /// <returns>The hash.</returns>
        /// <param name="HashesKey">Hashes key.</param>
        string Hash(string HashesKey);

        /// <summary>
        /// Updates the parameters.
        /// </summary>
        /// <param name="parametersString">Parameters string.</param>
        void UpdateParameters(string parametersString);
    }

    /// <summary>
    /// Interface for game profiles
    /// </summary>
    public interface IGameProfile 
    {
        /// <summary>
        /// Return the current hashes for all profiles
        /// </summary>
        Dictionary<string, string> Hashes();

        /// <summary>
        ///Updates the profiles from a given savegame data object from the server.
        /// </summary>
        /// <param name="data">Data.</param>
        void UpdateProfiles(Dictionary<string, object> data);
    }

    /// <summary>
    /// Interface for game strings.
    /// </summary>
    public interface IGameStrings
    {
        /// <summary>
        /// Returns, if defined, a hash from the backend that the client can compare to a hash he computed from his loaded data
        /// </summary>
        /// <returns>The value of the hash.</returns>
        /// <param name="HashesKey">Hashes key.</param>
        string Hash(string HashesKey);

        /// <summary>
        /// Updates the parameters.
        /// </summary>
        /// <param name="localizationString">Localization string.</param>
        void UpdateParameters(string localizationString);
    }
    
    /// <summary>
    /// Interface for message data.
    /// </summary>
    public interface IMessageData
    {
        /// <summary>
        /// Gets the message identifier.
        /// </summary>
        /// <value>The identifier.</value>
        string Identifier { get; }

        /// <summary>
        /// Gets the message timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        double Timestamp { get; }
    }

    /// <summary>
    /// Interface for save games.
    /// </summary>
    public interface ISaveGame {

		/// <summary>
		/// Wraps up the savegame in a JSON object.
		/// </summary>
		JSONObject SavegameJSON();

		/// <summary>
		/// Callback for the SaveGameReceived delegate. Updates the savegame from a provided savegame dictionary.
		/// </summary>
		/// <param name="save">Save.</param>
		void OnSaveGameReceived (JSONObject save);

		/// <summary>
		/// Determines whether loaded savegame exists.
		/// </summary>
		bool SaveGameExists ();

		/// <summary>
		/// Debug function that ensures our levels etc are upgraded to the level we have, in case of a legacy test runthrough
		/// </summary>
		void LoadDebug ();

	}

	/// <summary>
	/// The message type.
	/// </summary>
	public enum MessageType
	{
        /// <summary>
        /// The default MessageType Value.
        /// </summary>
	    NoMessage,

		/// <summary>
		/// A control message for the client e.g. connection was closed or other control information which is not game related
		/// </summary>
		Control,
		
		/// <summary>
		/// A game message e.g. request or response, containing game information and client web service commands
		/// </summary>
		Game,
		
		/// <summary>
		/// A message containing a response from the web server e.g. a response to a query about some information on the web server.
		/// </summary>
		WebserverResponse,
		
		/// <summary>
		/// A message containing a response from a worker server i.e. a node that contains the actual web service that the client communicates with. IT contains updated game information, Request responses and status codes.
		/// </summary>
		WorkerResponse
	}

	/// <summary>
	/// Request type. 
	/// Request types are the requests sent from the client to the server.
	/// </summary>
	public enum RequestType
	{
        /// <summary>
        /// The default Value.
        /// </summary>
	    NoRequestType = 0,

		/// <summary>
		/// request to initialize the client session against a worker server node. The worker server replies with a session init response
		/// </summary>
		SessionInit = 100,

		/// <summary>
		/// request to end the client session on the worker server node. The worker server replies with a session end response
		/// </summary>
		SessionEnd = 110,

		/// <summary>
		/// initial request after successful session initialization. This request causes no response but initializes the client on the worker server to be ready to accept requests and send responses itself or to push information to the client
		/// </summary>
		FirstCommunication = 101,

		/// <summary>
		/// List last 3 saves request - will get 3 saves for first time OR returning users.
		/// </summary>
		ListSaves = 102,

		/// <summary>
		/// chooseSave
		/// To be sent when the client picks any of the savegames as his active savegame. A savegame list Responses must have been received prior to this request
		/// </summary>
		ChooseSave = 103,

		/// <summary>
		/// request to get updated profiles on demand
		/// </summary>
		GetProfiles = 104,

		/// <summary>
		/// request to retrieve the full game save
		/// </summary>
		GetSave = 105,

		/// <summary>
		/// request to associate the session user with a facebook id, which is being sent with the request
		/// </summary>
		FacebookConnect = 200,

		/// <summary>
		/// request to dissociate the session user with the current facebook.
		/// </summary>
		FacebookDisconnect = 701,

		/// <summary>
		/// request to associate the session user with a game center id, which is being sent with the request
		/// </summary>
		GameCenterConnect = 201,

		/// <summary>
		/// request to send a friend request for target socialUid, which is being sent with the request
		/// </summary>
		SocialSendFriendRequest = 202,

		/// <summary>
		/// request to log fb invitation / notification sending, which uids are being sent with the request (fbGcUids)
		/// </summary>
		SocialFacebookInvite = 203,

		/// <summary>
		/// request to log the session user out of facebook
		/// </summary>
		SocialFacebookLogout = 701,

		/// <summary>
		/// request to collect the facebook invite level reward
		/// </summary>
		SocialCollectFbInviteLevelReward = 204,

		/// <summary>
		/// request to retrieve the full game save of opponent, which uid is being sent with the request
		/// </summary>
		SocialGetVisitSaveGame = 205,

		/// <summary>
		/// request to reject a friend request for opponent, which uid is being sent with the request
		/// </summary>
		SocialRejectFriendRequest = 206,

		/// <summary>
		/// request to remove a friend from friendslist, which uid is being sent with the request
		/// </summary>
		SocialRemoveFriend = 207,

		/// <summary>
		/// request to retrieve the full friends list (if any)
		/// </summary>
		SocialRequestFriendsList = 208,

		/// <summary>
		/// request to retrieve the current community leaderboard of the session user
		/// </summary>
		SocialRequestCommunityList = 209,

		/// <summary>
		/// request to add a friend
		/// </summary>
		SocialAddFriend = 700,

		/// <summary>
		/// request to execute buying and placing of a level object
		/// </summary>
		LevelObjectBought = 210,

		/// <summary>
		/// Explicit 211, one above LevelObjectBought, so its number stays fixed wherever the member
		/// is moved in the list.
		/// </summary>
		LevelObjectMoved = 211,

		/// <summary>
		/// Tile requests take the consecutive numbers 212, 213 and 214 for placed, moved and
		/// removed.
		/// </summary>
		TilePlaced = 212,

		/// <summary>
		/// Sits between TilePlaced at 212 and TileRemoved at 214.
		/// </summary>
		TileMoved = 213,

		/// <summary>
		/// Closes the tile run at 214; wall requests begin at the next number.
		/// </summary>
		TileRemoved = 214,

		/// <summary>
		/// Wall requests repeat the tile pattern at 215, 216 and 217: placed, moved, removed.
		/// </summary>
		WallPlaced = 215,

		/// <summary>
		/// Explicit 216, between WallPlaced and WallRemoved.
		/// </summary>
		WallMoved = 216,

		/// <summary>
		/// Explicit 217, ending the wall run before wall decorations at 218.
		/// </summary>
		WallRemoved = 217,

		/// <summary>
		/// Wall decorations take 218 to 220, but their third request is WallDecorationSold, not a
		/// removal.
		/// </summary>
		WallDecorationPlaced = 218,

		/// <summary>
		/// Explicit 219, between the placed and sold wall decoration requests.
		/// </summary>
		WallDecorationMoved = 219,

		/// <summary>
		/// Explicit 220, the last of the run before table activation at 221.
		/// </summary>
		WallDecorationSold = 220,

		/// <summary>
		/// Table activation request
		/// </summary>
		BuildingActivated = 221,

		/// <summary>
		/// Table activation skipped request
		/// </summary>
		BuildingActivationSkipped = 222,

		/// <summary>
		/// Explicit 223, right after BuildingActivated and BuildingActivationSkipped at 221 and
		/// 222.
		/// </summary>
		TableUpgraded = 223,

		/// <summary>
		/// Explicit 224, ending the unbroken run that starts at LevelObjectBought with 210.
		/// </summary>
		SpecialDecorationActivationStarted = 224,

		/// <summary>
		/// Declared among the 220s but numbered 265, inside the 260 to 276 block further down.
		/// </summary>
		SlotAdded = 265,

		/// <summary>
		/// Likewise numbered 274 inside that later block, so the source order here says nothing
		/// about the number.
		/// </summary>
		ResourcesConverted = 274,

		/// <summary>
		/// Obstacle removed request.
		/// </summary>
		ObstacleRemoved = 231,

		/// <summary>
		/// Stash button clicked request.
		/// </summary>
		LevelObjectStored = 232,

		/// <summary>
		/// Explicit 233, between LevelObjectStored at 232 and StoredPlaced at 234.
		/// </summary>
		LevelObjectSold = 233,

		/// <summary>
		/// request to place new nodes for execution provided they are valid and finished
		/// </summary>
		StoredPlaced = 234,

		/// <summary>
		/// Area unlock started request.
		/// </summary>
		AreaUnlockStarted = 235,

		/// <summary>
		/// Area unlock skipped request.
		/// </summary>
		AreaSkipped = 236,

		/// <summary>
		/// Numbered 230, though declared after AreaUnlockStarted at 235 and AreaSkipped at 236.
		/// </summary>
		AreaUnlocked = 230,

		/// <summary>
		/// Explicit 237, one above AreaSkipped.
		/// </summary>
		ExpandUnlocked = 237,

		/// <summary>
		/// Explicit 240; the Questlike requests further down use 282 to 284.
		/// </summary>
		QuestCompleted = 240,

		/// <summary>
		/// Start of the 260 to 276 block, which is spread over the declaration out of numeric order
		/// and leaves 269 unused.
		/// </summary>
		ProductionStarted = 260,

		/// <summary>
		/// Highest number of that block, 276, though declared second in it.
		/// </summary>
		PlotProductionStarted = 276,
		/// <summary>
		/// An ingredient collected.
		/// </summary>
		CollectableCollected = 261,

		/// <summary>
		/// Explicit 263; with CollectableCollected at 261 it mirrors FoodCollected at 262 and
		/// FoodSkipped at 264.
		/// </summary>
		CollectableSkipped = 263,

		/// <summary>
		/// Explicit 271, one above CustomerBilled at 270.
		/// </summary>
		CollectibleDiscarded = 271,

		/// <summary>
		/// Explicit 272, between CollectibleDiscarded at 271 and FoodStashUpgraded at 273.
		/// </summary>
		IngredientSold = 272,

		/// <summary>
		/// Explicit 262, interleaved with the collectable requests at 261 and 263.
		/// </summary>
		FoodCollected = 262,

		/// <summary>
		/// Explicit 264, following CollectableSkipped at 263.
		/// </summary>
		FoodSkipped = 264,

		/// <summary>
		/// Explicit 273, while StashUpgraded just below is 266; the two names are separate
		/// requests.
		/// </summary>
		FoodStashUpgraded = 273,

		/// <summary>
		/// Explicit 266, one above SlotAdded at 265.
		/// </summary>
		StashUpgraded = 266,

		/// <summary>
		/// A customer seated at a table request.
		/// </summary>
		CustomerSeated = 267,

		/// <summary>
		/// Explicit 275, declared beside CustomerSeated at 267 but numbered eight higher.
		/// </summary>
		CustomerUnseated = 275,

		/// <summary>
		/// A customer assigned request.
		/// </summary>
		CustomerAssigned = 268,

		/// <summary>
		/// A Customer billed request.
		/// </summary>
		CustomerBilled = 270,

		/// <summary>
		/// Delivery order created request.
		/// </summary>
		DeliveryOrderCreated = 240,

		/// <summary>
		/// Delivery order suborder fulfilled request
		/// </summary>
		DeliveryOrderSuborderFulfilled = 241,

		/// <summary>
		/// Delivery order dispatched request.
		/// </summary>
		DeliveryOrderDispatched = 242,

		/// <summary>
		/// Explicit 245, declared between DeliveryOrderDispatched at 242 and DeliveryOrderCollected
		/// at 243 but numbered after DeliveryOrderTimeout at 244.
		/// </summary>
		DeliveryOrderSuborderCollected = 245,

		/// <summary>
		/// Delivery order collected request.
		/// </summary>
		DeliveryOrderCollected = 243,

		/// <summary>
		/// Delivery order timeout request.
		/// </summary>
		DeliveryOrderTimeout = 244,

		/// <summary>
		/// Explicit 246, continuing the delivery run after DeliveryOrderSuborderCollected at 245.
		/// </summary>
		DeliveryOrderCooldownSkipped = 246,

		/// <summary>
		/// Explicit 247, the highest delivery order number.
		/// </summary>
		DeliveryOrderDeliverySkipped = 247,

		/// <summary>
		/// WSQueues and WSPing sit at 300 and 310, above the game action numbers.
		/// </summary>
		WSQueues = 300,

		/// <summary>
		/// Explicit 310; the reply type ResponseType.WSPong is 300, so a reply does not carry the
		/// request's number.
		/// </summary>
		WSPing = 310,

		/// <summary>
		/// Explicit 2000, far above the other requests; only StashUpgradeResourceBought at 3999 is
		/// higher.
		/// </summary>
		PushToken = 2000,

		/// <summary>
		/// Opens the 500 block that continues with AddResource, AddLikeability and
		/// IncreaseLikeabilityLimit at 501 to 503.
		/// </summary>
		ResetSave = 500,

		/// <summary>
		/// Explicit 501, one above ResetSave.
		/// </summary>
		AddResource = 501,

		/// <summary>
		/// Explicit 502, between AddResource and IncreaseLikeabilityLimit.
		/// </summary>
		AddLikeability = 502,

		/// <summary>
		/// Explicit 503; 504 is skipped before AchievementCollect at 505.
		/// </summary>
		IncreaseLikeabilityLimit = 503,

		/// <summary>
		/// Explicit 505, the last number below the 550 pair that follows.
		/// </summary>
		AchievementCollect = 505,

		/// <summary>
		/// Explicit 550 and separate from DailyRewardCollected at 285; the two names are different
		/// requests.
		/// </summary>
		DailyRewardGet = 550,

		/// <summary>
		/// Explicit 551 and separate from AppRated at 286.
		/// </summary>
		UserRated = 551,

		/// <summary>
		/// In-app purchase request (paid hard currency).
		/// </summary>
		InAppPurchase = 250,

		/// <summary>
		/// In-app purchase request (paid soft currency).
		/// </summary>
		InAppPurchaseSoft = 251,
		/// <summary>
		/// Explicit 252, following InAppPurchase at 250 and InAppPurchaseSoft at 251.
		/// </summary>
		SaleUpdate = 252,

		/// <summary>
		/// Explicit 650; ResponseType.Leaderboard at 213 is documented as the reply to a
		/// leaderboard request.
		/// </summary>
		GetLeaderboard = 650,

		/// <summary>
		/// Explicit 1002, in the thousands with SendAnalyticsEvent at 1100 and PushToken at 2000.
		/// </summary>
		SocialRegisterPlayer = 1002,

		/// <summary>
		/// Questlike step updated request.
		/// </summary>
		QuestlikeStepUpdated = 282,

		/// <summary>
		/// Questlike objective updated request.
		/// </summary>
		QuestlikeObjUpdated = 283,

		/// <summary>
		/// Explicit 284, after the Questlike step and objective updates at 282 and 283.
		/// </summary>
		QuestlikeExpired = 284,

		/// <summary>
		/// Visit request.
		/// </summary>
		Visit = 205,

		/// <summary>
		/// Daily reward collected.
		/// </summary>
		DailyRewardCollected = 285,

		/// <summary>
		/// App rated.
		/// </summary>
		AppRated = 286,

		/// <summary>
		/// Birthday freebie collected.
		/// </summary>
		KeroppiBirthdayFreebieCollected = 287,

		/// <summary>
		/// Notice board seen request.
		/// </summary>
		NoticeBoardSeen = 288,

		/// <summary>
		/// Freebie reward collected.
		/// </summary>
		FreebieRewardCollected = 289,

		/// <summary>
		/// Age question answered.
		/// </summary>
		AgeGate = 310,

		/// <summary>
		/// Video watched request.
		/// </summary>
		VideoWatched = 431,

		/// <summary>
		/// Special offer started.
		/// </summary>
		SpecialOfferStarted = 291,

		/// <summary>
		/// Special offer ended.
		/// </summary>
		SpecialOfferEnded = 292,

		/// <summary>
		/// Sends the analytics event.
		/// </summary>
		SendAnalyticsEvent = 1100,

		/// <summary>
		/// A resource for a stash upgrade was bought.
		/// </summary>
		StashUpgradeResourceBought = 3999,

		/// <summary>
		/// Declared last but numbered 710, near SocialAddFriend at 700 and FacebookDisconnect at
		/// 701.
		/// </summary>
		SetNicknameAndAvatar = 710

	}

    /// <summary>
    /// Response type. 
    /// Response types are the response messages from the server that are sent after a specified request Type.
    /// </summary>
    public enum ResponseType {

        /// <summary>
        /// The default ResponseType Value.
        /// </summary>
        NoResponseType,

		/// <summary>
		/// response that tells the client that the session initialization could not be established. In this case we didn't send a session init request 
		/// </summary>
		SessionInit = 100,

		/// <summary>
		/// response that tells the client that the session ended successfully
		/// </summary>
		SessionEndAccepted = 110,

		/// <summary>
		/// Explicit 601, far outside the 100s of the session responses it is declared among.
		/// </summary>
		OtherDevice = 601,

		/// <summary>
		/// response that tells the client that the session initialization was  successful, contains session id of the client session
		/// </summary>
		SessionStart = 101,

		/// <summary>
		/// response that tells the client that the servers registration mode for the client worker process is now finished and that the client can send requests 
		/// </summary>
		FirstCommunicationEnd = 102,

		/// <summary>
		/// response that tells the client, that the client no longer has a connection to its worker server for messaging, so the whole session is now aborted
		/// </summary>
		SessionEnd = 111,

		/// <summary>
		/// response that tells the client, that the backend UDID for the player has been updated
		/// </summary>
		UDIDUpdated = 105,

		/// <summary>
		/// response to a client requests descriptor, whereby there is no savegame for this user stored
		/// </summary>
		SaveGameMissing = 104,

		/// <summary>
		/// response to a any of the clients requests, that execution has been successful
		/// </summary>
		EventProcessed = 200,

		/// <summary>
		/// the userlogin of this users facebookid has been accepted; any savegame that might have been here will be overwritten
		/// </summary>
		UserLogin = 201,

		/// <summary>
		/// response to a (GameCenter|Facebook)connect request that signals to the client that a new user/savegame has been created for this (GameCenter/Facebook) account
		/// </summary>
		NewUserLogin = 202,

		/// <summary>
		/// sending a friend request has been ok
		/// </summary>
		FriendRequestSent = 203,

		/// <summary>
		/// a friend request has been received 
		/// </summary>
		FriendRequest = 204,

		/// <summary>
		/// a friend request has been accepted – execution of accept request has been ok
		/// </summary>
		FriendRequestAccepted = 205,

		/// <summary>
		/// a friend request has been accepted – the original sender of the request received the answer 
		/// </summary>
		FriendRequestAccept = 206,

		/// <summary>
		/// a friends list
		/// </summary>
		Friends = 207,

		/// <summary>
		/// response to a visit save game descriptor, containing the opponents game save
		/// </summary>
		VisitSaveGame = 208,

		/// <summary>
		/// a friend request has been rejected – execution of reject request has been ok
		/// </summary>
		FriendRequestRejected = 209,

		/// <summary>
		/// a friend request has been rejected – the original sender of the request received the answer 
		/// </summary>
		FriendRequestReject = 210,

		/// <summary>
		/// a friends removal has been accepted – execution of remove request has been ok
		/// </summary>
		FriendRemoved = 211,

		/// <summary>
		/// a friends removal has been accepted – the original sender of the request received the answer 
		/// </summary>
		FriendRemove = 212,

		/// <summary>
		/// Add friend success response.
		/// </summary>
		FriendAdded = 303,

		/// <summary>
		/// response to a leaderboard request, containing rankings of given user
		/// </summary>
		Leaderboard = 213,

		/// <summary>
		/// the admin message popup response.
		/// </summary>
		ActiveMovie = 215,

		/// <summary>
		/// request to add user as friend, which has created a new savegame for gcuid.
		/// </summary>
		FriendAdd = 216,

		/// <summary>
		/// response to fbGcUpdated, which serverside indicates whether passed updated fbGcuids hab been processed
		/// </summary>
		FbGcUpdated = 217,

		/// <summary>
		/// Movie rank response.
		/// </summary>
		MovieRank = 218,
		/// <summary>
		/// Like response.
		/// </summary>
		Like = 219,

		/// <summary>
		/// Save game response.
		/// </summary>
		SaveGame = 250,

		/// <summary>
		/// Response containing new profile(s).
		/// </summary>
		Profiles = 251,

		/// <summary>
		/// Response containing the new game parameters as JSON.
		/// </summary>
		Parameters = 252,

		/// <summary>
		/// Admin message sent.
		/// </summary>
		AdminMessage = 260,

		/// <summary>
		/// On Web-Socket ping
		/// </summary>
		WSPong = 300,

		/// <summary>
		/// response to delivery order rush text suggestion request that tells the client the rush text suggestion
		/// </summary>
		DeliveryOrderHelpGranted = 500,

		/// <summary>
		/// Connection failed.
		/// </summary>
		ConnectionFailed = 701,

		/// <summary>
		/// request had validation errors.
		/// </summary>
		ValidationError = 996,

		/// <summary>
		/// Exception response.
		/// </summary>
		Exception = 998

	}

	/// <summary>
	/// Savegame type.
	/// </summary>
	public enum SavegameType {

		/// <summary>
		/// A new saved game.
		/// </summary>
		New			= 0,

		/// <summary>
		/// A nano id profiled save game.
		/// </summary>
		Nano		= 1,

		/// <summary>
		/// A facebook profiled save game.
		/// </summary>
		Facebook	= 2
	}

	/// <summary>
	/// Status type.
	/// </summary>
	public enum StatusType {

		/// <summary>
		/// OKAY.
		/// </summary>
		OK = 0,
		/// <summary>
		/// Explicit 1, distinct from ResponseType.Exception at 998, so the two Exception names are
		/// not interchangeable as numbers.
		/// </summary>
		Exception = 1,
		/// <summary>
		/// Explicit 2; values 0 to 6 are general results.
		/// </summary>
		Disallowed = 2,
		/// <summary>
		/// Explicit 3, between Disallowed and NoStatus.
		/// </summary>
		Unknown = 3,
		/// <summary>
		/// Explicit 4, so unlike NoRequestType and NoResponseType the no-value member here is not
		/// 0; default(StatusType) is OK.
		/// </summary>
		NoStatus = 4,
		/// <summary>
		/// Explicit 5, between NoStatus and Timeout.
		/// </summary>
		Duplicate = 5,
		/// <summary>
		/// Explicit 6, the last general result before the jump to 109.
		/// </summary>
		Timeout = 6,
		/// <summary>
		/// Explicit 109, first of the codes above 100; 110, 113 and 116 are not used.
		/// </summary>
		UsernameAlreadyTaken = 109,
		/// <summary>
		/// Explicit 111, one above the unused 110.
		/// </summary>
		UserShouldRegister = 111,
		/// <summary>
		/// Explicit 112, directly after UserShouldRegister.
		/// </summary>
		NewLogin = 112,
		/// <summary>
		/// Explicit 114, after the unused 113.
		/// </summary>
		BadUsername = 114,
		/// <summary>
		/// Explicit 115, between BadUsername and the unused 116.
		/// </summary>
		VersionOld = 115,
		/// <summary>
		/// Explicit 117, one below NotExists.
		/// </summary>
		AlreadyExists = 117,
		/// <summary>
		/// Explicit 118, the highest status and the last member.
		/// </summary>
		NotExists = 118
	}
}
