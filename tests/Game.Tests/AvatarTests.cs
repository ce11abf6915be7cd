/*
 * Drives the avatar feature end to end through the Player.Program command runner. Each test starts
 * the game on a saved state, sends tap, type, hold, show and wait commands to scene paths, then
 * checks the player's state, UI labels and the Spine skeleton. The path constants name the popup
 * shown to a new player, the avatar menu, and the cloned item and dye cells inside it, which
 * commands pick by an index such as "[2]". Tests that read TestGame.Problems require that nothing
 * was reported while they ran.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AvatarTests
    {
        const string Popup = "Scene/MenuCanvas/Menus/AvatarPopup";
        const string Menu = "Scene/MenuCanvas/Popups/AvatarMenu";
        const string Item = Menu + "/Items/ItemContainer/AVM_ItemCell(Clone)";
        const string Dye = Menu + "/DyeBar/DyeContainer/AVM_DyeCell(Clone)";

        /// <summary>
        /// Splits a script on newlines, runs each line as one command and joins the outputs, so the
        /// text of a show line can be searched with Assert.Contains.
        /// </summary>
        static string Run(string commands) => string.Concat(commands.Split('\n').Select(Player.Program.Run));

        /// <summary>
        /// The leading slash makes the lookup start at the scene root, so every path must be
        /// complete from its top object, such as Scene or TileMap.
        /// </summary>
        static GameObject Find(string path) => GameObject.Find("/" + path);

        static string Text(string path) => Find(path).GetComponent<Text>().text;

        static Spine.Slot SlotOf(SkeletonRenderer renderer, string name) => renderer.skeleton.FindSlot(name);

        /// <summary>
        /// Rebuilds a Color from the slot's four channel fields so it can be compared with profile
        /// colors using Assert.Equal.
        /// </summary>
        static Color Tint(SkeletonRenderer renderer, string slot)
        {
            var s = SlotOf(renderer, slot);
            return new Color(s.r, s.g, s.b, s.a);
        }

        /// <summary>
        /// Tapping the chef's storage object opens the avatar menu. Each wait of 1 gives the menu,
        /// and then the tab, time to build their cells before the test taps them.
        /// </summary>
        static void OpenMenu(string tab)
        {
            Run("tap TileMap/storage_AvatarItem_chef\nwait 1\ntap " + Menu + "/Tabs/" + tab + "\nwait 1");
        }

        [Fact]
        public void NewPlayerChoosesAvatarAndNicknameAfterTheNoticeBoard()
        {
            TestGame.Start(TestGame.Save("NewPlayer.json"));
            // A new player's save opens the avatar popup on start.
            Assert.True(Find(Popup).activeInHierarchy);

            // A two-letter name is refused, so the submit button stays disabled.
            Run("type " + Popup + "/Input ab");
            Assert.False(Find(Popup + "/SubmitButton").GetComponent<Button>().enabled);
            Run("type " + Popup + "/Input Chef Ana\ntap " + Popup + "/SubmitButton\nwait 1");

            Assert.Null(Find(Popup));
            Assert.Equal("Chef Ana", PlayerState.Instance.Nickname);
            Assert.Equal(81004, PlayerState.Instance.Avatar.Hair.ProfileId);
            Assert.True(PlayerState.Instance.Resources.HasAvatarPart(81004));
            // The show output lists the Spine skins in use, here hair_002 for hair profile 81004.
            Assert.Contains("Avatar skin=body_000,head_000,outfit_001,hair_002", Run("show TileMap/storage_AvatarItem_chef"));
            // Publishing the appearance and a notice-board close again after the choice must not
            // bring the popup back.
            EventManager.EventBus.Publish(new AvatarAppearanceSet("x", PlayerState.Instance.Avatar));
            EventManager.EventBus.Publish(new NoticeBoardClosed());
            Run("wait 1");
            Assert.Null(Find(Popup));
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void MenuBuysUnownedHairAndDyeOrOpensTheIapMenu()
        {
            TestGame.Start(TestGame.Save("Avatar.json"));
            OpenMenu("TabHair");
            // Hair item [2] and dye [1] are both unowned, and together they cost 200 coins and 5
            // gems.
            Run("tap " + Item + "[2]\ntap " + Dye + "[1]");
            Assert.Equal("200", Text(Menu + "/Cost/LabelCostSoft"));
            Assert.Equal("5", Text(Menu + "/Cost/LabelCostHard"));

            Run("tap " + Menu + "/ButtonConfirm\nwait 1");
            var resources = PlayerState.Instance.Resources;
            // The balances imply that the save held 1000 coins and 8 gems: 1000 − 200 = 800 and 8
            // − 5 = 3. Once both parts are owned, the gem label falls back to 0.
            Assert.Equal(800, resources.SoftCurrency);
            Assert.Equal(3, resources.HardCurrency);
            Assert.True(resources.HasAvatarPart(81006) && resources.HasAvatarPart(83003));
            Assert.Equal(81006, PlayerState.Instance.Avatar.Hair.ProfileId);
            Assert.Equal("0", Text(Menu + "/Cost/LabelCostHard"));

            // With only 3 gems left, the third hair is refused. A popup states the shortfall, and
            // nothing is spent or equipped.
            Run("tap " + Item + "[3]\ntap " + Menu + "/ButtonConfirm\nwait 1");
            Assert.Equal("You need 47 more gems.", Text("Scene/MenuCanvas/Popups/GenericPopup/TextLabel"));
            Assert.Equal(3, resources.HardCurrency);
            Assert.Equal(800, resources.SoftCurrency);
            Assert.Equal(81006, PlayerState.Instance.Avatar.Hair.ProfileId);
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void ShortOfSoftCurrencyConvertsGemsThroughTheCashFlowMenuThenBuys()
        {
            TestGame.Start(TestGame.Save("Avatar.json"));
            // 150 coins fall short of the dye's price, so confirming opens the not-enough-coins
            // popup instead of buying.
            PlayerState.Instance.Resources.SoftCurrency = 150;
            OpenMenu("TabHair");
            Run("tap " + Dye + "[1]\ntap " + Menu + "/ButtonConfirm\nwait 1");
            Assert.Equal("Not enough coins", Text("Scene/MenuCanvas/Popups/GenericPopup/Title"));
            Assert.Equal(150, PlayerState.Instance.Resources.SoftCurrency);

            // OK converts gems to coins and then buys. One of the 8 gems implied by the test above
            // is spent, and the coins end at 0, so the conversion covered exactly the missing
            // coins before the dye was equipped.
            Run("tap Scene/MenuCanvas/Popups/GenericPopup/ButtonOK\nwait 1");
            Assert.Equal(7, PlayerState.Instance.Resources.HardCurrency);
            Assert.Equal(0, PlayerState.Instance.Resources.SoftCurrency);
            Assert.Equal(83003, PlayerState.Instance.Avatar.HairColor.ProfileId);
        }

        [Fact]
        public void MenuChangesTheNicknameOnlyWhenValid()
        {
            TestGame.Start(TestGame.Save("Avatar.json"));
            OpenMenu("TabBody");
            // A valid nickname typed in the menu is stored at once, with no confirm tap.
            Run("type " + Menu + "/InputNickname Chef Lee");
            Assert.Equal("Chef Lee", PlayerState.Instance.Nickname);
            // A two-letter name is refused, and the field is reset to the stored nickname.
            Run("type " + Menu + "/InputNickname ab");
            Assert.Equal("Chef Lee", PlayerState.Instance.Nickname);
            Assert.Equal("Chef Lee", Find(Menu + "/InputNickname").GetComponent<InputField>().text);
        }

        [Fact]
        public void LockedOutfitShowsItsTooltipAndUnlocksWhenTheObjectiveIsMet()
        {
            TestGame.Start(TestGame.Save("Avatar.json"));
            var resources = PlayerState.Instance.Resources;
            // Part 81005 starts locked behind an objective with 3 counts left.
            Assert.Equal(3, AvatarManager.Instance.GetLockState(81005).RemainingCounts[0]);
            OpenMenu("TabOutfit");
            // The trailing newline in the expected text makes the icon line end right after the
            // sprite.
            Assert.Contains("IconLocked sprite=Icons/Locked\n", Run("show " + Item + "[1]"));
            Run("hold " + Item + "[1]");
            Assert.Equal("Complete quest to unlock.", Text(Menu + "/TooltipLocked/Label"));
            // Clearing the part's cost changes its icon to the quest-reward one. The cells only
            // show this after the tab is switched away and back, which rebuilds them.
            GameProfile.Instance.GetProfile<AvatarPartProfile>(81005).Cost = null;
            Run("tap " + Menu + "/Tabs/TabHair\nwait 1\ntap " + Menu + "/Tabs/TabOutfit\nwait 1");
            Assert.Contains("IconLocked sprite=Icons/QuestReward\n", Run("show " + Item + "[1]"));

            // These three taps bring the count from 3 to 1, and the part stays locked; one more
            // plant tap unlocks it both in the manager and in the player's resources.
            Run("tap TileMap/storage_AvatarItem_chef\ntap TileMap/fdecor_plant_plant_1\ntap TileMap/fdecor_plant_plant_1");
            Assert.Equal(1, AvatarManager.Instance.GetLockState(81005).RemainingCounts[0]);
            Assert.True(resources.IsAvatarPartLocked(81005));
            Run("tap TileMap/fdecor_plant_plant_1");
            Assert.True(AvatarManager.Instance.IsAvatarComponentUnlocked(81005));
            Assert.False(resources.IsAvatarPartLocked(81005));

            // A part gated by level rather than by an objective shows a level tooltip instead.
            Run("tap " + Menu + "/Tabs/TabEyes\nwait 1\nhold " + Item + "[1]");
            Assert.Equal("Reach level 9 to unlock", Text(Menu + "/TooltipLocked/Label"));
        }

        [Fact]
        public void SpineAvatarCombinesSkinsTintsAndTexture()
        {
            TestGame.Start(TestGame.Save("Avatar.json"));
            var renderer = Find("TileMap/storage_AvatarItem_chef/Avatar").GetComponent<SkeletonAnimation>();
            var avatar = PlayerState.Instance.Avatar;
            // The chosen parts are merged into one skin named combined, and the slot attachments
            // and tints follow the avatar's parts and colors.
            Assert.Equal("combined", renderer.skeleton.Skin.Name);
            Assert.Equal("hair_001", SlotOf(renderer, "hair_tint").Attachment.Name);
            Assert.Equal(avatar.HairColor.Color, Tint(renderer, "brows_tint2"));
            Assert.Equal(avatar.EyeColor.Color, Tint(renderer, "eyes_tint"));
            Assert.Equal(avatar.Skin.Color, Tint(renderer, "head_tint3"));
            // The composed texture's name lists the skin profile and the part names used to build
            // it, so a change of hair shows up there as well.
            Assert.Equal("AvatarTexture|Skin82001|outfit_apron|hair_short|eyes_round|", renderer.CustomMaterialOverride.Values.Single().mainTexture.name);

            var changed = AvatarState.Create(avatar);
            changed.Hair = GameProfile.Instance.GetProfile<AvatarPartProfile>(81006);
            changed.HairColor = GameProfile.Instance.GetProfile<DyeProductProfile>(83004);
            // Hair 81006 and dye 83004 are applied through SetAvatar. The skeleton then uses
            // hair_003, and the hair slot is tinted white.
            AvatarManager.Instance.SetAvatar(changed);
            Assert.Equal("hair_003", SlotOf(renderer, "hair_tint").Attachment.Name);
            Assert.Equal(Color.white, Tint(renderer, "hair_tint"));
            Assert.Equal(Color.white, GameProfile.Instance.GetProfile<AvatarSkinProfile>(82003).Color);
            Assert.Equal("AvatarTexture|Skin82001|outfit_apron|hair_curly|eyes_round|", renderer.CustomMaterialOverride.Values.Single().mainTexture.name);

            // Clearing hides the renderer and flags that the avatar popup should open. Setting an
            // avatar again shows the renderer with the same parts.
            AvatarManager.Instance.ClearAvatar();
            Assert.False(renderer.GetComponent<Renderer>().enabled);
            Assert.True(AvatarManager.Instance.ShouldOpenAvatarPopup);
            AvatarManager.Instance.SetAvatar(changed);
            Assert.True(renderer.GetComponent<Renderer>().enabled);
            Assert.Equal("hair_003", SlotOf(renderer, "hair_tint").Attachment.Name);
        }

        [Fact]
        public void ASaveLoadSubscribesAGatedPartThatHasNoLockStateYet()
        {
            TestGame.Start(TestGame.Save("Avatar.json"));
            // The dictionary holds only a lock state for part 81099. Publishing SavegameLoaded
            // again must then finish without any problem being reported.
            AvatarManager.Instance.LockedAvatarComponents = new System.Collections.Generic.Dictionary<int, AvatarComponentLockState>
                { { 81099, AvatarManager.Instance.CreateLockState(81099, 1) } };
            EventManager.EventBus.Publish(SavegameLoaded.Instance);
            Assert.Empty(TestGame.Problems);
        }
    }
}
