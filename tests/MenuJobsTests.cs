/*
 * Plays scripted menu sessions and checks both the transcript and the stored preferences, where
 * Profiles holds the save count and Profile.1 the first hero. Several tests run Play.Host more
 * than once on the same saves, so a later run sees what an earlier one stored.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// New game, continue, load hero, saves, settings, navigation
    /// </summary>
    public class MenuJobsTests
    {
        /// <summary>
        /// StoneHead is selected first. After clicking BookWorm, Start is disabled. Picking
        /// OakStump starts a game saved with HeroId 2, Strength 15 and a FamilyPoleaxe.
        /// </summary>
        [Fact]
        public void NewGameSavesThePickedHeroAndOpensTheMap()
        {
            var saves = Play.NewSaves();
            var output = Play.Host(saves, "click NewGame", "click BookWorm", "click Start", "click OakStump", "click Start");

            Assert.Contains("[StoneHead] (selected) wears JunoGloves, PeasantClothing, FamilySword, WoodenShield", Play.After(output, "click NewGame"));
            Assert.Contains("Start is disabled", Play.After(output, "click Start"));
            Assert.Contains("[OakStump] (selected) wears JunoGloves, PeasantClothing, WoodcutterPoleaxe", Play.After(output, "click OakStump"));
            Assert.Contains("== Map ==", Play.Last(output));
            Assert.Equal("1", Play.Pref(saves, "Profiles"));
            Assert.Contains("\"HeroId\":2", Play.Pref(saves, "Profile.1"));
            Assert.Contains("\"Strength\":15", Play.Pref(saves, "Profile.1"));
            Assert.Contains("FamilyPoleaxe", Play.Pref(saves, "Profile.1"));
        }

        [Fact]
        public void ContinueOpensHeroSelectionTheOnlySaveOrTheListOfSaves()
        {
            // Each run adds a save. With none, Continue opens hero selection; with one, it opens
            // the map; with two, it opens the list of saves.
            var saves = Play.NewSaves();

            Assert.Contains("== SelectHero ==", Play.Last(Play.Host(saves, "click Continue")));
            Play.Host(saves, "click NewGame", "click Start");
            Assert.Contains("== Map ==", Play.Last(Play.Host(saves, "click Continue")));
            Play.Host(saves, "click NewGame", "click HawkEye", "click Start");
            Assert.Contains("== LoadHero ==", Play.Last(Play.Host(saves, "click Continue")));
        }

        [Fact]
        public void LoadHeroPagesThroughTheSavesAndLoadsOne()
        {
            var saves = Play.NewSaves();

            Play.Host(saves, "click NewGame", "click Start");
            Play.Host(saves, "click NewGame", "click HawkEye", "click Start");

            // Two Next clicks page from the first save to the second and then try to go past it,
            // which is refused. Load then brings back the bow hero.
            var output = Play.Host(saves, "click Continue", "click Next", "click Next", "click Load", "click Inventory");

            Assert.Contains("Dummy wears JunoGloves, PeasantClothing, FamilySword, WoodenShield", Play.After(output, "click Continue"));
            Assert.Contains("[Previous] (disabled)", Play.After(output, "click Continue"));
            Assert.Contains("Dummy wears JunoGloves, HunterTunic, FamilyBow", Play.After(output, "click Next"));
            Assert.Contains("[Next] (disabled)", Play.After(output, "click Next"));
            Assert.Contains("Next is disabled", output);
            Assert.Contains("[Weapon] FamilyBow", Play.Last(output));
        }

        [Fact]
        public void TheHeroComesBackAsItWasLeft()
        {
            var saves = Play.Hero("Level=5", "Exp=1200", "SkillPoints=7", "ClearedLocations=" + Play.Cleared("Village.2"),
                "Skills=[{\"Id\":\"PowerStrike\",\"Level\":1}]", "Items=" + Play.Items("Gold*340", "Gem*2", "HealthPotionSmall*3"));

            // The first run spends one of seven points on Strength and selects Village.2. The
            // second run checks that both changes were kept, along with gold, potions and level.
            Play.Host(saves, "click Continue", "click Characteristics", "click IncStrength", "click Back", "click Village.2", "click Back", "click Back");

            var output = Play.Host(saves, "click Continue", "click Characteristics", "click Back", "click SkillTree", "click Back", "click Inventory");

            Assert.Contains("[Village.2] (path from Village.1) (selected)", Play.After(output, "click Continue"));
            Assert.Contains("[Village.3] (path from Village.2)\n", Play.After(output, "click Continue"));
            Assert.Contains("Strength: 11", Play.After(output, "click Characteristics"));
            Assert.Contains("SkillPoints: 6", Play.After(output, "click Characteristics"));
            Assert.Contains("[PowerStrike] 2/3", Play.After(output, "click SkillTree"));
            Assert.Contains("[PlayerBag/Gold] x340", Play.Last(output));
            Assert.Contains("[PlayerBag/HealthPotionSmall] x3", Play.Last(output));
            Assert.Contains("Level: 5", Play.Last(output));
        }

        [Fact]
        public void SettingsCycleTheVolumesAndKeepThemAfterApply()
        {
            var saves = Play.NewSaves();
            // Seven clicks cycle Effects from 5 up to 10, then to Off, then round to 1. The volume
            // is 100% at 10 and 0% at Off.
            var clicks = new[] { "click Settings", "click Effects", "click Effects", "click Effects", "click Effects", "click Effects", "click Effects", "click Effects" };
            var output = Play.Host(saves, clicks);

            Assert.Contains("[Effects] Effects: 5", Play.After(output, "click Settings"));
            Assert.Contains("[Effects] Effects: 10", output);
            Assert.Contains("> volume Effects: 100%", output);
            Assert.Contains("[Effects] Effects: Off", output);
            Assert.Contains("> volume Effects: 0%", output);
            Assert.Contains("[Effects] Effects: 1", Play.Last(output));

            // One Music click shows 6, and Apply returns to the menu. The next run still shows 6.
            output = Play.Host(saves, "click Settings", "click Music", "click Apply");

            Assert.Contains("[Music] Music: 6", Play.After(output, "click Music"));
            Assert.Contains("== Menu ==", Play.Last(output));
            Assert.Contains("[Music] Music: 6", Play.Last(Play.Host(saves, "click Settings")));
        }

        [Fact]
        public void EachScreenGoesBackWhereTheNavigatorSendsIt()
        {
            var saves = Play.Hero("ClearedLocations=" + Play.Cleared("Village.2"));
            // Goes back from every screen. The last Back on the menu quits, and Village.1 is saved
            // as the last location.
            var output = Play.Host(saves, "click Settings", "click Back", "click NewGame", "click Back", "click Continue", "click Inventory", "click Back",
                "click Characteristics", "click Back", "click SkillTree", "click Back", "click GameShop", "click Back", "click Back", "click Back");

            foreach (var screen in new[] { "Settings", "SelectHero", "Map", "Inventory", "Characteristics", "SkillTree", "Shop" })
            {
                Assert.Contains("== " + screen + " ==", output);
            }

            Assert.Equal(5, output.Split("== Menu ==").Length - 1);
            Assert.EndsWith("> quit\n", output);
            Assert.Contains("\"LastLocation\":\"Village.1\"", Play.Pref(saves, "Profile.1"));

            // One round of 15 steps visits the inventory, characteristics, shop, a battle and
            // settings, and ends back on the map. The round runs three times.
            var round = new[] { "click Inventory", "click Back", "click Characteristics", "click Back", "click GameShop", "click Back",
                "click Enter", "wait 8", "click Start", "click Pause", "click Leave", "click Back", "click Settings", "click Back", "click Continue" };
            var screens = "Inventory Map Characteristics Map Shop Map Loading Loading Battle Battle Map Menu Settings Menu Map";
            // The transcript is split at each command. The first piece comes before any command
            // and is skipped, and each other piece yields the screen title between "== " and "
            // ==".
            var steps = Play.Host(saves, new[] { "click Continue" }.Concat(Enumerable.Repeat(round, 3).SelectMany(i => i)).ToArray()).Split("\n$ ");

            // The screen after each step must match the list: Map for the opening Continue, then
            // the fifteen screens of a round, three times over.
            Assert.Equal("Map " + string.Join(" ", Enumerable.Repeat(screens, 3)), string.Join(" ", steps.Skip(1).Select(i => i.Split("\n== ")[1].Split(" ==")[0])));
            // Back on the menu of fresh saves quits at once.
            Assert.EndsWith("> quit\n", Play.Host(Play.NewSaves(), "click Back"));
        }
    }
}
