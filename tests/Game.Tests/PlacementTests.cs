/*
 * Exercises placing and editing map objects on the Placement.json save through Player commands. It
 * takes a stored chair out through the buffet's stash menu, drags objects to tiles and confirms.
 * It then checks how chairs link to tables, which server requests are recorded, and how storage,
 * the buffet, dividers and the plot collect menu react. Each caller of Place first takes the
 * object out of storage or holds it, which puts it into edit. Tile coordinates go through
 * TestGame.Tile, so the tile names depend on the map in the save.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Placing objects: storage, chairs and tables, the buffet, the order board, dividers and plot collecting.</summary>
    public class PlacementTests
    {
        /// <summary>
        /// Popup paths without the leading slash, used as targets of Run commands.
        /// </summary>
        const string Stash = "Scene/MenuCanvas/Popups/CombinedStashMenu";
        const string Plot = "Scene/MenuCanvas/Popups/PlotCollectMenu";

        /// <summary>
        /// Returns what the runner reports for the line. Most callers ignore it.
        /// </summary>
        static string Run(string line) => Player.Program.Run(line);

        /// <summary>
        /// Builds the TileMap path of the tile object at grid x, y.
        /// </summary>
        static string Tile(int x, int y) => "TileMap/" + TestGame.Tile(x, y).name;

        /// <summary>
        /// Casts the map object to TableSetController and returns its table. A uid that is not a
        /// table set throws InvalidCastException.
        /// </summary>
        static TableController Table(string uid) => ((TableSetController)TestGame.MapObject(uid)).table;

        /// <summary>Starts on the placement save and takes the stored chair out through the buffet's stash menu.</summary>
        static ChairController TakeOutChair()
        {
            TestGame.Start(TestGame.Save("Placement.json"));
            Run("tap TileMap/buffet_wood_buffet_1");
            Run("tap " + Stash + "/TabStorage");
            Run("tap " + Stash + "/PageStorage/13101");
            return (ChairController)TestGame.MapObject("stored_chair");
        }

        static void Place(MapObjectController mapObject, int x, int y)
        {
            // Drags the object onto the target tile, then taps Confirm on the edit overlay.
            Run("drag TileMap/" + mapObject.name + " " + Tile(x, y));
            Run("tap Scene/EditObject/Confirm");
        }

        [Fact]
        public void StoredChairPlacedBeforeATableLinksBothWaysUntilMovedAway()
        {
            var chair = TakeOutChair();
            // A chair from storage counts as FROM_STORAGE and frees its storage slot, leaving zero
            // filled.
            Assert.Equal(MapObjectState.ObjectState.FROM_STORAGE, chair.State.ObjectPlacementState);
            Assert.Equal(0, StorageController.Instance.AmountFilled);

            Place(chair, 4, 5);
            var table = Table("table_1");
            // At 4, 5 the chair ends up beside table_1, and the link is kept on both sides.
            Assert.Same(table, chair.State.attachedTable);
            Assert.Contains(chair, table.State.AttachedChairs);
            // Assert.Single also checks that exactly one StoredPlaced request was sent, and its
            // body holds the drop position.
            Assert.Contains("\"pos\" : { \"x\" : 4, \"y\" : 5", Assert.Single(TestGame.Requests("StoredPlaced")));
            Assert.Equal(20f, SpawnController.Instance.SpawnInterval);

            // Holding the chair re-enters edit before the move. Moving it to 2, 2 breaks both
            // links and sends one LevelObjectMoved request, not another StoredPlaced.
            Run("hold TileMap/" + chair.name);
            Place(chair, 2, 2);
            Assert.Null(chair.State.attachedTable);
            Assert.DoesNotContain(chair, table.State.AttachedChairs);
            Assert.Single(TestGame.Requests("LevelObjectMoved"));
        }

        [Fact]
        public void ChairBetweenTwoSideTablesLinksOnlyTheFirstAndReportsTheTurnItTakes()
        {
            var chair = TakeOutChair();
            // Adds a second table with profile 13001 at 5, 3 and saves it to the map, so at 5, 4
            // the chair touches two tables.
            var second = MapObjectController.CreateObject(13001, "table_2");
            second.State.SetMapSnapPosition(new Vector2(5, 3));
            TileMapController.Instance.SaveMapObject(second);

            Place(chair, 5, 4);
            // Only the first table gets the chair. The request reports orientation 1 for this
            // spot, and orientation 2 after the move to 6, 3, where table_2 takes the chair.
            Assert.Same(Table("table_1"), chair.State.attachedTable);
            Assert.DoesNotContain(chair, Table("table_2").State.AttachedChairs);
            Assert.Contains("\"orientation\" : 1", Assert.Single(TestGame.Requests("StoredPlaced")));

            Run("hold TileMap/" + chair.name);
            Place(chair, 6, 3);
            Assert.DoesNotContain(chair, Table("table_1").State.AttachedChairs);
            Assert.Same(Table("table_2"), chair.State.attachedTable);
            Assert.Contains("\"orientation\" : 2", Assert.Single(TestGame.Requests("LevelObjectMoved")));
        }

        [Fact]
        public void AMovedObjectIsRefusedOnAnotherObjectsTileEvenWhenListedBeforeIt()
        {
            TestGame.Start(TestGame.Save("Placement.json"));
            var oven = TestGame.MapObject("oven_1");
            Run("hold TileMap/" + oven.name);
            // Another object already holds 5, 5, so the confirm is refused: no request is sent and
            // the edit controller reports blocked. The oven stays in edit, so the next Place works
            // at 2, 2 without a new hold.
            Place(oven, 5, 5);
            Assert.Empty(TestGame.Requests("LevelObjectMoved"));
            Assert.True(EditObjectController.Instance.IsBlocked);

            Place(oven, 2, 2);
            Assert.Contains("\"x\" : 2, \"y\" : 2", Assert.Single(TestGame.Requests("LevelObjectMoved")));
        }

        [Fact]
        public void CancelAndStorePutTheChairBackAndSellTakesItOut()
        {
            var chair = TakeOutChair();
            // Cancel on a stored chair removes its map object, puts 13101 back in storage and
            // clears the tap handler.
            Run("tap Scene/EditObject/Cancel");
            Assert.Null(TestGame.MapObject("stored_chair"));
            Assert.True(StorageController.Instance.Has(13101));
            Assert.Null(TouchController.Instance.TapHandler);

            Run("tap TileMap/buffet_wood_buffet_1");
            Run("tap " + Stash + "/TabStorage");
            Run("tap " + Stash + "/PageStorage/13101");
            chair = (ChairController)TestGame.MapObject("stored_chair");
            Place(chair, 4, 5);
            Run("hold TileMap/" + chair.name);
            // Store from edit removes the placed chair from the map and from table_1's chairs, and
            // sends one LevelObjectStored request.
            Run("tap Scene/EditObject/Store");
            Assert.Null(TestGame.MapObject("stored_chair"));
            Assert.DoesNotContain(chair, Table("table_1").State.AttachedChairs);
            Assert.Single(TestGame.Requests("LevelObjectStored"));

            StorageController.Instance.Sell(13101);
            Assert.False(StorageController.Instance.Has(13101));
            // Assert.Throws needs exactly System.Exception, not a subclass, when removing a sold
            // item.
            Assert.Throws<System.Exception>(() => StorageController.Instance.Remove(13101));
        }

        [Fact]
        public void BuffetOpensFoodTabFollowsFoodStashAndRefusesMovingWhileServing()
        {
            TestGame.Start(TestGame.Save("Placement.json"));
            var buffet = (BuffetTableController)TestGame.MapObject("buffet_1");
            Run("tap TileMap/" + buffet.name);
            // Tapping the buffet opens the combined stash menu on its food tab.
            Assert.Equal(CombinedStashMenu.Tabs.Food, Object.FindObjectOfType<CombinedStashMenu>().CurrentTab);

            Assert.Equal(BaseStashController.FillStage.Empty, buffet.FillStage);
            // The buffet's fill stage follows FoodStashController: empty at start, full after
            // adding 37 of 22001.
            FoodStashController.Instance.Add(22001, 37, true);
            Assert.Equal(BaseStashController.FillStage.Full, buffet.FillStage);

            // With DisableLongTap set, a hold installs no tap handler. Clearing it lets the hold
            // install the placement handler used to move the buffet.
            buffet.DisableLongTap = true;
            Run("hold TileMap/" + buffet.name);
            Assert.Null(TouchController.Instance.TapHandler);
            buffet.DisableLongTap = false;
            Run("hold TileMap/" + buffet.name);
            Assert.IsType<PlacementTapController>(TouchController.Instance.TapHandler);
        }

        [Fact]
        public void DividerClearsItsGroundAndShadow()
        {
            TestGame.Start(TestGame.Save("Placement.json"));
            var divider = TestGame.MapObject("divider_1");
            // Reads private Material fields declared on MapObjectController by reflection. A
            // renamed field makes GetField return null, and the test then throws.
            Material Field(string name) => (Material)typeof(MapObjectController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(divider);
            Assert.Equal(Color.clear, Field("materialTile").color);
            Assert.Equal(Color.clear, Field("materialShadow").color);
        }

        [Fact]
        public void DraggingOverRipeSubplotsCollectsEachUnlockedOneOnceAndCloses()
        {
            TestGame.Start(TestGame.Save("Placement.json"));
            var plot = (IngredientPlotController)TestGame.MapObject("plot_1");
            Run("tap TileMap/" + plot.name);
            int collected = 0;
            Object.FindObjectOfType<PlotCollectMenu>().IngredientCollected += _ => collected++;

            // Dragging the collect cell over 2, 7 takes nothing. Over 2, 6 it gives one 21001 and
            // fires IngredientCollected once, even when dragged twice, and the drag handler is
            // gone after that first collection. Over 3, 6 it still gives a second one, subplot 2
            // keeps its product, and a second later the menu has closed.
            Run("drag " + Plot + "/Cell " + Tile(2, 7));
            Assert.Equal(0, StashController.Instance.GetAmount(21001));
            Run("drag " + Plot + "/Cell " + Tile(2, 6));
            Run("drag " + Plot + "/Cell " + Tile(2, 6));
            Assert.Equal(1, StashController.Instance.GetAmount(21001));
            Assert.Equal(1, collected);
            Assert.Null(GameObject.Find("/" + Plot + "/DragHandler"));
            Run("drag " + Plot + "/Cell " + Tile(3, 6));
            Assert.Equal(2, StashController.Instance.GetAmount(21001));
            Assert.NotNull(plot.GetSubplotData()[2].Product);

            Run("wait 1");
            Assert.Null(GameObject.Find("/" + Plot));
        }

        [Fact]
        public void CollectCellFadesBackOnRelease()
        {
            TestGame.Start(TestGame.Save("Placement.json"));
            Run("tap TileMap/" + TestGame.MapObject("plot_1").name);
            var cell = GameObject.Find("/" + Plot + "/Cell");
            cell.GetComponent<CanvasGroup>().alpha = 0f;
            // Sends a pointer-up straight through the EventSystem after the cell was forced
            // invisible. Half a second later its alpha is back at 1.
            ExecuteEvents.Execute(cell, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            Run("wait 0.5");
            Assert.Equal(1f, cell.GetComponent<CanvasGroup>().alpha);
        }
    }
}
