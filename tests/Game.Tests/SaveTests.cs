/*
 * Checks that the game loads saved restaurants and new players correctly, and that the stash and
 * storage controllers keep their counts through selling, upgrading and adding. Each fact starts
 * its own game through TestGame.Start, with a save path or none, and then reads the singletons
 * that loading filled in. AssertSampleLoaded holds the full expected state of Sample.json, so any
 * fact whose save must load like the sample reuses it. TestGame.Problems must stay empty for a
 * clean run.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Expected state after loading Sample.json: player numbers, stash, food stash and storage
        /// counts, map layout, tiles, wallpaper, a seated customer, an order and the avatar skin.
        /// These values must change together with the save file.
        /// </summary>
        static void AssertSampleLoaded()
        {
            Assert.Empty(TestGame.Problems);
            Assert.True(GameController.Instance.IsSavegameLoaded);
            var player = PlayerState.Instance;
            Assert.Equal(3, player.Stats.Level);
            Assert.Equal(1200, player.Resources.SoftCurrency);
            Assert.Equal(15, player.Resources.HardCurrency);
            Assert.Equal(250, player.Resources.Experience);
            Assert.Equal(75, StashController.Instance.Capacity);
            Assert.Equal(10, StashController.Instance.GetAmount(21001));
            Assert.Equal(5, StashController.Instance.GetAmount(21002));
            Assert.Equal(3, FoodStashController.Instance.GetAmount(22001));
            Assert.Equal(2, StorageController.Instance.GetAmount(16001));
            Assert.Equal(1, StorageController.Instance.GetAmount(11001));

            Assert.Equal(new Vector3(2, 0, 2), TestGame.MapObject("oven_1").transform.localPosition);
            Assert.Equal(new Vector3(6, 0, 2), TestGame.MapObject("mill_1").transform.localPosition);
            Assert.Equal(new Vector3(4, 0, 7), TestGame.MapObject("table_1").transform.localPosition);
            // There are five map objects in all, but only three are checked by uid above.
            Assert.Equal(5, GameState.Instance.TileMapState.GetAllMapObjects().Count);
            var mill = (FactoryController)TestGame.MapObject("mill_1");
            Assert.Single(mill.State.ProductionQueue);

            var map = TileMapController.Instance.Map;
            Assert.Equal(17002, TestGame.Tile(4, 4).State.Profile.ProfileId);
            Assert.Equal(18002, map.GetWallpaper(new Vector2(0, 5), 0).State.Profile.ProfileId);
            var table = (TableSetController)TestGame.MapObject("table_1");
            Assert.True(table.GetChair(0).State.customerSeated);
            Assert.Equal(62001, OrdersController.Instance.Orders[0].CustomerId);
            Assert.Equal(82001, player.Avatar.Skin.ProfileId);
        }

        [Fact]
        public void SampleSaveLoadsTheRestaurant()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            AssertSampleLoaded();
            // The "show" command prints each scene object by name with its position, so the loaded
            // oven appears with (2.0, 0.0, 2.0).
            Assert.Contains("appliance_oven_oven_1 at=(2.0, 0.0, 2.0)", Player.Program.Run("show"));
        }

        [Fact]
        public void TaskOnABuildingOffTheMapIsSkipped()
        {
            // TaskOffMap.json refers to a building that is not on the map, so loading must skip it
            // and still reach the full sample state without problems.
            TestGame.Start(TestGame.Save("TaskOffMap.json"));
            AssertSampleLoaded();
            Assert.Null(TestGame.MapObject("gone_mill"));
        }

        [Fact]
        public void SaveLevelIsTheHighestUnlockLevelOfItsContents()
        {
            // The user level is forced down to 1 and the save is written to a temporary file, so
            // the loaded level has to come from the save's contents.
            var save = new JSONObject(File.ReadAllText(TestGame.Save("Sample.json")));
            save["user"].SetField("level", new JSONObject("1"));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, save.ToString());
            TestGame.Start(file);
            File.Delete(file);
            // UserLevel comes out as 3, the highest unlock level among the sample's contents, not
            // the 1 written above.
            Assert.Equal(3, AssetBundlesController.Instance.UserLevel);
        }

        [Fact]
        public void NewPlayerGetsTheOfflineLayoutAndInitialCurrencies()
        {
            TestGame.Start();
            Assert.Empty(TestGame.Problems);
            var player = PlayerState.Instance;
            Assert.Equal(10, player.Resources.HardCurrency);
            Assert.Equal(500, player.Resources.SoftCurrency);
            Assert.Equal(new Vector3(2, 0, 2), TestGame.MapObject("offline_oven").transform.localPosition);
            Assert.Equal(new Vector3(5, 0, 5), TestGame.MapObject("offline_table").transform.localPosition);
            var map = TileMapController.Instance.Map;
            Assert.Equal(18001, map.GetWallpaper(new Vector2(0, 1), 0).State.Profile.ProfileId);
            Assert.Equal(16101, map.GetWallpaper(new Vector2(1, 0), 1, false).State.Profile.ProfileId);
        }

        [Fact]
        public void DebugSaveMergesIntoASave()
        {
            TestGame.Start();
            var save = new JSONObject(File.ReadAllText(TestGame.Save("Sample.json")));
            // MergeDebugSave changes the passed JSON in place: soft currency and 21001 (10 in the
            // sample) take new values, while 21002 and the level keep the sample's 5 and 3.
            GameState.Instance.MergeDebugSave(save);
            Assert.Equal(99999, save["inventory"].GetIntField("soft", 0));
            Assert.Equal(40, save["inventory"]["cols"].GetIntField("21001", 0));
            Assert.Equal(5, save["inventory"]["cols"].GetIntField("21002", 0));
            Assert.Equal(3, save["user"].GetIntField("level", 0));
        }

        [Fact]
        public void StashSellsAndUpgrades()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            var stash = StashController.Instance;
            // Selling takes one unit, so 10 becomes 9 and the filled amount drops from 15 (10 + 5)
            // to 14.
            stash.Sell(21001);
            Assert.Equal(9, stash.GetAmount(21001));
            Assert.Equal(14, stash.AmountFilled);

            Assert.Equal(100, stash.CapacityAfterUpgrade);
            Assert.True(stash.CanUpgrade());
            // The upgrade pays its cost from the stash: 21001 falls from 9 to 4, and 21002 from 5
            // to 3, which the adds below confirm.
            stash.Upgrade();
            Assert.Equal(100, stash.Capacity);
            Assert.Equal(4, stash.GetAmount(21001));
            Assert.Equal(150, stash.CapacityAfterUpgrade);
            Assert.False(stash.CanUpgrade());

            // After the upgrade, 4 + 3 units fill 7 of 100, so adding 93 units of 21002 fills the
            // stash exactly.
            stash.Add(21002, 93, false);
            Assert.True(stash.IsFull);
            // A full stash takes no more, so 21002 stays at 3 + 93 = 96.
            stash.Add(21002, 1, false);
            Assert.Equal(96, stash.GetAmount(21002));
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void StorageAddsRemovesSellsAndCounts()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            var storage = StorageController.Instance;
            // Add returns a non-empty string and raises 16001 from 2 to 3 and the filled amount
            // from 3 to 4.
            Assert.False(string.IsNullOrEmpty(storage.Add(16001)));
            Assert.Equal(3, storage.GetAmount(16001));
            Assert.Equal(4, storage.AmountFilled);
            Assert.IsType<DecorationState>(storage.Remove(16001));
            Assert.Equal(2, storage.GetAmount(16001));
            // Selling 11001 removes its only unit and leaves just the two 16001 objects.
            storage.Sell(11001);
            Assert.False(storage.Has(11001));
            Assert.Equal(2, storage.AmountFilled);
            // Removing an item that is no longer stored must throw exactly System.Exception,
            // because Assert.Throws rejects derived types.
            Assert.Throws<Exception>(() => storage.Remove(11001));
            Assert.Empty(TestGame.Problems);
        }
    }
}
