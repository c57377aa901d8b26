using Xunit;

namespace Tests
{
    [Collection("Scene")]
    public class StartTests
    {
        [Fact]
        public void TheSceneOpensAtTheMenuWithItsButtons()
        {
            _ = Play.Scene;

            var screen = Play.FirstScreen;

            Assert.StartsWith("== Menu ==", screen);
            Assert.Contains("[Continue]", screen);
            Assert.Contains("[NewGame] New game", screen);
            Assert.Contains("[Settings]", screen);
            Assert.Contains("> music: MenuMusic", screen);
        }
    }
}
