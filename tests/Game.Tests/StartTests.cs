using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartMakesGameController()
        {
            TestGame.Start();
            Assert.NotNull(ApplicationController.Instance);
            Assert.NotNull(GameController.Instance);
            Assert.Same(GameController.Instance.Parameters, ApplicationController.Instance.Parameters);
        }
    }
}
