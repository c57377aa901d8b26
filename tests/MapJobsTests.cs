/*
 * Plays scripted sessions on the map, the game shop button and the loading screen, checking each
 * screen in the transcript. Which locations, zones and shops open depends on the cleared locations
 * stored in the saves.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The map, the game shop button, the loading screen
    /// </summary>
    public class MapJobsTests
    {
        [Fact]
        public void TheMapUnlocksWhatIsClearedPagesZonesAndEnters()
        {
            var saves = Play.Hero("ClearedLocations=" + Play.Cleared("Village.3"), "LastLocation=\"Village.3\"");
            var output = Play.Host(saves, "click Continue", "click NextZone", "click RoyalForest.2", "click PreviousZone", "click VillageShop", "click Enter", "click Back",
                "click Village.3", "click Enter");
            // The map right after Continue shows the Village zone with the last location selected.
            var map = Play.After(output, "click Continue");

            Assert.Contains("ZoneName: Village", map);
            Assert.Contains("[Village.3] (path from Village.2) (selected)", map);
            Assert.Contains("[VillageShop] (path from Village.2)\n", map);
            Assert.Contains("[NextZone] >\n", map);
            Assert.Contains("ZoneName: Royal Forest", Play.After(output, "click NextZone"));
            Assert.Contains("[RoyalForest.1] (path from PreviousZone)\n", Play.After(output, "click NextZone"));
            // RoyalForest.2 is not reached yet, so clicking it is refused.
            Assert.Contains("RoyalForest.2 is disabled", output);
            Assert.Contains("ZoneName: Village", Play.After(output, "click PreviousZone"));
            Assert.Contains("ShopName: Village Shop", Play.After(output, "click Enter"));
            Assert.Contains("== Loading ==", Play.Last(output));
            // Entering the shop stores it as the last location in the saved profile.
            Assert.Contains("\"LastLocation\":\"VillageShop\"", Play.Pref(saves, "Profile.1"));
        }

        /// <summary>
        /// Each row clears a location and names the shop the button should open. With only
        /// Village.1 cleared, the button is disabled.
        /// </summary>
        [Theory]
        [InlineData("Village.1", null)]
        [InlineData("Village.2", "Village Shop")]
        [InlineData("RoyalForest.3", "Hunters' Lodge")]
        [InlineData("DarkForest.1", "Kobold Market")]
        public void TheGameShopButtonOpensTheBestShopReached(string cleared, string shop)
        {
            var output = Play.Host(Play.Hero("ClearedLocations=" + Play.Cleared(cleared)), "click Continue", "click GameShop");

            Assert.Contains(shop == null ? "GameShop is disabled" : "ShopName: " + shop, Play.Last(output));
        }

        [Fact]
        public void LoadingShowsTheZoneTipFillsTheProgressThenStartsTheBattle()
        {
            // A new game is entered at once. First come the tip, stopped music and no Start
            // button, then a partial progress after 1.5 seconds, then Start after 4 more, and
            // finally the battle with its music.
            var output = Play.Host(Play.NewSaves(), "click NewGame", "click Start", "click Enter", "wait 1.5", "wait 4", "click Start");
            var loading = Play.After(output, "click Enter");

            Assert.Contains("TipName: Village", loading);
            Assert.Contains("Text: Rats, crows and bandits", loading);
            Assert.Contains("> music stopped", loading);
            Assert.DoesNotContain("[Start]", loading);
            // Two digits from 10 to 99 percent, so the bar is only partly full.
            Assert.Matches("Progress: [1-9][0-9]%", Play.After(output, "wait 1.5"));
            Assert.Contains("[Start]", Play.After(output, "wait 4"));
            Assert.Contains("== Battle ==", Play.Last(output));
            Assert.Contains("enemy ", Play.Last(output));
            Assert.Contains("> music: BattleMusic", Play.Last(output));
        }
    }
}
