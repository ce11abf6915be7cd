/*
 * Checks that starting builds the application and game controllers with a shared scene, and that
 * ResetApp rebuilds the game and reloads the save.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartMakesGameControllerAndShowListsTheScene()
        {
            TestGame.Start();
            Assert.NotNull(ApplicationController.Instance);
            Assert.NotNull(GameController.Instance);
            // Both controllers hold the same Parameters instance.
            Assert.Same(GameController.Instance.Parameters, ApplicationController.Instance.Parameters);
            string shown = Player.Program.Run("show Scene");
            Assert.Contains("  MenuCanvas", shown);
            // "show" indents two spaces per depth, so the HUD inside HUD inside MenuCanvas sits
            // six spaces in.
            Assert.Contains("      HUD", shown);
            Assert.Contains("  Game", shown);
        }

        [Fact]
        public void ResetAppMakesTheGameAgain()
        {
            TestGame.Start(TestGame.Save("Sample.json"));
            var before = GameController.Instance;
            ApplicationController.Instance.ResetApp();
            Engine.Run(1f);
            Assert.NotSame(before, GameController.Instance);
            // Exactly one Scene root and one TileMap root remain, so the reset left no old copies
            // beside the new ones.
            Assert.Single(Engine.RootObjects, g => g.name == "Scene");
            Assert.Single(Engine.RootObjects, g => g.name == "TileMap");
            Assert.True(GameController.Instance.IsSavegameLoaded);
            Assert.NotNull(TestGame.MapObject("oven_1"));
            Assert.Empty(TestGame.Problems);
        }
    }
}
