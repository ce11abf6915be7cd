/*
 * Checks smaller game parts one at a time. These are the shipped character dialogue animation
 * sets, piecewise interpolation from JSON points, the 3D menu tap handler, the walking animator
 * state, animation event forwarding, directional lights turning as the camera pans, and canvas
 * scaling with tile-sized rects. Most tests start the game without a save and build the objects
 * they need in code; the light test loads Sample.json.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class RemainingPartsTests
    {
        /// <summary>
        /// Records the name of each pointer callback the handler passes on, in call order.
        /// </summary>
        class TestMenu3D : Base3DMenu
        {
            public List<string> Calls = new List<string>();
            public override void OnPointerDown(PointerEventData data) => Calls.Add("down");
            public override void OnPointerUp(PointerEventData data) => Calls.Add("up");
            public override void OnDrag(PointerEventData data) => Calls.Add("drag");
            public override void OnTap(PointerEventData data) => Calls.Add("tap");
            public override void OnLongTap() => Calls.Add("long");
        }

        /// <summary>
        /// Gives the signed change of the y angle in degrees, wrapped to the range from -180 up to
        /// just under 180. With before at 350 and after at 10, (10 - 350 + 540) % 360 - 180 gives
        /// 20. The sum before % always stays positive.
        /// </summary>
        static float Turn(float before, Transform t) => (t.localEulerAngles.y - before + 540f) % 360f - 180f;

        [Fact]
        public void ShippedAnimationSetsListEachCharactersTracksInOrder()
        {
            TestGame.Start();
            var sets = CharacterDialogueAnimationLoader.LoadCharacterDialogueAnimationsFromJSON();
            var chef = sets.Single(s => s.CharacterName == "Chef");
            // Tracks keep file order: Talk plays talk_start, then the talk loop.
            Assert.Equal(new[] { "[talk_start]", "[talk loop]" }, chef.AnimationSets["Talk"].Select(t => t.ToString()));
            Assert.Equal(new[] { "[jump]", "[idle loop]" }, chef.AnimationSets["Happy"].Select(t => t.ToString()));
            Assert.Contains(sets, s => s.CharacterName == "Guest");
        }

        /// <summary>
        /// Halfway between 0 and 10 gives 50, and the top key gives its own value. Below the lowest
        /// key the value holds at 0. Keys listed out of order still work: 7.5, between 5→20 and
        /// 10→30, gives 25. A single point returns its value.
        /// </summary>
        [Theory]
        [InlineData("{\"0\":0,\"10\":100}", 5f, 50f)]
        [InlineData("{\"0\":0,\"10\":100}", 10f, 100f)]
        [InlineData("{\"0\":0,\"10\":100}", -5f, 0f)]
        [InlineData("{\"10\":30,\"0\":10,\"5\":20}", 7.5f, 25f)]
        [InlineData("{\"3\":7}", 3f, 7f)]
        public void InterpolatedPointsInterpolatesAndHoldsTheEnds(string json, float input, float expected)
        {
            var points = new InterpolatedPoints();
            points.LoadFromJson(new JSONObject(json));
            Assert.Equal(expected, points.GetValue(input), 3);
        }

        [Fact]
        public void ThreeDMenuTapHandlerPassesPointerTapsAndLongTapsToItsMenu()
        {
            TestGame.Start();
            var menu = new GameObject("Menu3D").AddComponent<TestMenu3D>();
            var handler = new ThreeDMenuTapHandler(menu);
            var data = new PointerEventData(EventSystem.current);

            handler.OnPointerDown(data);
            handler.OnDrag(data);
            handler.OnBeginDrag(data);
            handler.OnEndDrag(data);
            // After the drag calls, the event data is marked used. Begin drag and end drag add
            // nothing to the menu's list.
            Assert.True(data.used);
            handler.OnPointerUp(data);
            handler.OnTap(data);
            handler.OnLongTap();
            Assert.Equal(new[] { "down", "drag", "up", "tap", "long" }, menu.Calls);
        }

        [Fact]
        public void WalkingStateStartsTheCharacterShortlyAfterEnteringAndStopsItAtItsDestination()
        {
            TestGame.Start();
            var character = new GameObject("Walker");
            var animator = character.AddComponent<Animator>();
            var controller = character.AddComponent<CharacterController>();
            // WalkTo followed by StopMoving leaves a destination set while the character stands
            // still.
            controller.WalkTo(Vector3.right);
            controller.StopMoving();
            var state = ScriptableObject.CreateInstance<CharacterStartedWalking>();

            // Entering the state does not start walking at once. 0.15 seconds later the character
            // moves and IsWalking is set.
            state.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
            Assert.False(controller.IsMoving);
            Engine.Run(0.15f);
            Assert.True(controller.IsMoving);
            Assert.True(animator.GetBool("IsWalking"));
            // Placing the character at its destination and then updating the state stops it.
            character.transform.position = Vector3.right;
            state.OnStateUpdate(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
            Assert.False(controller.IsMoving);
        }

        [Fact]
        public void TransmitterSendsEventsToItsReceiverAndItsObservable()
        {
            TestGame.Start();
            var receiver = new GameObject("Receiver").AddComponent<AnimationFeedbackReceiver>();
            var transmitter = new GameObject("Transmitter").AddComponent<AnimationFeedbackTransmitter>();
            transmitter.Receiver = receiver;
            var fired = new List<object>();
            var observed = new List<AnimationEventData>();
            receiver.OnAnimationEventFired += (sender, arg) => fired.Add(arg);
            receiver.OnAnimationEventFiredAsObservable().Subscribe(observed.Add);

            // Each fire method passes its argument, null for the empty one, to the C# event and to
            // the observable in the same order. The transmitter's GameObject is the sender.
            transmitter.FireEventInt(3);
            transmitter.FireEventString("done");
            transmitter.FireEmptyEvent();

            Assert.Equal(new object[] { 3, "done", null }, fired);
            Assert.Equal(fired, observed.Select(e => e.Argument));
            Assert.All(observed, e => Assert.Same(transmitter.gameObject, e.Sender));
        }

        [Fact]
        public void LightsTurnEachByItsScaleWhenTheCameraPansSideways()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            var light1 = GameObject.Find("Directional light 1").transform;
            var light2 = GameObject.Find("Directional light 2").transform;
            float before1 = light1.localEulerAngles.y, before2 = light2.localEulerAngles.y;
            var pivot = CameraController.Instance.transform;

            // Pans the pivot 3 units along negative x over 0.3 seconds, then runs 0.5 seconds so
            // the move completes.
            CameraController.Instance.MoveCameraPivotToPosition(pivot.position - new Vector3(3f, 0f, 0f), 0.3f);
            Engine.Run(0.5f);

            float turned1 = Turn(before1, light1);
            float turned2 = Turn(before2, light2);
            Assert.True(turned1 > 0.5f);
            // Light 1 turns more than half a degree, and three times as far as light 2, to two
            // decimals.
            Assert.Equal(3f, turned1 / turned2, 2);
        }

        [Fact]
        public void CanvasScaleAndTileSizedRectsFollowTheirUnits()
        {
            TestGame.Start();
            // At a 2400 by 1080 canvas, a new AdjustToCanvasScale gets a scale of 1.125.
            GameObject.Find("MenuCanvas").GetComponent<RectTransform>().sizeDelta = new Vector2(2400, 1080);
            var scaled = new GameObject("Scaled").AddComponent<AdjustToCanvasScale>();
            Assert.Equal(1.125f, scaled.transform.localScale.x, 3);

            var main = new GameObject("Main");
            main.AddComponent<RectTransform>();
            var resizer = new GameObject("ExpandArea").AddComponent<ExpandAreaResizer>();
            resizer.gameObject.AddComponent<ObjectMap>().SetObject("Main", main);
            // Sets the private tile size to 64, so 5 by 2 tiles give 320 by 128.
            typeof(ExpandAreaResizer).GetField("TileUnitSize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(resizer, 64);
            resizer.SetWidth(5);
            resizer.SetHeight(2);
            Assert.Equal(new Vector2(320, 128), resizer.GetComponent<ObjectMap>().Get<RectTransform>("Main").sizeDelta);
        }
    }
}
