/*
 * Drives the order board flow through Player script commands on the Orders.json and
 * OrdersArriving.json saves. It opens the order menu and reads its slots and sidebar, serves by
 * tapping Go or by dragging the servings indicator onto a customer, and moves the board while the
 * waiter heads for it. Each test calls TestGame.Start first, and the later lookups of scene
 * objects and controller singletons rely on that. Scene objects are reached by absolute hierarchy
 * paths, so renaming a node in the menu or HUD breaks these tests. Several tests end by checking
 * that no exception was recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// These hierarchy paths have no leading slash. Run commands take them as they are, and
        /// lookups through GameObject.Find add the slash.
        /// </summary>
        const string Menu = "Scene/MenuCanvas/Popups/OrderMenu";
        const string Board = "TileMap/iorder_board_board_1";
        const string Servings = "Scene/MenuCanvas/HUD/HUD/ServingsIndicator";

        /// <summary>
        /// Runs each script line in order and drops what Player.Program.Run returns. Tests that
        /// need the output call it directly.
        /// </summary>
        static void Run(params string[] lines) { foreach (var line in lines) Player.Program.Run(line); }
        /// <summary>
        /// The added slash makes GameObject.Find match from the scene root. A missing object gives
        /// null, and the GetComponent call then throws.
        /// </summary>
        static string Text(string path) => GameObject.Find("/" + path).GetComponent<Text>().text;
        /// <summary>
        /// Only recorded problems that start with "Exception" fail these checks. Other problems are
        /// ignored.
        /// </summary>
        static bool Exceptions() => TestGame.Problems.Any(p => p.StartsWith("Exception"));

        [Fact]
        public void OrderMenuListsOrdersShowsTheSecondAndServeMovesTheCamera()
        {
            TestGame.Start(TestGame.Save("Orders.json"));
            Run("tap " + Board);
            // Lists the direct children of OrdersList in hierarchy order, so index 0 is the first
            // slot. The nine slots include empty ones, such as the third.
            var slots = GameObject.Find("/" + Menu + "/OrdersList").transform.Cast<Transform>().ToList();
            Assert.Equal(9, slots.Count);
            Assert.True(slots[0].GetComponent<Toggle>().isOn);
            Assert.Equal("20", slots[0].Find("Coin/CoinLabel").GetComponent<Text>().text);
            Assert.True(slots[2].Find("EmptySlot").gameObject.activeSelf);

            // The [1] suffix picks the second of the same-named cloned slots, which the sidebar
            // below then describes.
            Run("tap " + Menu + "/OrdersList/OrderMenuSlot(Clone)[1]");
            Assert.Equal("Characters/critic", GameObject.Find("/" + Menu + "/Sidebar/CustomerThumb").GetComponent<Image>().sprite.name);
            Assert.Equal("3/1", Text(Menu + "/Sidebar/Recipes/Recipe0/Amount"));
            Assert.Equal("1/2", Text(Menu + "/Sidebar/Recipes/Recipe1/Amount"));
            Assert.Null(GameObject.Find("/" + Menu + "/Sidebar/Recipes/Recipe1/Checkmark"));

            // The wait lets the camera finish moving before its position is compared with table_2.
            Run("tap " + Menu + "/Sidebar/ButtonGo", "wait 1");
            Assert.Equal(TestGame.MapObject("table_2").transform.position, CameraController.Instance.transform.position);
            Assert.False(MenuController.Instance.IsMenuActive("OrderMenu"));
            Assert.False(Exceptions());
        }

        [Fact]
        public void HoldingADishShowsItsTooltipUntilRelease()
        {
            TestGame.Start(TestGame.Save("Orders.json"));
            Run("tap " + Board, "tap " + Menu + "/OrdersList/OrderMenuSlot(Clone)[1]");
            // Run returns the text the command reports, and this hold takes a second path. The
            // output is expected to carry the tooltip's headline, and the tooltip is gone once the
            // hold is released.
            string held = Player.Program.Run("hold " + Menu + "/Sidebar/Recipes/Recipe1 Scene/MenuCanvas/Popups/Tooltip");
            Assert.Contains("HeadlineBack text=\"Pizza\"", held);
            Assert.Null(GameObject.Find("/Scene/MenuCanvas/Popups/Tooltip"));
        }

        [Fact]
        public void ReopeningAfterAServeListsTheOrdersLeft()
        {
            TestGame.Start(TestGame.Save("Orders.json"));
            // Selects the second order, closes the menu, serves by dragging the servings indicator
            // onto the customer at table 1, then reopens the board. The first slot's coin label
            // goes from 20 to 120.
            Run("tap " + Board, "tap " + Menu + "/OrdersList/OrderMenuSlot(Clone)[1]", "tap " + Menu + "/ButtonClose", "wait 1",
                "drag " + Servings + " TileMap/Customer_table_1_0", "tap " + Board);
            var slots = GameObject.Find("/" + Menu + "/OrdersList").transform.Cast<Transform>().ToList();
            Assert.Equal(9, slots.Count);
            Assert.Equal("120", slots[0].Find("Coin/CoinLabel").GetComponent<Text>().text);
            Assert.Equal("1/2", Text(Menu + "/Sidebar/Recipes/Recipe1/Amount"));
            Assert.False(Exceptions());
        }

        [Fact]
        public void AnArrivedCustomersOrderIsServedAtItsTable()
        {
            TestGame.Start(TestGame.Save("OrdersArriving.json"));
            // Five seconds let the arriving customer reach table 1 before the board is opened.
            Run("wait 5", "tap " + Board, "tap " + Menu + "/Sidebar/ButtonGo", "wait 1");
            Assert.Equal(TestGame.MapObject("table_1").transform.position, CameraController.Instance.transform.position);
            Assert.False(Exceptions());

            // A seat on its way with no order field loads like one whose order is null.
            var save = System.IO.Path.GetTempFileName();
            // The replaced text must match the save exactly, newline and indentation included, for
            // the order field to be removed.
            System.IO.File.WriteAllText(save, System.IO.File.ReadAllText(TestGame.Save("OrdersArriving.json"))
                .Replace("\"tipBonus\": 0,\n            \"order\": {\n              \"22001\": 1\n            }", "\"tipBonus\": 0"));
            TestGame.Start(save);
            Run("wait 5");
            Assert.NotNull(GameObject.Find("/TileMap/Customer_table_1_0"));
            Assert.False(Exceptions());
        }

        [Fact]
        public void DraggingAnOrderOntoACustomerServesItAndARefusedServeOrElsewherePutsItBackAlsoAfterAServe()
        {
            TestGame.Start(TestGame.Save("Orders.json"));
            int taps = 0;
            // The handler is added to a static event. The finally block removes it even when an
            // assertion fails, so later tests do not count taps.
            EventManager.ServingsIndicatorTap onTap = _ => taps++;
            EventManager.OnServingsIndicatorTap += onTap;
            try
            {
                var customer = GameObject.Find("/TileMap/Customer_table_1_0").GetComponent<CustomerController>();
                int soft = PlayerState.Instance.Resources.soft;

                // Dropping on bare TileMap serves nobody. The dish icon stays, the item keeps its
                // size, and the following tap raises the tap event once.
                Run("drag " + Servings + " TileMap", "tap " + Servings);
                Assert.NotNull(GameObject.Find("/" + Servings + "/Item/Icon"));
                Assert.Equal(new Vector2(143.8f, 172.3f), GameObject.Find("/" + Servings + "/Item").GetComponent<RectTransform>().sizeDelta);
                Assert.Equal(1, taps);
                Assert.Contains(customer.State.Order, OrdersController.Instance.Orders);

                // Table 2's customer refuses this order, so no coins are paid and the item returns
                // as before.
                Run("drag " + Servings + " TileMap/Customer_table_2_0");
                Assert.Equal(soft, PlayerState.Instance.Resources.soft);
                Assert.NotNull(GameObject.Find("/" + Servings + "/Item/Icon"));
                Assert.Equal(new Vector2(143.8f, 172.3f), GameObject.Find("/" + Servings + "/Item").GetComponent<RectTransform>().sizeDelta);

                // Serving the right customer removes the order and leaves 2 of 22001 in the food
                // stash. It also adds 20 and then 5 soft currency, 25 in all.
                Run("drag " + Servings + " TileMap/Customer_table_1_0");
                Assert.DoesNotContain(customer.State.Order, OrdersController.Instance.Orders);
                Assert.Equal(2, FoodStashController.Instance.GetAmount(22001));
                Assert.Equal(soft + 20 + 5, PlayerState.Instance.Resources.soft);
                Assert.Equal(TutorialEventType.TutorialCustomerOrderDragged, TutorialController.Instance.LastEvent);
                Assert.Null(GameObject.Find("/" + Servings + "/Item/Icon"));
                // After a serve, the indicator shows the next dish again and its recipe row is
                // fully opaque.
                Run("drag " + Servings + " TileMap");
                Assert.NotNull(GameObject.Find("/" + Servings + "/Item/Icon"));
                Assert.Equal(1f, GameObject.Find("/" + Servings + "/Recipe0").GetComponent<CanvasGroup>().alpha);
            }
            finally { EventManager.OnServingsIndicatorTap -= onTap; }
        }

        [Fact]
        public void MovingTheBoardStopsTheWaiterWhoWalksToItAfterwards()
        {
            TestGame.Start(TestGame.Save("Orders.json"));
            // Holding the board puts it in edit, which the waiter reports. Tapping it ends the
            // edit, and five seconds later the waiter stands at board_1.
            Run("hold " + Board);
            Assert.True(TribeController.Instance.Waiter.IsOrderItemInEdit);
            Run("tap " + Board, "wait 5");
            Assert.False(TribeController.Instance.Waiter.IsOrderItemInEdit);
            Assert.Equal(TestGame.MapObject("board_1").transform.position, TribeController.Instance.Waiter.transform.position);
        }
    }
}
