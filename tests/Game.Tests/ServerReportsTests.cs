/*
 * Checks what reaches the local game server. Every fact loads Sample.json, then acts through
 * Player.Program commands or EventManager.TriggerEvent, and then reads
 * GameServer.Server.Instance.Requests, whose entries print as the request type followed by its
 * JSON body. Loading itself makes the first request, so the comparisons either take the last
 * request of a type or skip that first entry. Before a visit, the facts point the server's friends
 * folder at the Friends save folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The reports TriggerEvent sends to the server, and the visit to a friend's restaurant.</summary>
    public class ServerReportsTests
    {
        /// <summary>
        /// Every request the server has received since this game started, in the order they
        /// arrived.
        /// </summary>
        static List<GameServer.ReceivedRequest> Requests => GameServer.Server.Instance.Requests;

        /// <summary>
        /// Gives the printed form of the latest request of this type. Enumerable.Last throws when
        /// no such request was received, and that fails the fact.
        /// </summary>
        static string Last(string type) => Requests.Last(r => r.Type == type).ToString();

        [Fact]
        public void SellMoveAndStoreReachTheServerWithTheirValues()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            const string Stash = "Scene/MenuCanvas/Menus/CombinedStashMenu/";
            // Opens the stash through the cheat menu and sells one 21001 from the ingredients
            // page. It then rotates the oven in edit mode and stores the plant.
            Player.Program.Run("tap Scene/MenuCanvas/HUD/HUD/CheatButton");
            Player.Program.Run("tap Scene/MenuCanvas/Popups/CheatMenu/OpenStorageMenu");
            Player.Program.Run("tap " + Stash + "TabIngredients");
            Player.Program.Run("tap " + Stash + "PageIngredients/21001");
            Player.Program.Run("tap " + Stash + "CloseButton");
            Player.Program.Run("hold TileMap/appliance_oven_oven_1");
            Player.Program.Run("tap Scene/EditObject/Rotate");
            Player.Program.Run("tap Scene/EditObject/Confirm");
            Player.Program.Run("hold TileMap/fdecor_plant_plant_1");
            Player.Program.Run("tap Scene/EditObject/Store");

            Assert.Empty(TestGame.Problems);
            Assert.Equal(9, StashController.Instance.GetAmount(21001));
            Assert.Equal("IngredientSold { \"ingredientId\" : 21001 }", Last("IngredientSold"));
            // Rotating in place keeps x and y at 2 and reports only the new orientation 1.
            Assert.Equal("LevelObjectMoved { \"uid\" : \"oven_1\", \"x\" : 2, \"y\" : 2, \"orientation\" : 1 }", Last("LevelObjectMoved"));
            Assert.Equal("LevelObjectStored { \"uid\" : \"plant_1\" }", Last("LevelObjectStored"));
            // A stored object leaves the map.
            Assert.Null(TestGame.MapObject("plant_1"));
        }

        [Fact]
        public void EachReportedEventReachesTheServerAsItsRequest()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            var tile = new Dictionary<string, object> { { "x", 1 }, { "y", 2 } };
            var cols = new ResourceDictionary();
            cols.AddCollectibles(new Dictionary<int, int> { { 21001, 2 } });
            // Each trigger passes its event's own arguments, and the game turns them into one
            // request body per event, in trigger order.
            EventManager.TriggerEvent(EventManager.EventsEnum.AreaUnlocked, 71005, new List<Dictionary<string, object>> { tile });
            EventManager.TriggerEvent(EventManager.EventsEnum.AreaSkipped, 71006);
            EventManager.TriggerEvent(EventManager.EventsEnum.CustomerUnseated, "table_1", 1);
            EventManager.TriggerEvent(EventManager.EventsEnum.CollectibleDiscarded, cols);
            EventManager.TriggerEvent(EventManager.EventsEnum.LevelObjectBought, "new_1", 16001, new Vector2(3, 4), 2);
            EventManager.TriggerEvent(EventManager.EventsEnum.LevelObjectSold, "mill_1");
            // Dictionaries pass through unchanged as nested JSON objects, as the "pos" of
            // StoredPlaced shows.
            EventManager.TriggerEvent(EventManager.EventsEnum.StoredPlaced, "oven_1", new Dictionary<string, object> { { "x", 2 }, { "y", 2 }, { "orientation", 0 } });
            EventManager.TriggerEvent(EventManager.EventsEnum.TilePlaced, new List<Dictionary<string, object>> { tile });
            // Vector2 arguments become x and y fields. TileMoved nests its two vectors under "pos"
            // and "dest" inside "posAndDest".
            EventManager.TriggerEvent(EventManager.EventsEnum.TileMoved, new Vector2(1, 2), new Vector2(3, 4));
            EventManager.TriggerEvent(EventManager.EventsEnum.TileRemoved, new Vector2(5, 6));
            EventManager.TriggerEvent(EventManager.EventsEnum.WallMoved, tile, new Dictionary<string, object> { { "x", 2 } });
            // The integer wall side is written as an axis letter: 1 becomes "x" here, and 0
            // becomes "z" for the decoration sold below.
            EventManager.TriggerEvent(EventManager.EventsEnum.WallRemoved, new Vector2(0, 5), 1);
            EventManager.TriggerEvent(EventManager.EventsEnum.WallDecorationPlaced, 16101, tile);
            EventManager.TriggerEvent(EventManager.EventsEnum.WallDecorationMoved, tile, new Dictionary<string, object> { { "x", 4 } });
            EventManager.TriggerEvent(EventManager.EventsEnum.WallDecorationSold, new Vector2(3, 0), 0);
            EventManager.TriggerEvent(EventManager.EventsEnum.StashUpgraded);
            EventManager.TriggerEvent(EventManager.EventsEnum.FoodStashUpgraded);
            int full = 0;
            // FoodStashFull has no entry in the expected list, so it sends no request and only
            // calls OnFoodStashFull subscribers, counted here exactly once. The handler is removed
            // straight after so the static event keeps no reference to this fact.
            EventManager.FoodStashFull onFull = () => full++;
            EventManager.OnFoodStashFull += onFull;
            EventManager.TriggerEvent(EventManager.EventsEnum.FoodStashFull, 40);
            EventManager.OnFoodStashFull -= onFull;
            Assert.Equal(1, full);
            // ConversionReason.AvatarAppearanceChange is written as the string "1", and the 7 is
            // written as targetId.
            EventManager.TriggerEvent(EventManager.EventsEnum.ResourcesConverted, new ResourceDictionary(soft: 5), ConversionReason.AvatarAppearanceChange, 7);

            // This is an exact sequence match. Skip(1) drops the request made while loading, and
            // any extra, missing or reordered request fails it.
            Assert.Equal(new[] {
                "AreaUnlocked { \"areaId\" : 71005, \"levelObjects\" : [ { \"x\" : 1, \"y\" : 2 } ] }",
                "AreaSkipped { \"areaId\" : 71006 }",
                "CustomerUnseated { \"uid\" : \"table_1\", \"seating\" : 1 }",
                "CollectibleDiscarded { \"res\" : { \"cols\" : { \"21001\" : 2 } } }",
                "LevelObjectBought { \"uid\" : \"new_1\", \"profileId\" : 16001, \"x\" : 3, \"y\" : 4, \"orientation\" : 2 }",
                "LevelObjectSold { \"uid\" : \"mill_1\" }",
                "StoredPlaced { \"uid\" : \"oven_1\", \"pos\" : { \"x\" : 2, \"y\" : 2, \"orientation\" : 0 } }",
                "TilePlaced { \"posAndSize\" : [ { \"x\" : 1, \"y\" : 2 } ] }",
                "TileMoved { \"posAndDest\" : { \"pos\" : { \"x\" : 1, \"y\" : 2 }, \"dest\" : { \"x\" : 3, \"y\" : 4 } } }",
                "TileRemoved { \"pos\" : [ { \"x\" : 5, \"y\" : 6 } ] }",
                "WallMoved { \"pos\" : { \"x\" : 1, \"y\" : 2 }, \"dest\" : { \"x\" : 2 } }",
                "WallRemoved { \"pos\" : { \"x\" : 0, \"y\" : 5, \"orientation\" : \"x\" } }",
                "WallDecorationPlaced { \"profileId\" : 16101, \"pos\" : { \"x\" : 1, \"y\" : 2 } }",
                "WallDecorationMoved { \"pos\" : { \"x\" : 1, \"y\" : 2 }, \"dest\" : { \"x\" : 4 } }",
                "WallDecorationSold { \"pos\" : { \"x\" : 3, \"y\" : 0, \"orientation\" : \"z\" } }",
                "StashUpgraded {}",
                "FoodStashUpgraded {}",
                "ResourcesConverted { \"res\" : { \"soft\" : 5 }, \"reason\" : \"1\", \"targetId\" : 7 }",
            }, Requests.Skip(1).Select(r => r.ToString()));
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void VisitShowsTheFriendsRestaurantAndLeavesTheOwnSaveAlone()
        {
            string own = TestGame.Save("Sample.json");
            // The own save's text is kept so the last assert can show that the visit wrote nothing
            // back to it.
            string before = File.ReadAllText(own);
            TestGame.Start(own);
            GameServer.Server.Instance.FriendsFolderPath = TestGame.Save("Friends");
            Player.Program.Visit("ana");
            Player.Program.Run("wait 120");
            // At home, holding an object starts editing it. During a visit it must leave no tap
            // handler, which is checked below.
            Player.Program.Run("hold TileMap/appliance_oven_ana_oven");

            Assert.Empty(TestGame.Problems);
            Assert.True(VisitController.Instance.IsInVisit);
            Assert.Equal(new Vector3(11, 0, 3), TestGame.MapObject("ana_oven").transform.localPosition);
            // The own restaurant is gone: its oven and its tile at (0, 0) are absent, and only the
            // friend's three map objects remain.
            Assert.Null(TestGame.MapObject("oven_1"));
            Assert.Equal(3, GameState.Instance.TileMapState.GetAllMapObjects().Count);
            Assert.Equal(17002, TestGame.Tile(10, 2).State.Profile.ProfileId);
            Assert.Null(TestGame.Tile(0, 0));
            // Only the friend's seated customer sits, no order taken and none spawned in two minutes.
            var customers = Object.FindObjectsOfType<CustomerController>();
            Assert.Equal(62002, Assert.Single(customers).State.CustomerId);
            Assert.Null(customers[0].State.Order);
            Assert.Null(TouchController.Instance.TapHandler);
            // Only the load's GetSave and the Visit request were sent, so nothing done during the
            // visit was reported.
            Assert.Equal(new[] { "GetSave", "Visit" }, Requests.Select(r => r.Type));
            Assert.Equal(before, File.ReadAllText(own));
        }

        [Fact]
        public void VisitToAnUnknownFriendStaysHome()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            GameServer.Server.Instance.FriendsFolderPath = TestGame.Save("Friends");

            // StartVisit returns false for an unknown friend, yet the Visit request is still sent
            // with the requested user id.
            Assert.False(VisitController.Instance.StartVisit("nobody"));
            Assert.False(VisitController.Instance.IsInVisit);
            Assert.NotNull(TestGame.MapObject("oven_1"));
            Assert.Equal("Visit { \"userId\" : \"nobody\" }", Requests.Last().ToString());
        }
    }
}
