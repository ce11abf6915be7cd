/*
 * Wraps the Facebook SDK in static calls for sign-in, friend retrieval, invites and level-up
 * sharing. Init starts the SDK once; both its completion and any successful login lead to
 * GetUserInfo, which asks the Graph API for the player's name, email and friends, and only while
 * the access token is unexpired. The reply is parsed into the shared Friends dictionary and sent
 * to the game server, whose answer decides whether the one-time gem reward is granted. Subscribers
 * learn of new data through the event bus, and invite results are reported to the server before a
 * confirmation popup opens.
 */
using System;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;
using System.Linq;
using Cheftown2;
using ELVIVEX;
using UniRx;
using UnityEngine;

public static class FacebookManager
{
	/// <summary>
	/// Stops a second FB.Init call while the first is still pending; OnInitComplete clears it.
	/// </summary>
	private static bool _isInInit = false;
    /// <summary>
    /// Set only after a successful login, so profile data fetched automatically at startup does not
    /// open the social menu, while data fetched after a login does.
    /// </summary>
    private static bool shouldOpenSocialMenu = false;
	/// <summary>
	/// Keyed by friend id; null until the first user-info reply with a friends field, and replaced
	/// as a whole on each such reply.
	/// </summary>
	public static Dictionary<string, FacebookUser> Friends { get; private set; }
	public static string AppLink = null;

	public static void Init()
	{
		if (! FB.IsInitialized && ! _isInInit)
		{
			_isInInit = true;

			FB.Init(OnInitComplete);
		}
	}

	private static void OnInitComplete()
	{
		_isInInit = false;

		FB.ActivateApp();

		GetUserInfo();
	}

	private static void AppLinkReceived(IAppLinkResult result)
	{
	}

	/// <summary>
	/// Logs app activation again on resume; a pause event (pause true) does nothing.
	/// </summary>
	public static void OnPause(bool pause)
	{
		if (!pause && FB.IsInitialized)
			FB.ActivateApp();
	}

	public static void LoginWithReadPermissions(IEnumerable<string> permissions = null)
	{
		// Opens the login dialog if the player is not logged in or the current token lacks any
		// requested permission; a null list counts as already satisfied.
		if (!FB.IsLoggedIn || !HasPermissions(permissions))
			FB.LogInWithReadPermissions(permissions, AuthCallback);
		else
			Debug.LogWarning("Already logged in!");
	}

	private static void AuthCallback(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
            shouldOpenSocialMenu = true;
			var aToken = AccessToken.CurrentAccessToken;
			Debug.Log(aToken.UserId);

			foreach (var perm in aToken.Permissions)
				Debug.Log(perm);

			GetUserInfo();
		}
		else
			Debug.Log("User cancelled login");
	}

	public static bool HasPermissions(IEnumerable<string> permissions)
	{
		var aToken = AccessToken.CurrentAccessToken;
		var contains = true;

		if (permissions == null)
			return contains;

		foreach (var perm in permissions)
		{
			if (aToken != null && !aToken.Permissions.Contains(perm))
			{
				contains = false;

				break;
			}
		}

		return contains;
	}

	public static bool IsUserLoggedIn {
		get {
			// True only with a live login and a token whose expiry, compared in UTC, is still in
			// the future.
			return FB.IsLoggedIn &&
			   AccessToken.CurrentAccessToken != null &&
			   AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow;
		}
	}

	private static void GetUserInfo()
	{
		if (IsUserLoggedIn)
		{
			// One request asks for the friends' ids, names and 150-pixel-high pictures, so a
			// single reply supplies everything SendConnectToElvivex parses.
			const string graphApiUrl = "/me?fields=name,email,friends.fields(id,first_name,last_name,picture.height(150))";

			FB.API(graphApiUrl, HttpMethod.GET, UserInfoReceived);
		}
	}

	private static void UserInfoReceived(IGraphResult result)
	{
		Log.DR("FB", result.RawResult);

		if (string.IsNullOrEmpty(result.Error))
		{
			// Send result to game server
			SendConnectToElvivex(result.ResultDictionary);

			if (shouldOpenSocialMenu) {
                Observable.Timer(TimeSpan.FromMilliseconds(700)).Subscribe(_ => {
                    SocialMenu.Create().Open();
                });
            }

			// Send FacebookUserInfoReceived to all event observers
			EventManager.EventBus.Publish(FacebookUserInfoReceived.Instance);
		}
		else
		{
			Log.Ws("FB", "Error occured while fetching user info! - {0}", result.Error);
		}
	}

	public static void ShareLevelUp(int level)
	{
		var app = new System.Uri("https://itunes.apple.com/ph/app/hello-kitty-food-town/idYOUR_APP_STORE_ID?mt=8");
		const string title = "Hello Kitty Food Town";
		var description = string.Format("I reached level {0} in Hello Kitty Food Town. You should check it out!", level);

		FB.ShareLink
		(
			app,
			title,
			description,
			null,
			null
		);
	}

	private static void SendConnectToElvivex(IDictionary<string, object> result)
	{
		// The id comes from the access token rather than the reply, so a token must exist here; a
		// missing name or email falls back to a placeholder or an empty string.
		var fbId = AccessToken.CurrentAccessToken.UserId;
		var name = result.ContainsKey("name") ? result["name"].ToString() : "John Doe";
		var email = result.ContainsKey("email") ? result["email"].ToString() : string.Empty;

		BugfenderController.Instance.SetDeviceInfoString("FacebookId", fbId);
		BugfenderController.Instance.SetDeviceInfoString("FacebookName", name);

		if (result.ContainsKey("friends"))
		{
			// The SDK's JSON parsing gives objects as Dictionary<string, object> and arrays as
			// List<object>, hence these casts; a friends field without data leaves an empty map.
			var friendsMap = (Dictionary<string, object>) result["friends"];
			var friendsRaw = new List<object>();

			if (friendsMap.ContainsKey("data"))
				friendsRaw = (List<object>) friendsMap["data"];

			Friends = new Dictionary<string, FacebookUser>();

			foreach (var friendObj in friendsRaw)
			{
				var friend = (Dictionary<string, object>) friendObj;

				if (friend.ContainsKey("id"))
				{
					var friendId = friend["id"].ToString();
					var friendFirstName = friend.ContainsKey("first_name") ? friend["first_name"].ToString() : "John";
					var friendLastName = friend.ContainsKey("last_name") ? friend["last_name"].ToString() : "Doe";
					var picture = friend.ContainsKey("picture") ? (Dictionary<string, object>) friend["picture"] : null;
					var data = picture != null && picture.ContainsKey("data") ? (Dictionary<string, object>) picture["data"] : null;
					var profilePicUrl = data != null && data.ContainsKey("url") ? data["url"].ToString() : null;

					// Each FacebookUser starts downloading its own picture when it is constructed.
					Friends.Add(friendId, new FacebookUser(friendId, friendFirstName + " " + friendLastName));
				}
			}
		}

		// FacebookConnect returns an observable, so Switch flattens it into the server reply;
		// request timeouts are retried every second with no limit, and other errors end the chain.
		// The id list is empty when no friends field arrived.
		Observable.Start(() => OnlineGameBridge.Instance.FacebookConnect(fbId, name, email, Friends != null ? Friends.Keys.ToList() : new List<string>()))
				  .Switch()
				  .OnErrorRetry((SyncRequestTimeout ex) => {}, TimeSpan.FromSeconds(1))
				  .Subscribe(response => {
						// The server's rewarded flag alone decides whether the reward is granted
						// here; no local state is checked.
						if (response.Data.ContainsKey("rewarded") && (bool) response.Data["rewarded"])
						{
							// Give connect reward right away
							GiveConnectReward();
                            AnalyticsController.FacebookConnected(fbId);
						}
				  });
		
	}

	public static void AppInvite()
	{
		var referralMessage = LocalizationController.GetText("Come play with me, it’s so cute and happy here! - Chef Keroppi!");
		// Limits the recipient picker to people who do not use the app yet.
		var referralEndings = new List<object> {"app_non_users"};

		FB.AppRequest(referralMessage, null, referralEndings, null, null, string.Empty, "Invite Friends", InviteDone);
	}

	public static void AppRequest()
	{
		var referralMessage = LocalizationController.GetText("Come play with me, it’s so cute and happy here! - Chef Keroppi!");

		// Same request without the non-user filter, so any friend can be picked.
		FB.AppRequest(referralMessage, null, null, null, null, "asdf", "Invite Friends", InviteDone);
	}

	private static void InviteDone(IAppRequestResult result)
	{
		Log.DR("FB", result.RawResult);

		// Only a request that was sent, not cancelled and has recipients is reported to the server
		// and confirmed with a popup.
		if (!result.Cancelled && result.To != null)
		{
			var friendIds = result.To.ToList();

			// Share in-game
			OnlineGameBridge.Instance.FacebookInvite(friendIds);

			var facebookInviteSent = MenuController.Instance.GetMenuObject("FacebookInviteSent", true);
			MenuController.Instance.AttachToCanvas(facebookInviteSent, CanvasLayer.Popups);
			facebookInviteSent.GetComponent<GenericPopup>().Open();
		}
	}

	private static void GiveConnectReward()
	{
		var reward = new ResourceDictionary(gold: 0, gems: ApplicationController.Instance.Parameters.FbConnectReward, tickets: 0);

		var canvas = MenuController.Instance.GetCanvas().GetComponent<Canvas>();
		var size = canvas.GetComponent<RectTransform>().rect.size;

		var rewardTemplate = GameController.Instance.objectMap.Get("RewardObject");

		// Places the reward template at (width/2, height/3) of the canvas size, converted to map
		// coordinates; e.g. a 1080x1920 canvas gives the point (540, 640).
		rewardTemplate.transform.position = TileMapController.Instance.Map.ScreenToMapPosition(new Vector2(size.x / 2, size.y / 3));

		var rewardManager = new CollectableRewardManager(rewardTemplate, reward, true, false, true);
	}

	public static void Logout()
	{
		// Does nothing before the SDK is initialized; otherwise it logs out through the SDK and
		// then tells the server.
		if (FB.IsInitialized)
		{
			Log.Debug("FacebookManager", "Logout");

			FB.LogOut();

			OnlineGameBridge.Instance.FacebookLogout();
		}
	}

	public static string FacebookProfileUrl(string facebookId)
	{
		// Builds a Graph picture address 150 pixels wide for any id.
		return string.Format("https://graph.facebook.com/{0}/picture?width=150", facebookId);
	}
}

/// <summary>
/// Friend record whose profile picture loads in the background and is exposed as a reactive sprite,
/// so UI can subscribe before the download finishes.
/// </summary>
public class FacebookUser
{
	public FacebookUser(string id, string name)
	{
		Id = id;
		ProfilePicSet = false;
		PictureSpr = new ReactiveProperty<Sprite>();
		PictureUrl = FacebookManager.FacebookProfileUrl(Id);
		Name = name;
		// Called last because it reads PictureSpr and PictureUrl, which must already be assigned.
		RefreshPicture();
	}

	public string Id { get; private set; }
	public string Name { get; private set; }
	public string PictureUrl { get; private set; }
	public Texture2D PictureTex { get; private set; }
	public ReactiveProperty<Sprite> PictureSpr { get; private set; }
	public bool ProfilePicSet { get; private set; }

	public void RefreshPicture()
	{
		// Skips the download when a sprite already exists or there is no URL.
		if (PictureSpr.Value != null || string.IsNullOrEmpty(PictureUrl)) return;

		// A failed download is retried up to 5 times, 5 seconds apart.
		ObservableWWW.GetWWW(PictureUrl)
					 .OnErrorRetry((Exception ex) => {}, 5, TimeSpan.FromSeconds(5))
				     .Subscribe
					(
						www =>
						{
							PictureTex = www.texture;
							ProfilePicSet = true;
							// The sprite covers the whole texture with a centred pivot; setting
							// Value notifies subscribers.
							PictureSpr.Value = Sprite.Create(PictureTex, new Rect(0, 0, PictureTex.width, PictureTex.height), new Vector2(0.5f, 0.5f));
						}
					);
	}
}
