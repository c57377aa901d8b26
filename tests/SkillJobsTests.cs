/*
 * Runs whole battles through the host process, each from a one-hero save written by Play.Hero, and
 * checks the printed screens. Play.After returns the screen after the first use of a command, so
 * repeated commands are read through LastIndexOf substrings or Play.Last instead. The three tests
 * cover drawing pentagram patterns, bow skill buttons and melee skill buttons.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// Skills in battle, by pattern and by button
    /// </summary>
    public class SkillJobsTests
    {
        [Fact]
        public void DrawingALearnedPatternCastsItGreenElseRed()
        {
            // Concentration is lowered from the default 10 to 5, and the expected energy maximum
            // is 50; PowerStrike's 20 energy leaves 30/50 after the first pattern.
            var saves = Play.Hero("Skills=[{\"Id\":\"PowerStrike\",\"Level\":0},{\"Id\":\"Rage\",\"Level\":0}]",
                "Characteristics={\"Constitution\":15,\"Concentration\":5,\"Strength\":10,\"Dexterity\":5,\"Intelligence\":5}");
            var output = Play.Host(saves, "click Continue", "click Enter", "wait 8", "click Start", "tap 0 230", "wait 1",
                "draw 4 0 1", "wait 1.1", "draw 1 2", "wait 1.2", "draw 0 2 4", "wait 1.3", "draw 0 2 4", "wait 1.4", "draw 4 0 1");

            Assert.Contains("Pentagram: 0:off 1:off 2:off 3:off 4:off 5:off 6:off", Play.After(output, "click Start"));
            // The backreference \1 makes current health equal the maximum, so the tap at (0, 230)
            // must leave the enemy unhurt.
            Assert.Matches(@"enemy \w+ \(level 1\): health (\d+)/\1 ", Play.After(output, "tap 0 230"));
            // After takes the first 'draw 4 0 1', the PowerStrike cast; the repeat at the end is
            // read through Play.Last.
            Assert.Contains("Pentagram: 0:green 1:green 2:off 3:off 4:green", Play.After(output, "draw 4 0 1"));
            Assert.Contains("energy 30/50", Play.After(output, "draw 4 0 1"));
            Assert.Contains("> sound: PowerSkills", output);
            // '1 2' is not a learned pattern, so its points light red.
            Assert.Contains("Pentagram: 0:off 1:red 2:red 3:off", Play.After(output, "draw 1 2"));
            Assert.Contains("Pentagram: 0:green 1:off 2:green 3:off 4:green", Play.After(output, "draw 0 2 4"));
            // The hero line ending in [Rage] shows the effect on the hero at (-350, -200), with
            // energy down to 0.
            Assert.Contains("energy 0/50 at (-350, -200) [Rage]", Play.After(output, "draw 0 2 4"));
            // LastIndexOf reaches the second 'draw 0 2 4', which After cannot; the same pattern
            // now lights red.
            Assert.Contains("Pentagram: 0:red 1:off 2:red 3:off 4:red", output.Substring(output.LastIndexOf("$ draw 0 2 4")));
            Assert.Contains("Pentagram: 0:red 1:red 2:off 3:off 4:red", Play.Last(output));
        }

        [Fact]
        public void BowSkillButtonsCastWithTheirEffectsAndCooldowns()
        {
            // A bow hero with high Dexterity and Concentration (400 energy) and FrozenShot at
            // level 2; PowerStrike is learned, though its description says melee weapons only.
            var saves = Play.Hero("HeroId=3", "Equipped=" + Play.Items("HunterBow", "HunterTunic", "JunoGloves"),
                "Characteristics={\"Constitution\":20,\"Concentration\":40,\"Strength\":5,\"Dexterity\":40,\"Intelligence\":5}",
                "Skills=[{\"Id\":\"PowerShot\",\"Level\":0},{\"Id\":\"FrozenShot\",\"Level\":2},{\"Id\":\"StormShot\",\"Level\":0},{\"Id\":\"DoubleShot\",\"Level\":0},{\"Id\":\"PowerStrike\",\"Level\":0},{\"Id\":\"AdrenalineEvasion\",\"Level\":0}]");
            var output = Play.Host(saves, "click Continue", "click Enter", "wait 8", "click Start", "click PowerShot", "wait 1", "click FrozenShot", "wait 1", "wait 2",
                "click FrozenShot", "wait 1", "click StormShot", "wait 2.5", "click DoubleShot", "wait 1", "tap 300 -225", "wait 1", "wait 10");
            var start = Play.After(output, "click Start");

            // Buttons are listed for the bow skills only, and AdrenalineEvasion starts disabled.
            Assert.Contains("[PowerShot] Power Shot\n  [FrozenShot] Frozen Shot\n  [StormShot] Storm Shot\n  [DoubleShot] Double Shot\n  [AdrenalineEvasion] Adrenaline: Evasion (disabled)", start);
            Assert.DoesNotContain("[PowerStrike]", start);
            // PowerShot costs 20 of 400 energy and its button turns disabled at once.
            Assert.Contains("energy 380/400", Play.After(output, "click PowerShot"));
            Assert.Contains("[PowerShot] Power Shot (disabled)", Play.After(output, "click PowerShot"));
            // The first 'wait 1' follows PowerShot, so this is its hit on the Snail.
            Assert.Contains("enemy Snail (level 1): health 278/700", Play.After(output, "wait 1"));
            Assert.Contains("health 300/600 at (300, -225) [Freeze]", output);
            Assert.Contains("> sound: ArrowHit\n> sound: ArrowHit", Play.After(output, "wait 2.5"));
            Assert.Contains("at (-550, -200) [DoubleShot]", Play.After(output, "click DoubleShot"));
            Assert.Contains("> sound: ArrowShot\n> sound: ArrowShot", Play.After(output, "tap 300 -225"));
            // A newline right after the name means no '(disabled)' suffix: after ten seconds
            // DoubleShot is usable again.
            Assert.Contains("energy 275/400 at (-550, -200)\n", Play.Last(output));
            Assert.Contains("[DoubleShot] Double Shot\n", Play.Last(output));
        }

        [Fact]
        public void MeleeSkillButtonsStunChargeRageAndDefendWhenHurt()
        {
            // A melee hero with Constitution 3, so little health, and StunStrike at level 1.
            var saves = Play.Hero("HeroId=2", "Equipped=" + Play.Items("WarHammer", "PeasantClothing", "JunoGloves"),
                "Characteristics={\"Constitution\":3,\"Concentration\":40,\"Strength\":30,\"Dexterity\":5,\"Intelligence\":5}",
                "Skills=[{\"Id\":\"ChargedStrike\",\"Level\":0},{\"Id\":\"StunStrike\",\"Level\":1},{\"Id\":\"AdrenalineDefense\",\"Level\":0},{\"Id\":\"Rage\",\"Level\":0},{\"Id\":\"MortalBlow\",\"Level\":0}]");
            var output = Play.Host(saves, "click Continue", "click Enter", "wait 8", "click Start", "click StunStrike", "wait 0.5", "click ChargedStrike", "wait 0.7", "tap 300 -225",
                "wait 1.5", "click Rage", "wait 6", "wait 6", "click AdrenalineDefense");

            Assert.Contains("[MortalBlow] Mortal Blow (disabled)", Play.After(output, "click Start"));
            Assert.Contains("[StunStrike] Stun Strike (disabled)", Play.After(output, "click StunStrike"));
            Assert.Contains("[ChargedStrike] Charged Strike (disabled)", Play.After(output, "click ChargedStrike"));
            // The tap 0.7 seconds after ChargedStrike shows the MEGA CHARGE popup; StunStrike and
            // ChargedStrike together leave 330 of 400 energy.
            Assert.Contains("popup MEGA CHARGE", Play.After(output, "tap 300 -225"));
            Assert.Contains("energy 330/400", Play.After(output, "tap 300 -225"));
            // The hero line ending in '[Rage]' is the effect, while the button line carries
            // '(disabled)'.
            Assert.Contains("[Rage]\n", Play.After(output, "click Rage"));
            Assert.Contains("[Rage] (disabled)", Play.After(output, "click Rage"));
            // From the second 'wait 6' on, the defense button is no longer disabled.
            Assert.Contains("[AdrenalineDefense] Adrenaline: Defense\n", output.Substring(output.LastIndexOf("$ wait 6")));
            // Only text before the first '  enemy' is searched, so the hero's Rage tag must be
            // gone twelve seconds later while enemy lines are ignored.
            Assert.DoesNotContain("[Rage]\n", output.Substring(output.LastIndexOf("$ wait 6")).Split("  enemy")[0]);
            // Clicking the button puts the AdrenalineDefense tag at the end of the hero line.
            Assert.Contains("[AdrenalineDefense]\n", Play.Last(output));
        }
    }
}
