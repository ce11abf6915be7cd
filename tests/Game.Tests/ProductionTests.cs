/*
 * Covers production buildings on the Production, Recipes and Construction saves. It collects
 * finished meals from an oven into the food stash and drives the production menu queue with its
 * slot and ingredient limits and gem skips. It also covers factory activation, construction
 * progress bars with their skip menu and price, collectable reward icons, and the offline layout's
 * first customer. Tests mostly act through Player commands, then check controller singletons,
 * recorded server requests and events caught from EventManager.EventBus. ConstructionEndingIn
 * writes a temporary copy of Construction.json so the remaining construction time is known when
 * the game starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ProductionTests
    {
        /// <summary>
        /// Hierarchy paths used in Run commands and, with a slash added, in GameObject.Find. Bars
        /// ends with a slash so a bar name can be appended.
        /// </summary>
        const string Oven1 = "TileMap/appliance_oven_oven_1";
        const string Bars = "Scene/MenuCanvas/ProgressBars/";
        const string Menu = "Scene/MenuCanvas/Popups/ProductionMenu";
        const string Popup = "Scene/MenuCanvas/Popups/GenericPopup";

        /// <summary>
        /// Looks up a map object by uid and casts it. A uid that is not an appliance throws.
        /// </summary>
        static ApplianceController Oven(string uid) => (ApplianceController)TestGame.MapObject(uid);

        /// <summary>
        /// Counts ProductCollectibleController components under the building, used here as the
        /// number of finished items waiting at it.
        /// </summary>
        static int Collectibles(MapObjectController building) =>
            building.GetComponentsInChildren<ProductCollectibleController>().Length;

        /// <summary>
        /// Collects every T published on the event bus into the returned list. The subscription
        /// goes into the caller's list, so the caller can dispose it and stop collecting.
        /// </summary>
        static List<T> Published<T>(List<IDisposable> subscriptions)
        {
            var list = new List<T>();
            subscriptions.Add(EventManager.EventBus.Receive<T>().Subscribe(list.Add));
            return list;
        }

        /// <summary>
        /// Text under a construction bar's Additional node, such as TimeLbl or PriceLbl.
        /// </summary>
        static Text Label(string uid, string name) => GameObject.Find("/" + Bars + "ProgressBar_" + uid + "/Additional/" + name).GetComponent<Text>();

        /// <summary>Construction.json with its construction end moved to the given seconds from now.</summary>
        static string ConstructionEndingIn(double seconds)
        {
            // Unix seconds now plus the offset, floored to a whole number. With now at 1000.7 and
            // seconds at 120, the end is 1120.
            double end = Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + seconds);
            // A Guid makes each temporary copy unique, so separate calls never share a file.
            string path = Path.Combine(Path.GetTempPath(), "i13_construction_" + Guid.NewGuid() + ".json");
            // Every occurrence of the literal 4102444800 in the save is replaced by the new end
            // time.
            File.WriteAllText(path, File.ReadAllText(TestGame.Save("Construction.json")).Replace("4102444800", end.ToString()));
            return path;
        }

        /// <summary>Pending engine invokes of the method on the component.</summary>
        static int Invokes(MonoBehaviour target, string method)
        {
            // Reads Engine's private static invokes list by reflection. It counts entries whose
            // public target field is this component by reference and whose method field equals the
            // name.
            var list = (IList)typeof(Engine).GetField("invokes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return list.Cast<object>().Count(i =>
                i.GetType().GetField("target").GetValue(i) == (object)target && (string)i.GetType().GetField("method").GetValue(i) == method);
        }

        [Fact]
        public void ApplianceTapCollectsAMealThenShowsFullAndKeepsTheMeal()
        {
            TestGame.Start(TestGame.Save("Production.json"));
            var subs = new List<IDisposable>();
            var collected = Published<FoodCollected>(subs);
            var tapped = Published<MapObjectTapped>(subs);
            var oven = Oven("oven_1");
            // Production.json starts oven_1 with two finished items waiting.
            Assert.Equal(2, Collectibles(oven));

            Player.Program.Run("tap " + Oven1);
            // One engine step after the tap, the collected meal is in the stash as 5 of 22001. One
            // item is left at the oven, and one FoodCollected and one MapObjectTapped event have
            // been published.
            Engine.Step();
            Assert.Equal(5, FoodStashController.Instance.AmountFilled);
            Assert.Equal(5, FoodStashController.Instance.GetAmount(22001));
            Assert.Equal(1, Collectibles(oven));
            Assert.Single(collected);
            Assert.Single(tapped);

            // With the stash full, a second tap collects nothing. The HUD indicator shows Full,
            // and the remaining item carries the full-buffet message.
            Player.Program.Run("tap " + Oven1);
            Assert.True(HudMenu.Instance.FoodStashIndicator.IsShowingFull);
            Assert.Contains("Full text=\"Full\"", Player.Program.Run("show Scene/MenuCanvas/HUD/HUD/FoodStashIndicator"));
            Assert.Equal(5, FoodStashController.Instance.AmountFilled);
            Assert.Equal(1, Collectibles(oven));
            Assert.Equal("Buffet is full!", oven.GetComponentInChildren<ProductCollectibleController>().Message);
            Assert.Single(collected);
            // Subscriptions are disposed before the final check on recorded problems.
            subs.ForEach(s => s.Dispose());
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void ApplianceTapWithNothingFinishedOpensItsProductionMenu()
        {
            TestGame.Start(TestGame.Save("Production.json"));
            Player.Program.Run("tap TileMap/appliance_oven_oven_2");
            Assert.True(MenuController.Instance.IsMenuActive("ProductionMenu"));
            // The menu reached through ProductionMenu.Create reports oven_2 as its appliance.
            Assert.Same(Oven("oven_2"), ProductionMenu.Create().GetAppliance());

            // While the menu shows oven_1, a tap on oven_1 does not collect its meal.
            ProductionMenu.Create().Open(Oven("oven_1"));
            // With the menu already showing oven_1, tapping oven_1 leaves both waiting items
            // there.
            Player.Program.Run("tap " + Oven1);
            Assert.Equal(2, Collectibles(Oven("oven_1")));
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void TheMenuStartsRecipesOneAfterAnotherSkipsTheFirstForGemsAndFollowsTheQueue()
        {
            TestGame.Start(TestGame.Save("Production.json"));
            var subs = new List<IDisposable>();
            var skipped = Published<FoodSkipped>(subs);
            var oven = Oven("oven_2");
            Player.Program.Run("tap TileMap/appliance_oven_oven_2");
            Assert.Contains("Ingredients text=\"Tomato x2\"", Player.Program.Run("show " + Menu + "/Recipes/22001"));
            // Of three taps on the recipe, the first two start and the third is refused with No
            // free slot. 21001 ends at 6, and exactly two ProductionStarted requests name oven_2
            // and 22001.
            for (int i = 0; i < 3; i++) Player.Program.Run("tap " + Menu + "/Recipes/22001");
            Assert.Contains("No free slot", Player.Program.Run("show " + Popup));
            Assert.Equal(6, StashController.Instance.GetAmount(21001));
            Assert.Equal(2, TestGame.Requests("ProductionStarted").Count(r => r == "ProductionStarted { \"uid\" : \"oven_2\", \"profileId\" : 22001 }"));
            var queue = oven.State.ProductionQueue.ToList();
            // The queue runs one after another: the second item starts at the end time of the
            // first.
            Assert.Equal(queue[0].EndTime, queue[1].StartTime);

            // Skipping the first queued item costs gems, leaving 14, and turns it into a waiting
            // item at once. It publishes one FoodSkipped that is not free, and the second item
            // then shows 30s left.
            Player.Program.Run("tap " + Menu + "/Queue/22001[0]/Skip");
            Assert.Equal(14, PlayerState.Instance.Resources.hard);
            Assert.Equal(1, Collectibles(oven));
            Assert.False(Assert.Single(skipped).Free);
            Assert.Matches("Time text=\"30s\"\\s+Skip", Player.Program.Run("show " + Menu + "/Queue"));
            // After 31 seconds the second item is finished, two items wait at the oven, and the
            // queue lists no 22001 entry.
            Player.Program.Run("wait 31");
            Assert.True(queue[1].IsFinished);
            Assert.Equal(2, Collectibles(oven));
            Assert.DoesNotContain("22001", Player.Program.Run("show " + Menu + "/Queue"));
            subs.ForEach(s => s.Dispose());
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void ALockedRecipeTooFewIngredientsOrGemsTakeNothingAndSayWhy()
        {
            TestGame.Start(TestGame.Save("Recipes.json"));
            Player.Program.Run("tap " + Oven1);
            // Recipes.json starts at a level where 22002 is locked, so tapping it only shows the
            // unlock level in the popup.
            Assert.Contains("Locked text=\"Unlocks at level 2\"", Player.Program.Run("show " + Menu + "/Recipes/22002"));
            Player.Program.Run("tap " + Menu + "/Recipes/22002");
            Assert.Contains("TextLabel text=\"Unlocks at level 2\"", Player.Program.Run("show " + Popup));
            // Only two of three starts go through before ingredients run out, leaving one 21001.
            for (int i = 0; i < 3; i++) Player.Program.Run("tap " + Menu + "/Recipes/22001");
            Assert.Contains("Not enough ingredients", Player.Program.Run("show " + Popup));
            Assert.Equal(2, Oven("oven_1").State.ProductionQueue.Count);
            Assert.Equal(1, StashController.Instance.GetAmount(21001));

            // The first skip uses all gems. The second is refused with a popup naming the one gem
            // short, and no new ProductionStarted request is sent.
            Player.Program.Run("tap " + Menu + "/Queue/22001/Skip");
            Player.Program.Run("tap " + Menu + "/Queue/22001/Skip");
            Assert.Contains("You need 1 more gems.", Player.Program.Run("show " + Popup));
            Assert.Equal(0, PlayerState.Instance.Resources.hard);
            Assert.True(Oven("oven_1").IsWorking);
            Assert.Equal(2, TestGame.Requests("ProductionStarted").Length);
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void TheOfflineLayoutGetsACustomerWhoOrders()
        {
            // Start without a save loads the offline layout. After 63 seconds a customer sits at
            // offline_table, and that table's order is the only one.
            TestGame.Start();
            Player.Program.Run("wait 63");
            Assert.NotNull(GameObject.Find("/TileMap/Customer_offline_table_0"));
            Assert.Equal(TestGame.MapObject("offline_table"), Assert.Single(OrdersController.Instance.Orders).TableSet);
        }

        [Fact]
        public void TapOnALockedFactoryActivatesItAndTellsTheServer()
        {
            TestGame.Start(TestGame.Save("Production.json"));
            var mill = (FactoryController)TestGame.MapObject("mill_1");
            Assert.Equal(ProductionBuildingType.Factory, mill.GetProductionBuildingType());
            Assert.False(mill.IsOpen);

            // The first tap on the unopened factory opens it, and the last recorded server request
            // is its BuildingActivated.
            Player.Program.Run("tap TileMap/factory_mill_mill_1");
            Assert.True(mill.IsOpen);
            Assert.Equal("BuildingActivated { \"uid\" : \"mill_1\" }", GameServer.Server.Instance.Requests.Last().ToString());
        }

        [Fact]
        public void ConstructionBarCountsDownAndItsSkipMenuTicksAndBuys()
        {
            TestGame.Start(ConstructionEndingIn(120));
            var oven = Oven("oven_1");
            Assert.True(oven.State.IsUnpacking);
            // Runs the engine until 61.5 seconds of construction remain, so the bar reads one
            // minute and some seconds.
            Engine.Run((float)(oven.State.UnpackingEndTime - ELVIVEX.Time.CurrentTimeServer - 61.5));
            Assert.Contains("BarText text=\"1m 0", Player.Program.Run("show " + Bars + "ProgressBar_oven_1"));

            // Tapping the bar opens its skip menu. At 61 seconds left the price is 5 gems; two
            // seconds later, at 59, it is 1.
            Player.Program.Run("tap " + Bars + "ProgressBar_oven_1");
            Assert.Equal("1m 01s", Label("oven_1", "TimeLbl").text);
            Assert.Equal("5", Label("oven_1", "PriceLbl").text);
            Player.Program.Run("wait 2");
            Assert.Equal("59s", Label("oven_1", "TimeLbl").text);
            Assert.Equal("1", Label("oven_1", "PriceLbl").text);

            // Buying at 1 gem leaves 24 gems, ends the construction and removes the bar after the
            // wait.
            Player.Program.Run("tap " + Bars + "ProgressBar_oven_1/Additional/BuyBtn");
            Player.Program.Run("wait 2");
            Assert.Equal(24, PlayerState.Instance.Resources.hard);
            Assert.False(oven.State.IsUnpacking);
            Assert.Null(GameObject.Find("/" + Bars + "ProgressBar_oven_1"));
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void ConstructionEndsByItselfAndTakesItsBarDown()
        {
            // The construction ends 5 seconds after start, and a 6 second wait lets it finish on
            // its own.
            TestGame.Start(ConstructionEndingIn(5));
            Player.Program.Run("wait 6");
            Assert.False(Oven("oven_1").State.IsUnpacking);
            Assert.Null(GameObject.Find("/" + Bars + "ProgressBar_oven_1"));
        }

        [Fact]
        public void SkipWithTooFewGemsOpensTheIAPMenuAndTakesNothing()
        {
            // Uses Construction.json as saved, with both ovens still building. Gems read 5 after
            // the oven_1 purchase attempt.
            TestGame.Start(TestGame.Save("Construction.json"));
            Player.Program.Run("tap " + Bars + "ProgressBar_oven_1");
            Player.Program.Run("tap " + Bars + "ProgressBar_oven_1/Additional/BuyBtn");
            Assert.Equal(5, PlayerState.Instance.Resources.hard);

            // oven_2's price is 15 more than the 5 gems held, so the purchase takes nothing. The
            // oven keeps building, the popup says so, and its bar keeps its progress node.
            Player.Program.Run("tap " + Bars + "ProgressBar_oven_2");
            Player.Program.Run("tap " + Bars + "ProgressBar_oven_2/Additional/BuyBtn");
            Player.Program.Run("wait 1");
            Assert.Equal(5, PlayerState.Instance.Resources.hard);
            Assert.True(Oven("oven_2").State.IsUnpacking);
            Assert.Contains("You need 15 more gems.", Player.Program.Run("show Scene/MenuCanvas/Popups/GenericPopup"));
            Assert.NotNull(GameObject.Find("/" + Bars + "ProgressBar_oven_2/Progress"));
        }

        [Fact]
        public void ReopeningTheSkipMenuKeepsOneTick()
        {
            TestGame.Start(TestGame.Save("Construction.json"));
            // Opening, closing and reopening the skip menu must leave exactly one pending
            // UpdateLabels invoke on it, not one per opening.
            Player.Program.Run("tap " + Bars + "ProgressBar_oven_1");
            var menu = GameObject.Find("/" + Bars + "ProgressBar_oven_1/Additional").GetComponent<ProgressBarAdditionalMenu>();
            menu.Close();
            Player.Program.Run("wait 1");
            Player.Program.Run("tap " + Bars + "ProgressBar_oven_1");
            Assert.Equal(1, Invokes(menu, "UpdateLabels"));
        }

        [Fact]
        public void RewardIconShowsItsAmountFollowsTheZoomAndIsGivenAtItsHudElement()
        {
            TestGame.Start(TestGame.Save("Production.json"));
            // A reward of 5 gems and one 22002, split into a food icon anchored at the food stash
            // indicator and a gem icon anchored at the hard currency button.
            var reward = new ResourceDictionary(hard: 5);
            reward.AddFood(new Dictionary<int, int> { { 22002, 1 } });
            var manager = new CollectableRewardManager(null, reward, true, true, false);
            var hud = HudMenu.Instance.ObjectMap;
            var food = new CollectableReward(manager, hud.Get("FoodStashIndicatorDropAnchor")) { rewardType = CollectableReward.RewardType.Food };
            food.AttachToCollectibleLayer(Oven("oven_1").gameObject, null, 1);
            var gems = new CollectableReward(manager, hud.Get("HardCurrencyButton")) { rewardType = CollectableReward.RewardType.Hard };
            gems.AttachToCollectibleLayer(Oven("oven_1").gameObject, null, 5);
            // The gem icon shows +5, while the food icon, given an amount of 1, hides its quantity
            // label.
            Assert.Equal("+5", gems.CanvasObj.GetComponent<ObjectMap>().Get<Text>("LabelQuantity").text);
            Assert.False(food.CanvasObj.GetComponent<ObjectMap>().Get("LabelQuantity").activeSelf);
            // Moving the camera 10 further out rescales the icon to GetZoomScaleFactor(1, 0.7)
            // within three decimals, a value that differs from 0.85.
            CameraController.Instance.SetCameraDistance(CameraController.Instance.GetCameraDistance() + 10);
            Assert.Equal(CameraController.Instance.GetZoomScaleFactor(1f, 0.7f), gems.CanvasObj.transform.localScale.x, 3);
            Assert.NotEqual(0.85f, gems.CanvasObj.transform.localScale.x);
            // Collecting both and waiting 2 seconds gives the rewards: gems at 20, one 22002 in
            // the food stash, one collect counted on the indicator, and no icons left on the
            // collectibles layer.
            food.CollectObject();
            gems.CollectObject();

            Player.Program.Run("wait 2");
            Assert.Equal(20, PlayerState.Instance.Resources.hard);
            Assert.Equal(1, FoodStashController.Instance.GetAmount(22002));
            Assert.Equal(1, HudMenu.Instance.FoodStashIndicator.CollectCount);
            Assert.Empty(MenuController.Instance.GetCanvasLayer(CanvasLayer.WorldCollectibles).GetComponentsInChildren<PositionCollectible>());
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void AnObjectLeavingTheMapTakesItsConstructionBar()
        {
            TestGame.Start(TestGame.Save("Construction.json"));
            Assert.NotNull(GameObject.Find("/" + Bars + "ProgressBar_oven_1"));
            // Points the server at the Friends folder and visits a friend's map. Leaving the home
            // map must also remove oven_1's construction bar.
            GameServer.Server.Instance.FriendsFolderPath = TestGame.Save("Friends");
            Player.Program.Visit("ana");
            Player.Program.Run("wait 1");
            Assert.Null(GameObject.Find("/" + Bars + "ProgressBar_oven_1"));
        }
    }
}
