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
            Assert.Same(GameController.Instance.Parameters, ApplicationController.Instance.Parameters);
            string shown = Player.Program.Run("show Scene");
            Assert.Contains("  MenuCanvas", shown);
            Assert.Contains("      HUD", shown);
            Assert.Contains("  Game", shown);
        }
    }
}
