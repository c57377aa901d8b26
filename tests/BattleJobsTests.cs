/*
 * Each test builds a save with the Play helpers, runs a list of commands against it and asserts on
 * the text output and on the saved Profile.1 pref. Together they cover location waves and their
 * order, hits, misses and health, experience, level ups and drops, belt potions, pausing, death
 * and leaving a battle, and poison from a weapon.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The battle
    /// </summary>
    public class BattleJobsTests
    {
        [Fact]
        public void TapsFightTheWavesOfTheLocationUntilItIsCleared()
        {
            var saves = Play.Hero();
            var output = Play.Host(saves, Play.Battle(30, 10, "click Continue"));
            var enemies = Regex.Matches(output, @"enemy (\w+) \(level").Select(i => i.Groups[1].Value).ToList();
            // Consecutive repeats collapse into one wave, so RatKing, RatKing, Chest gives
            // RatKing, Chest; two waves of the same enemy in a row would count as one.
            var waves = enemies.Where((enemy, i) => i == 0 || enemies[i - 1] != enemy).ToList();

            Assert.Equal(10, waves.Count);
            Assert.Equal(new[] { "RatKing", "Chest" }, waves.Skip(8));
            Assert.Contains("popup MISS", output);
            Assert.Contains("> sound: MeleeHit", output);
            // Health of 100 to 149 out of 150: the hero was hit but survived.
            Assert.Matches(@"hero: health 1[0-4]\d/150", output);
            Assert.Contains("> sound: LocationCompleted", output);
            Assert.Contains("[Village.2] (path from Village.1)\n", Play.Last(output));

            saves = Play.Hero("Characteristics={\"Constitution\":100,\"Concentration\":10,\"Strength\":300,\"Dexterity\":5,\"Intelligence\":5}",
                "Equipped=" + Play.Items("RuneSword", "PeasantClothing", "JunoGloves"), "LastLocation=\"RoyalForest.5\"", "LastZone=1", "ClearedLocations=" + Play.Cleared("RoyalForest.4"));
            output = Play.Host(saves, Play.Battle(30, 3));

            // Keeps the output from the completion sound on; Substring throws if that sound never
            // appears, since IndexOf then gives -1.
            var cleared = output.Substring(output.IndexOf("> sound: LocationCompleted"));

            // A single distinct health line after clearing means the hero's health no longer
            // changes once the location is done.
            Assert.Single(Regex.Matches(cleared, @"hero: health \d+").Select(i => i.Value).Distinct());
            Assert.DoesNotContain("LocationFailed", cleared);
        }

        [Fact]
        public void KillsGiveExpLevelsCoinsAndTheFirstClearAGem()
        {
            var saves = Play.Hero("HeroId=3", "Equipped=" + Play.Items("FamilyBow", "HunterTunic", "JunoGloves"), "Characteristics={\"Constitution\":10,\"Concentration\":10,\"Strength\":5,\"Dexterity\":15,\"Intelligence\":5}");
            var output = Play.Host(saves, Play.Battle(25, 10, "hover Coin", "hover Coin", "hover Ring", "click Continue"));

            // Hero 3 with a bow starts at full health and energy at this position.
            Assert.Contains("hero: health 100/100, energy 100/100 at (-550, -200)", output);
            Assert.Contains("> sound: ArrowShot", output);
            Assert.Matches(@"popup \+[6-9]00 EXP", output);
            Assert.Contains("popup LEVEL UP", output);
            Assert.Contains("> sound: LevelUp", output);
            Assert.Contains("drop Ring (Gem)", output);
            Assert.Contains("popup GEM", Play.After(output, "hover Ring"));
            Assert.Matches(@"popup \d+ G", Play.After(output, "hover Coin"));
            Assert.Contains("\"SkillPoints\":5", Play.Pref(saves, "Profile.1"));
            Assert.Contains("\"Level\":2", Play.Pref(saves, "Profile.1"));
            Assert.Contains("{\"Id\":\"Gem\",\"Mod\":0,\"Count\":1}", Play.Pref(saves, "Profile.1"));
            // Fails if the Gold entry still reads exactly 100 after the coins were hovered.
            Assert.DoesNotContain("{\"Id\":\"Gold\",\"Mod\":0,\"Count\":100}", Play.Pref(saves, "Profile.1"));
        }

        [Fact]
        public void APotionRestoresAndLeavesTheBeltButNotWhenFullOrDead()
        {
            var saves = Play.Hero("Equipped=" + Play.Items("FamilySword", "PeasantClothing", "JunoGloves", "HealthPotionSmall*2", "EnergyPotionSmall"),
                "Characteristics={\"Constitution\":3,\"Concentration\":10,\"Strength\":10,\"Dexterity\":5,\"Intelligence\":5}");
            // Potion1 and Potion3 are clicked right after the start, Potion1 again after three
            // seconds and once more after a minute, by which time the battle has been lost.
            var output = Play.Host(saves, "click Continue", "click Enter", "wait 8", "click Start", "click Potion1", "click Potion3", "wait 3", "click Potion1", "wait 60", "click Potion1");

            Assert.Contains("[Potion1] HealthPotionSmall\n  [Potion2] HealthPotionSmall\n  [Potion3] EnergyPotionSmall", Play.After(output, "click Start"));
            // Right after the first clicks, Potion2 and the energy potion are both still on the
            // belt.
            Assert.Contains("[Potion2] HealthPotionSmall", Play.After(output, "click Potion3"));
            Assert.Contains("[Potion3] EnergyPotionSmall", Play.After(output, "click Potion3"));
            Assert.Matches(@"hero: health [1-9]\d?/30", Play.After(output, "wait 3"));
            // Searches from the Potion1 click that follows wait 3: it heals 5, and no Potion3 slot
            // shows after it.
            Assert.Contains("popup +5\n", output.Substring(output.IndexOf("$ click Potion1", output.IndexOf("$ wait 3"))));
            Assert.DoesNotContain("[Potion3]", output.Substring(output.IndexOf("$ click Potion1", output.IndexOf("$ wait 3"))));
            Assert.Contains("> sound: LocationFailed", Play.After(output, "wait 60"));
            // After the defeat the last screen still lists the health potion in slot 1.
            Assert.Contains("[Potion1] HealthPotionSmall", Play.Last(output));
        }

        [Fact]
        public void PauseStopsTimeDeathFailsTheBattleAndLeavingOpensTheMap()
        {
            var saves = Play.Hero("Characteristics={\"Constitution\":2,\"Concentration\":10,\"Strength\":10,\"Dexterity\":5,\"Intelligence\":5}");
            var output = Play.Host(saves, "click Continue", "click Enter", "wait 8", "click Start", "click Pause", "wait 20", "click Resume", "wait 60",
                "click Continue", "click Enter", "wait 8", "click Start", "click Pause", "click Leave", "wait 1");

            // While paused for 20 seconds the output marks time as stopped and the hero, with
            // Constitution 2, keeps 20 of 20 health.
            Assert.Contains("(time stopped)", Play.After(output, "wait 20"));
            Assert.Contains("hero: health 20/20", Play.After(output, "wait 20"));
            Assert.Contains("[Leave]", Play.After(output, "wait 20"));
            Assert.Contains("> music: BattleMusic", Play.After(output, "click Resume"));
            // Unpaused for 60 seconds the hero dies, Pause is disabled and Continue appears.
            Assert.Contains("hero: health 0/20", Play.After(output, "wait 60"));
            Assert.Contains("[Pause] (disabled)\n  [Continue]", Play.After(output, "wait 60"));
            Assert.Contains("> sound: LocationFailed", Play.After(output, "wait 60"));
            // The second run leaves from the pause menu, lands on the map and time is no longer
            // stopped.
            Assert.Contains("== Map ==", Play.Last(output));
            Assert.DoesNotContain("(time stopped)", Play.Last(output));
            // Neither run cleared a location.
            Assert.Contains("\"ClearedLocations\":[]", Play.Pref(saves, "Profile.1"));
        }

        [Fact]
        public void APoisonedWeaponPoisonsOnCriticalHitsAndThePoisonKills()
        {
            var saves = Play.Hero("Characteristics={\"Constitution\":80,\"Concentration\":10,\"Strength\":60,\"Dexterity\":200,\"Intelligence\":5}",
                "Equipped=" + Play.Items("VenomDagger", "PlateArmor", "JunoGloves"), "LastLocation=\"Swamp.1\"", "LastZone=2", "ClearedLocations=" + Play.Cleared("RoyalForest.6"));
            var output = Play.Host(saves, "click Continue", "click Enter", "wait 8", "click Start", "tap 300 -225 2", "wait 1", "tap 300 -225 2", "wait 1", "wait 20");

            // Crits show 40 poison damage and the Leech is down to 442 of 2150, while the Frog in
            // the last screen is untouched.
            Assert.Contains("popup -40 POISON", output);
            Assert.Contains("enemy Leech (level 8): health 442/2150", output);
            Assert.Contains("enemy Frog (level 8): health 2290/2290", Play.Last(output));
            // Without Exp 0/ in the last screen the hero has gained experience.
            Assert.DoesNotContain("Exp: Exp 0/", Play.Last(output));

            var before = Play.Pref(saves, "Profile.1");

            output = Play.Host(saves, "click Continue", "click Enter", "wait 8", "click Start", "tap 300 -225 2", "wait 1", "tap 300 -225 2", "click Pause", "click Leave", "wait 20", "click Back", "click Back");

            Assert.Contains("popup -40 POISON", Play.After(output, "click Pause"));
            // The poison popup still shows from the pause on, yet leaving saves nothing: Profile.1
            // matches the copy taken before this run.
            Assert.Equal(before, Play.Pref(saves, "Profile.1"));
        }
    }
}
