using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 1-6: new game, continue, load hero, saves, settings, navigation
    /// </summary>
    public class MenuJobsTests
    {
        [Fact]
        public void NewGameSavesThePickedHeroAndOpensTheMap()
        {
            var saves = Play.NewSaves();
            var output = Play.Host(saves, "click NewGame", "click BookWorm", "click Start", "click OakStump", "click Start");

            Assert.Contains("Start is disabled", Play.After(output, "click Start"));
            Assert.Contains("[OakStump] (selected) wears JunoGloves, PeasantClothing, WoodcutterPoleaxe", Play.After(output, "click OakStump"));
            Assert.Contains("== Map ==", Play.Last(output));
            Assert.Equal("1", Play.Pref(saves, "Profiles"));
            Assert.Contains("\"HeroId\":2", Play.Pref(saves, "Profile.1"));
            Assert.Contains("FamilyPoleaxe", Play.Pref(saves, "Profile.1"));
        }
    }
}
