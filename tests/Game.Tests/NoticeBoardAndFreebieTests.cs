/*
 * Tests the notice board shown at start and the free gift event. Each test starts the game on a
 * save, acts through commands or controller calls, then checks the popups, the player's resources
 * and the requests the server logged. The tests count NoticeBoardClosed events through short-lived
 * subscriptions, where profile id 0 marks a close with no board shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NoticeBoardAndFreebieTests
    {
        /// <summary>The one request of the type the server received, as it logs it; null when none.</summary>
        static string Request(string type) => TestGame.Requests(type).SingleOrDefault();

        /// <summary>
        /// Searches the children of the popups canvas layer and gives null when no popup of that
        /// name exists, so a popup that was closed but still exists must be checked with
        /// activeSelf.
        /// </summary>
        static GameObject Popup(string name) => MenuController.Instance.GetCanvasLayer(CanvasLayer.Popups).Find(name)?.gameObject;

        /// <summary>Starts the game on the save and keeps every NoticeBoardClosed published from the start on.</summary>
        static List<NoticeBoardClosed> StartCountingClosed(string save)
        {
            var closed = new List<NoticeBoardClosed>();
            // The subscription is disposed when Start returns, so the list holds only the closes
            // published during start-up.
            using (EventManager.EventBus.Receive<NoticeBoardClosed>().Subscribe(closed.Add))
            {
                TestGame.Start(TestGame.Save(save));
            }
            return closed;
        }

        [Fact]
        public void UnseenBoardShowsInTheCurrentLanguageAndAcceptGrantsItsReward()
        {
            TestGame.Start(TestGame.Save("NoticeBoardUnseen.json"));
            string shown = Player.Program.Run("show Scene/MenuCanvas/Popups");
            // The board grants 5 gems, shown as its reward icon and quantity.
            Assert.Contains("HeadlineLbl text=\"Welcome back, chef!\"", shown);
            Assert.Contains("Icon sprite=Icons/HardCurrency", shown);
            Assert.Contains("LabelQuantity text=\"5\"", shown);

            // Switching to German and showing the board again reloads its headline in German.
            LocalizationController.SetLanguage(LocalizationController.LanguageType.German);
            NoticeBoardController.Instance.ShowMenuIfRequired();
            Engine.Run(1f);
            Assert.Contains("HeadlineLbl text=\"Willkommen zurück, Chef!\"", Player.Program.Run("show Scene/MenuCanvas/Popups"));

            Player.Program.Run("tap Scene/MenuCanvas/Popups/NoticeBoard_New_2/AcceptBtn");
            Engine.Run(2f);
            Assert.False(Popup("NoticeBoard_New_2").activeSelf);
            // The 20 gems are the board's 5 on top of what the save held. Accepting also sends a
            // NoticeBoardSeen request with the board's id, version and date.
            Assert.Equal(20, PlayerState.Instance.Resources.HardCurrency);
            Assert.Equal("NoticeBoardSeen { \"profileId\" : 100001, \"version\" : \"1.0\", \"date\" : 1690000000 }", Request("NoticeBoardSeen"));
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void AnXpBoardFliesToTheLevelButtonAndAddsTheXp()
        {
            TestGame.Start(TestGame.Save("NoticeBoardUnseen.json"));
            // The reward is swapped for 40 XP before the board is shown again, so 290 is 40 above
            // the save's experience.
            NoticeBoardController.Instance.CurrentNoticeBoard.Reward = new ResourceDictionary { xp = 40 };
            NoticeBoardController.Instance.ShowMenuIfRequired();
            Engine.Run(1f);
            Player.Program.Run("tap Scene/MenuCanvas/Popups/NoticeBoard_New_2/AcceptBtn");
            Engine.Run(2f);
            Assert.Equal(290, PlayerState.Instance.Resources.Experience);
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void EverySeenBoardClosesAtOnceWithNoBoard()
        {
            var closed = StartCountingClosed("NoticeBoardsSeen.json");
            // With every board seen, start-up publishes a single close with id 0, shows no board
            // and sends no request.
            Assert.Equal(0, Assert.Single(closed).ProfileId);
            Assert.Null(Popup("NoticeBoard_New_2"));
            Assert.Null(Request("NoticeBoardSeen"));
        }

        [Fact]
        public void BoardsInactiveOfAnotherVersionOrNotYetStartedAreLeftOut()
        {
            var closed = StartCountingClosed("NoticeBoardsSeen.json");
            var profiles = ApplicationController.Instance.GameProfile;
            var reward = new ResourceDictionary { soft = 10 };
            // Two days ahead of the server clock, in seconds.
            double tomorrow = ELVIVEX.Time.CurrentTimeServer + 2 * 86400;
            var inactive = new NoticeBoard();
            // The inactive board is loaded from JSON with isActive false. The other two are a
            // board for version 2.0 and one that starts two days ahead.
            inactive.LoadFromJson(new JSONObject("{\"id\":100003,\"title\":{\"en\":\"Off\"},\"description\":{\"en\":\"Off\"},\"reward\":{\"soft\":10},\"startVersion\":\"1.0\",\"startDate\":1690000000,\"isActive\":false}"));
            profiles.AddProfile(inactive);
            profiles.AddProfile(new NoticeBoard("Next", "Next", reward, "2.0", 1690000000) { ProfileId = 100004 });
            profiles.AddProfile(new NoticeBoard("Soon", "Soon", reward, "1.0", tomorrow) { ProfileId = 100005 });

            using (EventManager.EventBus.Receive<NoticeBoardClosed>().Subscribe(closed.Add))
            {
                // Init, save data listing boards 100001 and 100002 as seen, and the load run
                // start-up again. A second close with id 0 shows that none of the three new boards
                // qualified.
                NoticeBoardController.Instance.Init();
                NoticeBoardController.Instance.SaveGameReceived(new JSONObject("{\"user\":{\"noticeBoardsSeen\":[100001,100002]}}"));
                NoticeBoardController.Instance.SaveGameLoaded();
                Assert.Equal(2, closed.Count);
                Assert.Equal(0, closed[1].ProfileId);

                // A board for version 1.0 whose start has passed does qualify, so no close is
                // published and its headline shows.
                profiles.AddProfile(new NoticeBoard("Now", "Now", reward, "1.0", 1690000000) { ProfileId = 100006 });
                NoticeBoardController.Instance.Init();
                NoticeBoardController.Instance.SaveGameReceived(new JSONObject("{\"user\":{\"noticeBoardsSeen\":[100001,100002]}}"));
                NoticeBoardController.Instance.SaveGameLoaded();
                Engine.Run(1f);
                Assert.Equal(2, closed.Count);
                Assert.Contains("HeadlineLbl text=\"Now\"", Player.Program.Run("show Scene/MenuCanvas/Popups"));
            }
        }

        [Fact]
        public void ClaimingTheFreeGiftStoresItsRewardsAndOpensTheStashScreenOnThem()
        {
            TestGame.Start(TestGame.Save("Freebie.json"));
            // The HUD shows the gift's remaining time in days and hours.
            Assert.Contains("FreebieTimeLabel text=\"1d 1h\"", Player.Program.Run("show Scene/MenuCanvas/HUD"));

            Player.Program.Run("tap Scene/MenuCanvas/HUD/HUD/LowerHalf/FreebieButton");
            Engine.Run(1f);
            string shown = Player.Program.Run("show Scene/MenuCanvas/Popups/FreebiePopup");
            Assert.Contains("Headline text=\"Birthday gift\"", shown);
            // The popup lists rewards by index: reward 0 is the plant and reward 1 is the wooden
            // chair.
            Assert.Contains("IconReward-0 sprite=Icons/MapObjects/fdecor_plant", shown);
            Assert.Contains("LabelReward-1 text=\"Wooden chair\"", shown);

            Player.Program.Run("tap Scene/MenuCanvas/Popups/FreebiePopup/ButtonCollectContainer/CollectBtn");
            Engine.Run(1f);
            // Collecting stores 3 plants (16001) and 1 chair (13101) and records event 101001 as
            // collected.
            Assert.Equal(3, StorageController.Instance.GetAmount(16001));
            Assert.Equal(1, StorageController.Instance.GetAmount(13101));
            Assert.Contains(101001, PlayerState.Instance.Stats.Achievements.FreebieEventsCollected);
            // The request must list the quoted uids of the stored map objects in storage order,
            // leaving out the first three.
            string uids = string.Join(", ", StorageController.Instance.GetStoredItems<MapObjectState>().Skip(3).Select(s => "\"" + s.Uid + "\""));
            Assert.Equal("FreebieRewardCollected { \"profileId\" : 101001, \"rewards\" : [ " + uids + " ] }", Request("FreebieRewardCollected"));
            shown = Player.Program.Run("show Scene/MenuCanvas/Popups/CombinedStashMenu/PageStorage");
            // The stash screen opened on the rewards shows each one as an interactable row with
            // its icon and amount.
            Assert.Contains("16001 interactable=True\n    Icon sprite=Icons/MapObjects/fdecor_plant\n    Amount text=\"3\"", shown);
            Assert.Contains("13101 interactable=True\n    Icon sprite=Icons/MapObjects/chair_wood\n    Amount text=\"1\"", shown);
            Assert.False(Popup("FreebiePopup").activeSelf);
            Assert.DoesNotContain("FreebieButton", Player.Program.Run("show Scene/MenuCanvas/HUD"));
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void FreeGiftEndsWhenItsWindowHasPassedAndAClaimedOneNeverShows()
        {
            TestGame.Start(TestGame.Save("Freebie.json"));
            var expired = new List<FreebieEventExpired>();
            using (EventManager.EventBus.Receive<FreebieEventExpired>().Subscribe(expired.Add))
            {
                // The game runs fast so that the 26-hour timer falls due in a few thousand frames.
                Time.timeScale = 1000;
                Engine.Run(93500f);
                Assert.Empty(expired);
                // The resume counts the window again from the server's clock, which the time scale
                // does not hurry; the timer armed before it is dropped and the end comes then.
                ApplicationController.Instance.gameObject.SendMessage("OnApplicationPause", false);
                Engine.Run(200f);
                Assert.Empty(expired);
                Engine.Run(93600f);
                Assert.NotEmpty(expired);
            }
            // Once the gift has expired, its HUD button is gone.
            Assert.DoesNotContain("FreebieButton", Player.Program.Run("show Scene/MenuCanvas/HUD"));

            TestGame.Start(TestGame.Save("NoticeBoardUnseen.json"));
            // On this save, the controller reports that the button should not show, and the HUD
            // has none.
            Assert.False(FreebieController.Instance.ShouldDisplayHudButton);
            Assert.DoesNotContain("FreebieButton", Player.Program.Run("show Scene/MenuCanvas/HUD"));
        }
    }
}
