/*
 * Runs the game on prepared saves with scripted commands and checks its text output and saved
 * prefs for two features. Watching an ad shows a reward popup, disables the Ads button for a
 * countdown and stores AdsTime in profile 1. The simulator plays a set of locations, logs results,
 * ends on the map and keeps its progress in Profile.9990.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The ads bonus, and the simulator
    /// </summary>
    public class AdsSimulatorJobsTests
    {
        [Fact]
        public void AnAdGrantsABonusThenTheButtonWaits()
        {
            var saves = Play.Hero();
            var output = Play.Host(saves, "click Continue", "click Ads", "click OK", "click Ads");

            Assert.Contains("[Ads] Get a bonus\n", Play.After(output, "click Continue"));
            Assert.Contains("> ads: shown", Play.After(output, "click Ads"));
            Assert.Matches(@"== AdsReward ==\n  Description: \+50% (gold|experience) in the next battle!\n  \[OK\]", Play.After(output, "click Ads"));
            // A countdown of 09:5 plus a digit means just under ten minutes remain, so it has only
            // just started.
            Assert.Matches(@"\[Ads\] Bonus in 09:5\d \(disabled\)", Play.After(output, "click OK"));
            Assert.Contains("Ads is disabled", Play.Last(output));

            // AdsTime is read as a tick count; NumberStyles.Float lets long.Parse accept exponent
            // forms, and a missing field leaves an empty group that makes the parse throw.
            var time = new DateTime(long.Parse(Regex.Match(Play.Pref(saves, "Profile.1"), "\"AdsTime\":([0-9.E+]+)").Groups[1].Value, System.Globalization.NumberStyles.Float), DateTimeKind.Utc);

            Assert.InRange((DateTime.UtcNow - time).TotalMinutes, 0, 1);
        }

        [Fact]
        public void TheSimulatorPlaysTheLocationsOnItsOwnSave()
        {
            var saves = Play.NewSaves();
            var output = Play.Host(saves, "click Simulate");

            foreach (var location in new[] { "Village.1", "Village.2", "Village.3", "RoyalForest.1", "RoyalForest.6", "Swamp.1", "Swamp.5" })
            {
                Assert.Matches("> log: Уровень " + location + " (НЕ )?пройден с \\d+ попытки", output);
            }

            Assert.Contains("> log: Герой купил ", output);
            Assert.Matches(@"> log: Taps=\d+", output);
            Assert.Contains("== Map ==", Play.Last(output));
            Assert.Contains("\"ClearedLocations\":[\"Village.1\"", Play.Pref(saves, "Profile.9990"));
            Assert.DoesNotContain("\"Profiles\"", File.ReadAllText(Path.Combine(saves, "PlayerPrefs.json")));
        }
    }
}
