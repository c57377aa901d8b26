/*
 * Plays scripted sessions on saved heroes and checks the text transcript for the dialogs met in
 * battle. A strong level 25 hero is built for each location. The same saves are reused across
 * runs, so what one run stores, such as the Bum's reward, is what the next run sees.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Dialogs, and the Bum's request
    /// </summary>
    public class DialogJobsTests
    {
        /// <summary>
        /// Builds saves for a level 25 hero with high Constitution and Strength, wearing a
        /// Claymore, plate armor and gloves. The hero is placed at the given location and zone,
        /// with the given location cleared.
        /// </summary>
        private static string Strong(string location, int zone, string cleared)
        {
            return Play.Hero("Level=25", "Characteristics={\"Constitution\":200,\"Concentration\":10,\"Strength\":150,\"Dexterity\":30,\"Intelligence\":5}",
                "Equipped=" + Play.Items("Claymore", "PlateArmor", "JunoGloves"), "LastLocation=\"" + location + "\"", "LastZone=" + zone, "ClearedLocations=" + Play.Cleared(cleared));
        }

        [Fact]
        public void DialogsBeforeTheBossResumeTheBattleAndAfterItCompleteIt()
        {
            var output = Play.Host(Strong("Village.3", 0, "RoyalForest.1"), Play.Battle(12, 5, "click Next", "click Next", "click Next", "click End"));
            // Takes everything from the dialog screen on, so the checks skip what came before it.
            var dialog = output.Substring(output.IndexOf("== Dialog =="));

            Assert.Contains("BanditChief stands at (300, -325)", dialog);
            Assert.Contains("Message: So you are the one who chased my boys out of the fields. Brave, for a farmer. (over BanditChief)", dialog);
            Assert.Contains("Message: Gladly. (over Hero)\n  [End]", output.Substring(output.LastIndexOf("$ click Next")));
            // After the boss dialog the battle resumes: the BanditChief is at full health and the
            // hero has between 1900 and 1999 of 2000 health.
            Assert.Contains("enemy BanditChief (level 4): health 3110/3110", Play.Last(output));
            Assert.Matches(@"hero: health 19\d\d/2000", Play.Last(output));

            output = Play.Host(Strong("DarkForest.5", 3, "DarkForest.4"), Play.Battle(34, 5, "click Next", "click Next", "click Next", "click Next", "click End", "click Inventory"));

            Assert.Contains("Message: You defeated the Dark Lord! The forest is free at last. (over Ariel)", output);
            Assert.Contains("Message: Thank you, Ariel. I will wear it with honour. (over Hero)\n  [End]", output);
            // Ending the dialog after the Dark Lord completes the location, and the map shows the
            // path to the UberShop, yet no location-completed sound is played.
            Assert.Contains("[UberShop] (path from DarkForest.5)\n", Play.After(output, "click End"));
            Assert.DoesNotContain("> sound: LocationCompleted", output);
            // The reward ring and 100 gold reach the bag.
            Assert.Contains("[PlayerBag/ArielRing]", Play.Last(output));
            Assert.Contains("[PlayerBag/Gold] x100\n", Play.Last(output));
        }

        [Fact]
        public void TheBumGivesHisRingOnceToWhoRatesTheGame()
        {
            var saves = Strong("RoyalForest.2", 1, "RoyalForest.1");
            var talk = new[] { "click Next", "click Next", "click Next" };
            var output = Play.Host(saves, Play.Battle(16, 5, talk.Concat(new[] { "click No", "click End" }).ToArray()));

            // The Bum asks a Yes or No question, and refusing lets the battle go on with a Tusker.
            Assert.Contains("[Yes]\n  [No]", output.Substring(output.LastIndexOf("$ click Next")));
            Assert.Contains("Message: Pity. Well, good luck", Play.After(output, "click No"));
            Assert.Contains("enemy Tusker", Play.Last(output));

            output = Play.Host(saves, Play.Battle(16, 5, talk.Concat(new[] { "click Yes", "pause 5", "click End", "click Pause", "click Leave" }).ToArray()));

            // Saying yes opens the store page. After a pause the ring is given, and the profile
            // keeps both the ring and a Feedback tag.
            Assert.Contains("> url: https://play.google.com/store/apps/details?id=YOUR_APP_ID", Play.After(output, "click Yes"));
            Assert.Contains("Message: Thank you, friend! Here, take my old Traveler's Ring.", Play.After(output, "pause 5"));
            Assert.Contains("TravelerRing", Play.Pref(saves, "Profile.1"));
            Assert.Contains("\"Tags\":[\"Feedback\"]", Play.Pref(saves, "Profile.1"));

            // A third run on the same saves, which now hold the reward, gets nothing more.
            output = Play.Host(saves, Play.Battle(16, 5, talk.Concat(new[] { "click Yes", "pause 5" }).ToArray()));

            Assert.Contains("Message: I have nothing more to give you", Play.Last(output));
        }
    }
}
