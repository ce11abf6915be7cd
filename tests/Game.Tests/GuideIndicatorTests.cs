/*
 * Tests the guide markers on the Reactions canvas and the quest guide help. Markers are read from
 * the text of a show command on that canvas. Counts of the player's actions are kept in
 * PlayerPrefs under a prefix plus [type|target id|target info]; for example, a BuyItem objective
 * with target id 0 and info ApplianceProfile is stored as QG_[BuyItem|0|ApplianceProfile]. Restart
 * resets the app, so a test can check which counts survive it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GuideIndicatorTests
    {
        const string Reactions = "Scene/MenuCanvas/Reactions";

        static string Markers() => Player.Program.Run("show " + Reactions);

        static void Restart()
        {
            ApplicationController.Instance.ResetApp();
            // One second of engine time lets the reset game load and rebuild its markers before
            // they are read.
            Engine.Run(1f);
        }

        /// <summary>
        /// Builds a fresh objective of quantity 1 each time. Its type, target id and target info
        /// choose the guide and, through Update, the stored count.
        /// </summary>
        static QuestObjective Objective(string type, string targetInfo, int targetId = 0) =>
            new QuestObjective(1, 0, new ObjectiveProfile { quantity = 1, targetId = targetId, targetInfo = targetInfo, type = type });

        static QuestGuideData Guide(QuestObjective objective) =>
            QuestController.Instance.GuideManager.GetGuideDataForObjective(objective);

        [Fact]
        public void AvatarItemMarkerShowsAtItsLevelAndTappingTheItemEndsItForGood()
        {
            TestGame.Start(TestGame.Save("GuideIndicators.json"));
            EventManager.EventBus.Publish(SavegameLoaded.Instance);
            // Once the save is loaded, exactly one marker line appears for the avatar item.
            Assert.Single(Markers().Split('\n'), l => l.Contains("GI_AvatarItem(Clone) sprite=GuideIndicators/AvatarItem"));

            Player.Program.Run("tap TileMap/storage_AvatarItem_avatar_1");
            Assert.DoesNotContain("GuideIndicator", Markers());
            // Tapping item 15001 hides its marker and stores a count of 1, which keeps the marker
            // away after the restart.
            Assert.Equal(1, PlayerPrefs.GetInt("GIND_[MapObjectTapped|15001|]"));
            Engine.Run(1f);

            Restart();
            Assert.DoesNotContain("GuideIndicator", Markers());
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void TappingTheAvatarMarkerTapsTheItem()
        {
            TestGame.Start(TestGame.Save("GuideIndicators.json"));
            // Tapping the marker's Root passes the tap to its map object, giving the same count as
            // tapping the item itself.
            Player.Program.Run("tap " + Reactions + "/GuideIndicator(Clone)/Root");
            Assert.DoesNotContain("GuideIndicator", Markers());
            Assert.Equal(1, PlayerPrefs.GetInt("GIND_[MapObjectTapped|15001|]"));
        }

        [Fact]
        public void CollectedOrSkippedIngredientShowsAnUntappableStashMarkerUntilTheStashIsTapped()
        {
            TestGame.Start(TestGame.Save("GuideIndicators.json"));
            Player.Program.Run("tap TileMap/productiontree_tomato_tree_1");
            // Collecting from the tree counts one IngredientCollected and shows a stash marker.
            Assert.Equal(1, PlayerPrefs.GetInt("GIND_[IngredientCollected|0|]"));
            Assert.Contains("GI_StashChanged", Markers());
            // The stash marker is the second child of Reactions. Its Root does not block raycasts,
            // so taps pass through it.
            var stashMarker = GameObject.Find("/" + Reactions).transform.GetChild(1);
            Assert.False(stashMarker.GetComponent<ObjectMap>().Get<CanvasGroup>("Root").blocksRaycasts);

            var tree = (ProductionTreeController)TestGame.MapObject("tree_1");
            tree.AddToProduction(tree.GrownProduct);
            // Skipping the last queued production counts as a second collection, which raises the
            // stored count to 2.
            tree.SkipProduction(tree.State.ProductionQueue.Count - 1, 0);
            Assert.Equal(2, PlayerPrefs.GetInt("GIND_[IngredientCollected|0|]"));

            Player.Program.Run("tap TileMap/stash_shelves_stash_1");
            Assert.DoesNotContain("GI_StashChanged", Markers());
            Assert.Empty(TestGame.Problems);
        }

        [Fact]
        public void VisitHidesEveryMarker()
        {
            TestGame.Start(TestGame.Save("GuideIndicators.json"));
            Assert.Contains("GuideIndicator", Markers());
            GameServer.Server.Instance.FriendsFolderPath = TestGame.Save("Friends");
            // Visiting a friend's save from that folder hides every marker.
            Player.Program.Visit("ana");
            Assert.DoesNotContain("GuideIndicator", Markers());
        }

        [Fact]
        public void ClearEventDataForgetsTheCounts()
        {
            TestGame.Start(TestGame.Save("GuideIndicators.json"));
            Player.Program.Run("tap TileMap/storage_AvatarItem_avatar_1");
            // ClearEventData deletes the stored key, so the marker is back after a restart.
            GameController.Instance.GuideIndicators.ClearEventData();
            Assert.False(PlayerPrefs.HasKey("GIND_[MapObjectTapped|15001|]"));
            Restart();
            Assert.Contains("GI_AvatarItem", Markers());
        }

        [Fact]
        public void ApplianceHelpEndsAfterTwoCompletedObjectivesAlsoAfterARestart()
        {
            TestGame.Start(TestGame.Save("GuideIndicators.json"));
            Assert.NotNull(Guide(Objective("BuyItem", "ApplianceProfile")));

            // Each Update with appliance 11001 completes a quantity-1 objective. Help still shows
            // after one completion, including for an objective that names the appliance by id.
            Objective("BuyItem", "ApplianceProfile").Update(11001);
            Assert.NotNull(Guide(Objective("BuyItem", "ApplianceProfile")));
            Assert.NotNull(Guide(Objective("BuyItem", null, 11001)));

            // The second completion ends the help. The count of 2 is kept across a restart until
            // ClearEventData removes it.
            Objective("BuyItem", "ApplianceProfile").Update(11001);
            Assert.Null(Guide(Objective("BuyItem", "ApplianceProfile")));
            Assert.Equal(2, PlayerPrefs.GetInt("QG_[BuyItem|0|ApplianceProfile]"));

            Restart();
            Assert.Null(Guide(Objective("BuyItem", "ApplianceProfile")));

            QuestController.Instance.GuideManager.ClearEventData();
            Restart();
            Assert.NotNull(Guide(Objective("BuyItem", "ApplianceProfile")));
        }

        [Fact]
        public void SkippedTableSetObjectiveUsesUpItsOneHelp()
        {
            TestGame.Start(TestGame.Save("GuideIndicators.json"));
            var tableSet = Objective("BuyItem", "TableSet");
            Assert.NotNull(Guide(tableSet));
            // Skipping a TableSet objective uses up its help, while appliance help is left as it
            // was.
            EventManager.EventBus.Publish(new QuestObjectiveSkipped(tableSet));
            Assert.Null(Guide(Objective("BuyItem", "TableSet")));
            Assert.NotNull(Guide(Objective("BuyItem", "ApplianceProfile")));
        }

        [Fact]
        public void ProductionTreeHelpOnlyForATreeOutsideLockedAreas()
        {
            TestGame.Start(TestGame.Save("GuideIndicators.json"));
            // Tree 21001 gets help and tree 21002 does not. In a save where tree 21001 stands in a
            // locked area, it gets none.
            Assert.NotNull(Guide(Objective("IngredientCollected", null, 21001)));
            Assert.Null(Guide(Objective("IngredientCollected", null, 21002)));

            TestGame.Start(TestGame.Save("TreeInLockedArea.json"));
            Assert.Null(Guide(Objective("IngredientCollected", null, 21001)));
        }
    }
}
