/*
 * Drives the combined stash menu by tapping UI paths and compares the tree that "show" prints,
 * with each child indented under its parent alongside its sprite, text or interactable state.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The stash screen's pages, as the player reaches them on Stash.json (level 5, stash of 75 holding the next upgrade's ingredients).</summary>
    public class StashMenuTests
    {
        const string Stash = "Scene/MenuCanvas/Popups/CombinedStashMenu/";

        /// <summary>
        /// Returns the command's printed output, which the "show" checks compare.
        /// </summary>
        static string Run(string line) => Player.Program.Run(line);

        [Fact]
        public void TheBuffetOpensTheFoodPageAndTheStoragePageSellsOneStoredObject()
        {
            TestGame.Start(TestGame.Save("Stash.json"));
            Run("tap TileMap/buffet_wood_buffet_1");
            // The food page lists each dish by id with its icon and amount, two spaces deeper per
            // level.
            Assert.Equal("PageFood\n  22001\n    Icon sprite=Icons/Products/tomato_soup\n    Amount text=\"9\"\n  22002\n    Icon sprite=Icons/Products/pizza\n    Amount text=\"3\"\n",
                Run("show " + Stash + "PageFood"));

            Run("tap " + Stash + "TabStorage");
            Run("tap " + Stash + "PageStorage/13101/Sell");
            // Storage held two of 13101, so selling one leaves one.
            Assert.Contains("Icon sprite=Icons/MapObjects/chair_wood\n  Amount text=\"1\"", Run("show " + Stash + "PageStorage/13101"));
            Assert.Equal(1, StorageController.Instance.GetAmount(13101));
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void UpgradeButtonPaysForTheNextStashLevelOnlyWhileItIsUnlockedAndAffordable()
        {
            TestGame.Start(TestGame.Save("Stash.json"));
            Run("tap TileMap/buffet_wood_buffet_1");
            Run("tap " + Stash + "TabIngredients");
            const string page = Stash + "PageIngredients";
            Assert.Contains("Capacity text=\"75\"\n  CapacityAfterUpgrade text=\"100\"\n  UpgradeCost text=\"Tomato x5, Flour x2\"\n  UpgradeButton interactable=True", Run("show " + page));
            // Tapping an ingredient sells one unit. 21002 drops below the 2 the upgrade costs, so
            // the button turns off.
            Run("tap " + page + "/21002");
            Assert.Contains("UpgradeButton interactable=False", Run("show " + page));
            StashController.Instance.Add(21002, 1, false);
            // After the missing unit is added back, the menu is rebuilt so the button state is
            // read again.
            CombinedStashMenu.Create().SelectTab(CombinedStashMenu.Tabs.Ingredients);

            Run("tap " + page + "/UpgradeButton");
            // The second tap finds the button off, so only one StashUpgraded request is sent.
            Run("tap " + page + "/UpgradeButton");
            Assert.Contains("Capacity text=\"100\"\n  CapacityAfterUpgrade text=\"150\"\n  UpgradeCost text=\"Tomato x20, Flour x10\"\n  UpgradeButton interactable=False", Run("show " + page));
            Assert.Equal(100, StashController.Instance.Capacity);
            // The upgrade spent 5 of the 10 tomatoes and both units of 21002.
            Assert.Contains("Icon sprite=Icons/Products/tomato\n  Amount text=\"5\"", Run("show " + page + "/21001"));
            Assert.Equal(0, StashController.Instance.GetAmount(21002));
            Assert.Single(TestGame.Requests("StashUpgraded"));

            // At 150 there is no next level, so the next capacity and cost print empty and the
            // button stays off.
            StashController.Instance.Capacity = 150;
            CombinedStashMenu.Create().SelectTab(CombinedStashMenu.Tabs.Ingredients);
            Assert.Contains("CapacityAfterUpgrade text=\"\"\n  UpgradeCost text=\"\"\n  UpgradeButton interactable=False", Run("show " + page));
        }
    }
}
