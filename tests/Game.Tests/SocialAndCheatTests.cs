/*
 * Plays through Facebook sign-in, invites and sharing, Bugfender logging, the cheat menu and
 * savegame clearing as a player would, by tapping UI paths and letting game time run.
 * FB.SettingsPath chooses the settings file that makes FB act as signed out, signed in, expired or
 * cancelling, and it is set before the game starts. Every tap goes through Run, which advances the
 * engine one second so callbacks and menus finish before the asserts. Because the settings path is
 * static, Dispose restores the default after each fact.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Facebook sign-in and invites, remote logging and the cheat menu, driven as the Player would.</summary>
    public class SocialAndCheatTests : IDisposable
    {
        const string Hud = "Scene/MenuCanvas/HUD/HUD/";
        const string Cheat = "Scene/MenuCanvas/Popups/CheatMenu/";
        const string Social = "Scene/MenuCanvas/Popups/SocialMenu/";

        /// <summary>
        /// Settings files sit in a Facebook folder next to the test assembly.
        /// </summary>
        static string Facebook(string name) => Path.Combine(AppContext.BaseDirectory, "Facebook", name);

        /// <summary>
        /// The settings are set before starting because startup reads them to decide whether the
        /// user is already signed in. Without a save path, Social.json is loaded.
        /// </summary>
        static void Start(string facebookSettings = "User.json", string save = null)
        {
            FB.SettingsPath = Facebook(facebookSettings);
            TestGame.Start(save ?? TestGame.Save("Social.json"));
        }

        static void Run(string line)
        {
            Player.Program.Run(line);
            Engine.Run(1f);
        }

        /// <summary>
        /// xUnit disposes the class after each fact, so a fact that switched to another settings
        /// file does not pass it on to the next one.
        /// </summary>
        public void Dispose() => FB.SettingsPath = Facebook("User.json");

        [Fact]
        public void LoginFillsFriendsConnectsAndRewardsOnlyTheFirstConnect()
        {
            Start();
            // The first tap on the social button signs in. That loads both friends, sends
            // FacebookConnect with the user's id, opens the social menu and writes the user's name
            // into Bugfender's device info.
            Run("tap " + Hud + "RightSide/SocialButton");
            Assert.Equal(new[] { "200001", "200002" }, FacebookManager.Friends.Keys.OrderBy(k => k));
            Assert.Equal("Ann Baker", FacebookManager.Friends["200001"].Name);
            // Friend pictures are not loaded at this point, so the sprite value is still null.
            Assert.Null(FacebookManager.Friends["200001"].PictureSpr.Value);
            Assert.Contains("\"facebookId\" : \"100001\"", Assert.Single(TestGame.Requests("FacebookConnect")));
            Assert.True(MenuController.Instance.IsMenuActive("SocialMenu"));
            Assert.Equal("Pat Cook", Bugfender.BugfenderAndroid.DeviceInfo["FacebookName"]);
            // This is the hard currency after the first connect, and later connects must not raise
            // it.
            Assert.Equal(15, PlayerState.Instance.Resources.HardCurrency);

            FacebookManager.Logout();
            Assert.False(FacebookManager.IsUserLoggedIn);
            Assert.Single(TestGame.Requests("SocialFacebookLogout"));
            // Signing in again sends a second FacebookConnect but grants nothing, so hard currency
            // stays at 15.
            Run("tap " + Hud + "RightSide/SocialButton");
            Assert.Equal(2, TestGame.Requests("FacebookConnect").Length);
            Assert.Equal(15, PlayerState.Instance.Resources.HardCurrency);
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void InviteReportsBothFriendsAndOpensThePopupCancelSendsNothing()
        {
            Start();
            Run("tap " + Hud + "RightSide/SocialButton");
            Run("tap " + Social + "InviteButton");
            // Inviting reports both friend ids in one request and shows the sent popup.
            Assert.Contains("[ \"200001\", \"200002\" ]", Assert.Single(TestGame.Requests("SocialFacebookInvite")));
            Assert.True(MenuController.Instance.IsMenuActive("FacebookInviteSent"));
            Run("tap Scene/MenuCanvas/Popups/FacebookInviteSent/ButtonOK");

            // With the CancelInvite settings, the next invite dialog is cancelled, so no second
            // request is sent and no popup appears.
            FB.SettingsPath = Facebook("CancelInvite.json");
            Run("tap " + Social + "RequestButton");
            Assert.Single(TestGame.Requests("SocialFacebookInvite"));
            Assert.False(MenuController.Instance.IsMenuActive("FacebookInviteSent"));

            // Sharing a level-up posts exactly one link through FB.
            FacebookManager.ShareLevelUp(4);
            Assert.Single(FB.SharedLinks);
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void InitFetchesTheUserOnlyWithAnUnexpiredTokenAndAnExpiredOneLogsInAgain()
        {
            // With a valid saved sign-in, startup logs in and connects without any tap, and the
            // friends and permissions come from that settings file.
            Start("SignedIn.json");
            Assert.True(FacebookManager.IsUserLoggedIn);
            Assert.Single(TestGame.Requests("FacebookConnect"));
            Assert.Equal(new[] { "200001" }, FacebookManager.Friends.Keys);
            Assert.True(FacebookManager.HasPermissions(new[] { "email" }));
            Assert.False(FacebookManager.HasPermissions(new[] { "publish_actions" }));

            string expired = Path.GetTempFileName();
            // The temporary copy gets expiresInDays -1 through text replacement. This works only
            // while the file contains "signedIn": true exactly as written; otherwise the copy
            // stays unexpired.
            File.WriteAllText(expired, File.ReadAllText(Facebook("SignedIn.json")).Replace("\"signedIn\": true", "\"signedIn\": true, \"expiresInDays\": -1"));
            Start(expired);
            Assert.False(FacebookManager.IsUserLoggedIn);
            // The request log starts fresh with each game start, so the earlier connect is not
            // counted, and an expired token must not connect at startup.
            Assert.Empty(TestGame.Requests("FacebookConnect"));
            Run("tap " + Hud + "RightSide/SocialButton");
            Assert.True(FacebookManager.IsUserLoggedIn);
            // Tapping the social button signs in again and connects once.
            Assert.Single(TestGame.Requests("FacebookConnect"));
            File.Delete(expired);
        }

        [Fact]
        public void BugfenderStartsWithTheAppKeyAndForwardsLogLinesOnTheMainThread()
        {
            Start();
            Assert.Equal(BugfenderController.Instance.APP_KEY, Bugfender.BugfenderAndroid.AppKey);
            Assert.Equal(Garvolix.Identifier.UDID, Bugfender.BugfenderAndroid.DeviceInfo["UDID"]);
            // A line given arguments is formatted with them ("{0} served" with 3 gives "3
            // served"). A line without arguments keeps its format text as it is.
            BugfenderController.Instance.LogExt(BFLogType.Warning, "Test", "{0} served", 3);
            BugfenderController.Instance.LogExt(BFLogType.Log, "Test", "{0} kept");
            // Nothing reaches Bugfender until a frame runs. Engine.Step then sends the queued
            // lines on the main thread, mapping Warning to "W" and Log to "D".
            Assert.Empty(Bugfender.BugfenderAndroid.Lines);
            Engine.Step();
            Assert.Equal(new[] { ("W", "Test", "3 served"), ("D", "Test", "{0} kept") }, Bugfender.BugfenderAndroid.Lines);
        }

        [Fact]
        public void CheatMenuPlacesTestObjectsAndOpensMenus()
        {
            Start();
            Run("tap " + Hud + "CheatButton");
            Assert.True(MenuController.Instance.IsMenuActive("CheatMenu"));
            Run("tap " + Cheat + "AddItemToScene");
            // AddItemToScene places four objects of profile 92001, and their snap positions are
            // checked in order.
            var placed = GameState.Instance.TileMapState.GetAllMapObjects().Where(s => s.Profile.ProfileId == 92001).ToList();
            Assert.Equal(new[] { new Vector2(2, 2), new Vector2(3, 3), new Vector2(3, 5), new Vector2(3, 7) }, placed.Select(s => s.GetMapSnapPosition()));
            // Snap (3, 5) becomes local position (3, 0, 5): x stays x and y becomes z.
            Assert.Equal(new Vector3(3, 0, 5), TestGame.MapObject(placed[2].Uid).transform.localPosition);
            Run("tap " + Cheat + "OpenNoticeBoard");
            // With Social.json, the notice board button opens no board.
            Assert.False(MenuController.Instance.IsMenuActive("NoticeBoard_New_2"));
            Run("tap " + Cheat + "ToggleCheatMenu");

            // Each cheat button must open its menu and close the cheat menu. The button name is
            // the assert message, so a failure names its case.
            foreach (var (button, menu) in new[] { ("OpenStorageMenu", "CombinedStashMenu"), ("OpenDailyRewardsMenu", "DailyRewardsMenu"),
                ("OpenQuestMenu", "QuestMenu"), ("OpenPlotProductionMenu", "PlotProductionMenu"), ("OpenOrderMenu", "OrderMenu") })
            {
                Run("tap " + Hud + "CheatButton");
                Run("tap " + Cheat + button);
                Assert.True(MenuController.Instance.IsMenuActive(menu), button);
                Assert.False(MenuController.Instance.IsMenuActive("CheatMenu"), button);
            }

            Run("tap " + Hud + "CheatButton");
            Run("tap " + Cheat + "OpenAvatarMenu");
            Assert.True(MenuController.Instance.IsMenuActive("AvatarMenu"));
            // Of these three buttons, only the dev console toggle is checked for a visible result.
            // The other two only have to leave Problems empty.
            Run("tap " + Cheat + "ToggleDevConsole");
            Run("tap " + Cheat + "CompleteAllPendingPurchases");
            Run("tap " + Cheat + "CleanCache");
            Assert.True(GameController.Instance.DevConsoleController.IsVisible);
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void CheatNoticeBoardShowsTheUnseenBoardAndAcceptGrantsItsRewardAndCloses()
        {
            // NoticeBoardUnseen.json shows the board at startup, so it is accepted once before the
            // cheat menu reopens it.
            Start(save: TestGame.Save("NoticeBoardUnseen.json"));
            Run("tap Scene/MenuCanvas/Popups/NoticeBoard_New_2/AcceptBtn");
            Run("tap " + Hud + "CheatButton");
            Run("tap " + Cheat + "OpenNoticeBoard");
            Assert.Contains("HeadlineLbl text=\"Welcome back, chef!\"", Player.Program.Run("show Scene/MenuCanvas/Popups/NoticeBoard_New_2"));
            Run("tap Scene/MenuCanvas/Popups/NoticeBoard_New_2/AcceptBtn");
            Run("wait 1");
            Assert.False(MenuController.Instance.IsMenuActive("NoticeBoard_New_2"));
            // Hard currency reads 25 after both accepts.
            Assert.Equal(25, PlayerState.Instance.Resources.HardCurrency);
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void ClearSavegameWipesPrefsResetsTheServerSaveAndRestarts()
        {
            // A temporary copy is loaded because clearing rewrites the loaded save file, and
            // Social.json must stay as it is.
            string save = Path.GetTempFileName();
            File.Copy(TestGame.Save("Social.json"), save, true);
            Start("SignedIn.json", save);
            // These preference keys are filled so that clearing can be shown to delete each of
            // them.
            foreach (var key in new[] { "newItemsPrefKey", "ppAgeConfirmed", NotificationController.PUSH_TOKEN_PREF_KEY, "PP_Last_Notif_Time_3" })
                PlayerPrefs.SetString(key, "x");
            var before = GameController.Instance;

            Run("tap " + Hud + "CheatButton");
            Run("tap " + Cheat + "ClearSavegame");
            Assert.False(PlayerPrefs.HasKey("newItemsPrefKey") || PlayerPrefs.HasKey("ppAgeConfirmed") || PlayerPrefs.HasKey("PP_Last_Notif_Time_3")
                || PlayerPrefs.HasKey(NotificationController.PUSH_TOKEN_PREF_KEY));
            Assert.Single(TestGame.Requests("SocialFacebookLogout"));
            Assert.Single(TestGame.Requests("ResetSave"));
            // The loaded file now holds the server's new player save, and a new GameController was
            // built without the old restaurant.
            Assert.Equal(GameServer.Server.NewPlayerSave, File.ReadAllText(save));
            Assert.NotSame(before, GameController.Instance);
            Assert.Null(TestGame.MapObject("oven_1"));
            Assert.False(FacebookManager.IsUserLoggedIn);
            File.Delete(save);
        }
    }
}
