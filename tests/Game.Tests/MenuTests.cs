/*
 * Tests menu behaviour: the splash screen's loading messages, the generic popup's buttons and
 * callbacks, how open menus hide HUD groups, and the please-wait popup's text. Engine.Run advances
 * game time so that timed UI, such as message cycling and opening animations, finishes before
 * state is read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        const string Popup = "Scene/MenuCanvas/Popups/GenericPopup/";

        [Fact]
        public void SplashScreenShowsUntilLoadedThenCyclesMessagesWithoutRepeatsWhileDownloading()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            GameObject splash = MenuController.Instance.GetSplashScreen();
            Assert.False(splash.activeSelf);

            // DisplayProgress starts the messages, and the first 0.2 s lets one appear.
            splash.GetComponent<DownloadProgressController>().DisplayProgress();
            var label = splash.GetComponent<LoadingProgressBar>().loadingLabel.GetComponent<NanoText>();
            var shown = new List<string>();
            Engine.Run(0.2f);
            // Each pass expects a message not seen before, then waits 1.5 s for the next, so
            // fourteen distinct messages show in turn. After the fourteenth, another 1.5 s passes
            // and the label still holds it.
            for (int i = 0; i < 14; i++)
            {
                Assert.DoesNotContain(label.text, shown);
                shown.Add(label.text);
                Engine.Run(1.5f);
            }
            Assert.Equal(shown[13], label.text);
            Assert.Contains("Sweeping the floor...", shown);
        }

        [Fact]
        public void GenericPopupRunsEachCallbackClosesOnDismissAndForgetsOldCallbacks()
        {
            TestGame.Start();
            var calls = new List<string>();
            GenericPopup popup = GenericPopup.Create();
            var data = new GenericPopupData("Title", "Message", null, true, "OK", () => calls.Add("ok1"));
            data.EnableNegativeButton("No", () => calls.Add("no1"));
            data.EnableCloseButton(() => calls.Add("close1"));
            // The negative button is the dismiss button, so only it closes the popup. OK runs its
            // callback and leaves the popup open.
            data.SetDismissButton(GenericPopupButtonType.Negative);
            popup.Initialize(data);
            popup.Open();
            // With a null icon, the image container is left out.
            Assert.DoesNotContain("ImageContainer", Player.Program.Run("show " + Popup));

            Player.Program.Run("tap " + Popup + "ButtonOK");
            Assert.True(MenuController.Instance.IsMenuActive("GenericPopup"));
            Player.Program.Run("tap " + Popup + "ButtonCancel");
            Assert.False(MenuController.Instance.IsMenuActive("GenericPopup"));
            Assert.Equal(new[] { "ok1", "no1" }, calls);

            var again = new GenericPopupData("Title", "Again", IconMap.Instance.HardCurrency, true, "OK", () => calls.Add("ok2"));
            again.EnableNegativeButton("No", () => calls.Add("no2"));
            again.EnableCloseButton(() => calls.Add("close2"));
            // Create returns the same popup both times, so initializing one and opening the other
            // shows the new data, and only the new callbacks run.
            GenericPopup.Create().Initialize(again);
            GenericPopup.Create().Open();
            Engine.Run(0.5f);
            Assert.Contains("text=\"Again\"", Player.Program.Run("show " + Popup));
            Assert.Contains("ImageIcon sprite=Icons/HardCurrency", Player.Program.Run("show " + Popup));
            Player.Program.Run("tap " + Popup + "ButtonOK");
            Player.Program.Run("tap " + Popup + "ButtonCancel");
            // With no dismiss button set, No leaves this popup open, and the close button closes
            // it.
            Player.Program.Run("tap " + Popup + "ButtonClose");
            Assert.Equal(new[] { "ok1", "no1", "ok2", "no2", "close2" }, calls);
            Assert.False(MenuController.Instance.IsMenuActive("GenericPopup"));

            GenericPopup.Create().Open();
            // The stash controller's OK handler also closes an open generic popup.
            GameController.Instance.StashController.OnOKButtonClicked();
            Assert.False(MenuController.Instance.IsMenuActive("GenericPopup"));
        }

        [Fact]
        public void MenusHideTheirHudGroupsUntilTheLastOfThemCloses()
        {
            TestGame.Start(TestGame.Save("NoticeBoardsSeen.json"));
            // Lists the HUD groups that Find reaches at this moment.
            string[] Shown() => new[] { "LeftSide", "RightSide", "LowerHalf" }.Where(g => GameObject.Find("/Scene/MenuCanvas/HUD/HUD/" + g) != null).ToArray();
            // The save opens the avatar popup, which hides all three groups until a name is
            // submitted.
            Assert.Empty(Shown());
            Player.Program.Run("type Scene/MenuCanvas/Menus/AvatarPopup/Input Robin");
            Player.Program.Run("tap Scene/MenuCanvas/Menus/AvatarPopup/SubmitButton");
            Assert.Equal(3, Shown().Length);

            var cheat = Object.FindObjectOfType<CheatMenuController>();
            cheat.OpenQuestMenu();
            // Together, the quest and storage menus hide every group. Closing the storage menu
            // brings back the left and right sides while the quest menu still hides the lower
            // half, and closing the quest menu restores all three.
            cheat.OpenStorageMenu();
            Assert.Empty(Shown());
            CombinedStashMenu.Create().Close();
            Assert.Equal(new[] { "LeftSide", "RightSide" }, Shown());
            QuestMenu.Create().Close();
            Assert.Equal(3, Shown().Length);
        }

        [Fact]
        public void PleaseWaitPopupOpensWithItsLocalizedLabel()
        {
            TestGame.Start();
            MenuController.Instance.GetMenuObject<PleaseWaitPopup>(BaseMenu.GetPrefabPath<PleaseWaitPopup>(), true).Open();
            // Half a second lets the popup open before its label is read.
            Engine.Run(0.5f);
            Assert.Contains("PleaseWaitLabel text=\"Please wait...\"", Player.Program.Run("show Scene/MenuCanvas/Popups"));
            Assert.Empty(TestGame.Problems);
        }
    }
}
