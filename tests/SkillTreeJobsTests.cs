/*
 * Drives the skill tree screen through the host: learning skill levels with points, and clearing
 * the Warrior trial to take a profession. Each test builds its save with Play.Hero and reads the
 * screens with Play.After, Play.Last and Play.Pref.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The skill tree, trials and professions
    /// </summary>
    public class SkillTreeJobsTests
    {
        [Fact]
        public void ConfirmingASelectedSkillLearnsItUpToItsMaxLevel()
        {
            // Nine points with Rage already learned; the clicks select PowerStrike, learn two
            // levels, fail on the third, then select Rage and Vitality.
            var output = Play.Host(Play.Hero("SkillPoints=9", "Skills=[{\"Id\":\"Rage\",\"Level\":1}]"),
                "click Continue", "click SkillTree", "click PowerStrike", "click PowerStrike", "click PowerStrike", "click PowerStrike", "click Rage", "click Rage", "click Vitality");

            Assert.Contains("[PowerStrike] 0/3\n", Play.After(output, "click SkillTree"));
            Assert.Contains("[Rage] 2/2\n", Play.After(output, "click SkillTree"));
            Assert.DoesNotContain("[HeavyArmorMastery]", Play.After(output, "click SkillTree"));
            // The first click only selects the skill and shows its cost; the next click learns.
            Assert.Contains("Description: [b]Power Strike[/b], level 1 / A mighty blow for 2x damage. Melee weapons only. Energy: 20 / Cost: 3 points [green](tap again to learn)[-] / Free points: 9", Play.After(output, "click PowerStrike"));
            Assert.Contains("pattern to draw: 4 0 1", Play.After(output, "click PowerStrike"));
            Assert.Contains("[PowerStrike] 2/3 (selected)", output);
            Assert.Contains("> sound: LearnSkill", output);
            // Levels 1 and 2 cost 3 and 4, taking 9 points down to 2, short of the 5 for level 3.
            Assert.Contains("Cost: 5 points [red](not enough points)[-] / Free points: 2", output);
            Assert.Contains("[PowerStrike] 2/3\n", Play.After(output, "click Rage"));
            // Rage is already 2/2, so selecting it spends nothing and points stay at 2.
            Assert.Contains("[Rage] 2/2 (selected)", output.Substring(output.LastIndexOf("$ click Rage")));
            Assert.Contains("Free points: 2", output.Substring(output.LastIndexOf("$ click Rage")));
            // Vitality shows no pattern line, unlike PowerStrike.
            Assert.DoesNotContain("pattern to draw", Play.Last(output));
            Assert.Contains("Cost: 2 points", Play.Last(output));
        }

        [Fact]
        public void ClearingATrialGivesItsProfession()
        {
            // At level 19 the trial button is disabled; the next save at level 20 can enter it.
            Assert.Contains("[Trial.Warrior] (disabled)", Play.Last(Play.Host(Play.Hero("Level=19"), "click Continue", "click SkillTree")));

            var saves = Play.Hero("Level=20", "Characteristics={\"Constitution\":200,\"Concentration\":10,\"Strength\":150,\"Dexterity\":30,\"Intelligence\":5}",
                "Equipped=" + Play.Items("Claymore", "PlateArmor", "JunoGloves"));
            // Fourteen rounds of five taps at the enemy, a second apart, shaped like Play.Battle
            // but started from the tree instead of a location.
            var taps = Enumerable.Repeat(new[] { "tap 300 -225 5", "wait 1" }, 14).SelectMany(i => i);
            // Trial.Warrior is clicked twice: once to select it and show its description, once to
            // enter.
            var output = Play.Host(saves, new[] { "click Continue", "click SkillTree", "click PowerStrike", "click Trial.Warrior", "click Trial.Warrior", "wait 8", "click Start" }
                .Concat(taps).Concat(new[] { "click Continue", "click SkillTree", "click Back", "click Characteristics" }).ToArray());

            Assert.Contains("Description: [b]Trial of the Warrior[/b]", Play.After(output, "click Trial.Warrior"));
            Assert.DoesNotContain("pattern to draw", Play.After(output, "click Trial.Warrior"));
            Assert.Contains("enemy Gladiator", Play.After(output, "click Start"));
            Assert.Contains("> sound: TrialPassed", output);
            // Starting one character before the last '$ click SkillTree' keeps its leading
            // newline, so After, which searches for '\n$ ', finds that last screen instead of the
            // first.
            var tree = Play.After(output.Substring(output.LastIndexOf("$ click SkillTree") - 1), "click SkillTree");

            Assert.DoesNotContain("[Trial.", tree);
            // With the profession, PowerStrike's maximum is 5 and HeavyArmorMastery is listed,
            // where the other test shows 0/3 and no such entry.
            Assert.Contains("[PowerStrike] 0/5\n", tree);
            Assert.Contains("[HeavyArmorMastery] 0/5\n", tree);
            Assert.Contains("Profession: Warrior", Play.Last(output));
            // The trial battle leaves ClearedLocations empty in the saved profile.
            Assert.Contains("\"ClearedLocations\":[]", Play.Pref(saves, "Profile.1"));
        }
    }
}
