using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TheSceneOpensAtTheMenuWithItsButtons()
        {
            var screen = Play.Scene.Run("screen");

            Assert.StartsWith("== Menu ==", screen);
            Assert.Contains("[Continue]", screen);
            Assert.Contains("[NewGame] New game", screen);
            Assert.Contains("[Settings]", screen);
            Assert.Contains("> music: MenuMusic", screen);
        }
    }
}
